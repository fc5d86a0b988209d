SELECT GroupName, IsEnabled FROM ARCHIVE_GROUPS WHERE GroupName = ?
