UPDATE DATA_OLD_SENSOR_EMAIL_OPTIONS SET IsEnabled = ?, EmailAddressGroupName = ? WHERE SensorUniqueID = ?
