UPDATE SensorEmailTimeAllowances SET IsEnabled = ?, DayOfWeek = ?, StartTime = ?, EndTime = ?, SensorUniqueID = ? WHERE SensorEmailTimeAllowanceID = ?
