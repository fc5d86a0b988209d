INSERT INTO TEST_PASSED_SENSOR_EMAIL_OPTIONS (SensorUniqueID, IsEnabled, EmailAddressGroupName) VALUES (?, ?, ?)
