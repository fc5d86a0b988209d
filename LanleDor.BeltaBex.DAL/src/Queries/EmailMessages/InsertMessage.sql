INSERT INTO EMAIL_MESSAGES (MessageName, Message, UseCustomSubject, Subject) VALUES (?, ?, ?, ?)
