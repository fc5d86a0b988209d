UPDATE AUDIO_ALERT_GROUPS SET PortName = ?, IsEnabled = ? WHERE GroupName = ?
