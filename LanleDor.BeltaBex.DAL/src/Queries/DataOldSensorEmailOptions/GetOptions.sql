SELECT SensorUniqueID, IsEnabled, EmailAddressGroupName FROM DATA_OLD_SENSOR_EMAIL_OPTIONS WHERE SensorUniqueID = ?
