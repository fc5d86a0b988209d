SELECT SensorUniqueID, IsEnabled, OnAlertEmailMessageName, OffAlertEmailMessageName, EmailAddressGroupName FROM RED_ALERT_SENSOR_EMAIL_OPTIONS WHERE SensorUniqueID = ?
