INSERT INTO SensorEmailTimeAllowances (IsEnabled, DayOfWeek, StartTime, EndTime, SensorUniqueID) VALUES (?, ?, ?, ?, ?)
