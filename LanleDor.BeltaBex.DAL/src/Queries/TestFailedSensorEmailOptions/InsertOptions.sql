INSERT INTO TEST_FAILED_SENSOR_EMAIL_OPTIONS (SensorUniqueID, IsEnabled, EmailAddressGroupName) VALUES (?, ?, ?)
