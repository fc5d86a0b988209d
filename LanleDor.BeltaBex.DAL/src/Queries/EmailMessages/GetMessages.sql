SELECT MessageName, Message, UseCustomSubject, Subject FROM EMAIL_MESSAGES ORDER BY MessageName
