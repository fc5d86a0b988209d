UPDATE VERSION SET VersionNumber = ?
