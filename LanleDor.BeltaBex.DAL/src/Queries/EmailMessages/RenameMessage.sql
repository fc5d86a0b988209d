UPDATE EMAIL_MESSAGES SET MessageName = ? WHERE MessageName = ?
