INSERT INTO EmailSensorGroupEmailTimeAllowances (IsEnabled, DayOfWeek, StartTime, EndTime, EmailSensorGroupName) VALUES (?, ?, ?, ?, ?)
