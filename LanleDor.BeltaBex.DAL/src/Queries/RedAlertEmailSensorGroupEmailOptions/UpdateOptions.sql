UPDATE RED_ALERT_EMAIL_SENSOR_GROUP_OPTIONS SET IsEnabled = ?, OnAlertEmailMessageName = ?, OffAlertEmailMessageName = ?, EmailAddressGroupName = ? WHERE EmailSensorGroupName = ?
