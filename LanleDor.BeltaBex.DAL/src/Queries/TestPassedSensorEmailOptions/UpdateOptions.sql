UPDATE TEST_PASSED_SENSOR_EMAIL_OPTIONS SET IsEnabled = ?, EmailAddressGroupName = ? WHERE SensorUniqueID = ?
