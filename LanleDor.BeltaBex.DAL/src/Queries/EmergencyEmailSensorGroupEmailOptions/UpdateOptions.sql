UPDATE EMERGENCY_EMAIL_SENSOR_GROUP_OPTIONS SET IsEnabled = ?, OnAlertEmailMessageName = ?, OffAlertEmailMessageName = ?, EmailAddressGroupName = ? WHERE EmailSensorGroupName = ?
