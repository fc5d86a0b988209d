SELECT SensorUniqueID, IsEnabled, EmailAddressGroupName FROM TEST_PASSED_SENSOR_EMAIL_OPTIONS WHERE SensorUniqueID = ?
