SELECT SensorUniqueID, IsEnabled, OnAlertEmailMessageName, OffAlertEmailMessageName, EmailAddressGroupName FROM EMERGENCY_SENSOR_EMAIL_OPTIONS WHERE SensorUniqueID = ?
