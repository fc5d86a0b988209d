INSERT INTO WARNING_EMAIL_SENSOR_GROUP_OPTIONS (EmailSensorGroupName, IsEnabled, OnAlertEmailMessageName, OffAlertEmailMessageName, EmailAddressGroupName) VALUES (?, ?, ?, ?, ?)
