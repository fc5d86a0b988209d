SELECT SensorUniqueID, IsEnabled, OnAlertEmailMessageName, OffAlertEmailMessageName, EmailAddressGroupName FROM WARNING_SENSOR_EMAIL_OPTIONS WHERE SensorUniqueID = ?
