INSERT INTO RED_ALERT_SENSOR_EMAIL_OPTIONS (SensorUniqueID, IsEnabled, OnAlertEmailMessageName, OffAlertEmailMessageName, EmailAddressGroupName) VALUES (?, ?, ?, ?, ?)
