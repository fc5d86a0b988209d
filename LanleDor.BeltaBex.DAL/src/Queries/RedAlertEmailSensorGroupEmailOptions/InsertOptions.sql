INSERT INTO RED_ALERT_EMAIL_SENSOR_GROUP_OPTIONS (EmailSensorGroupName, IsEnabled, OnAlertEmailMessageName, OffAlertEmailMessageName, EmailAddressGroupName) VALUES (?, ?, ?, ?, ?)
