INSERT INTO EMAIL_ADDRESSES (AddressString, FirstName, LastName) VALUES (?, ?, ?)
