UPDATE EMAIL_MESSAGES SET Message = ?, UseCustomSubject = ?, Subject = ? WHERE MessageName = ?
