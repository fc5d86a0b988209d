SELECT SensorUniqueID, IsEnabled, EmailAddressGroupName FROM TEST_FAILED_SENSOR_EMAIL_OPTIONS WHERE SensorUniqueID = ?
