UPDATE TEST_FAILED_SENSOR_EMAIL_OPTIONS SET IsEnabled = ?, EmailAddressGroupName = ? WHERE SensorUniqueID = ?
