SELECT SensorEmailTimeAllowanceID, IsEnabled, DayOfWeek, StartTime, EndTime, SensorUniqueID FROM SensorEmailTimeAllowances WHERE SensorEmailTimeAllowanceID = ?
