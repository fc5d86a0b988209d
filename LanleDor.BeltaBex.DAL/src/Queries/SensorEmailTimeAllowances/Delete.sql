DELETE FROM SensorEmailTimeAllowances WHERE SensorEmailTimeAllowanceID = ?
