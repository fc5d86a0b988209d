INSERT INTO EMERGENCY_EMAIL_SENSOR_GROUP_OPTIONS (EmailSensorGroupName, IsEnabled, OnAlertEmailMessageName, OffAlertEmailMessageName, EmailAddressGroupName) VALUES (?, ?, ?, ?, ?)
