SELECT GroupName, PortName, IsEnabled FROM AUDIO_ALERT_GROUPS WHERE GroupName = ?
