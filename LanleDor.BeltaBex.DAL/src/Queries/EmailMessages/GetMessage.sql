SELECT MessageName, Message, UseCustomSubject, Subject FROM EMAIL_MESSAGES WHERE MessageName = ?
