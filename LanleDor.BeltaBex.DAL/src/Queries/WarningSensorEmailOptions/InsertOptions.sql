INSERT INTO WARNING_SENSOR_EMAIL_OPTIONS (SensorUniqueID, IsEnabled, OnAlertEmailMessageName, OffAlertEmailMessageName, EmailAddressGroupName) VALUES (?, ?, ?, ?, ?)
