SELECT EmailSensorGroupEmailTimeAllowanceID, IsEnabled, DayOfWeek, StartTime, EndTime, EmailSensorGroupName FROM EmailSensorGroupEmailTimeAllowances WHERE EmailSensorGroupEmailTimeAllowanceID = ?
