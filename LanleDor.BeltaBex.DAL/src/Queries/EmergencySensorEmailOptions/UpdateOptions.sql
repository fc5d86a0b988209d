UPDATE EMERGENCY_SENSOR_EMAIL_OPTIONS SET IsEnabled = ?, OnAlertEmailMessageName = ?, OffAlertEmailMessageName = ?, EmailAddressGroupName = ? WHERE SensorUniqueID = ?
