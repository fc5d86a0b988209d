SELECT EmailSensorGroupEmailTimeAllowanceID, IsEnabled, DayOfWeek, StartTime, EndTime, EmailSensorGroupName FROM EmailSensorGroupEmailTimeAllowances WHERE EmailSensorGroupName = ? ORDER BY DayOfWeek
