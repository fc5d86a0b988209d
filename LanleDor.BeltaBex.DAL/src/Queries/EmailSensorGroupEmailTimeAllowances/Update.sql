UPDATE EmailSensorGroupEmailTimeAllowances SET IsEnabled = ?, DayOfWeek = ?, StartTime = ?, EndTime = ?, EmailSensorGroupName = ? WHERE EmailSensorGroupEmailTimeAllowanceID = ?
