UPDATE EMAIL_GROUPS SET GroupName = ? WHERE GroupName = ?
