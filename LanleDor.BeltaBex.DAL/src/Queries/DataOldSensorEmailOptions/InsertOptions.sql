INSERT INTO DATA_OLD_SENSOR_EMAIL_OPTIONS (SensorUniqueID, IsEnabled, EmailAddressGroupName) VALUES (?, ?, ?)
