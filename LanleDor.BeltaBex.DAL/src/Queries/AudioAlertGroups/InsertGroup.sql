INSERT INTO AUDIO_ALERT_GROUPS (GroupName, PortName, IsEnabled) VALUES (?, ?, ?)
