SELECT AddressString, FirstName, LastName FROM EMAIL_ADDRESSES WHERE AddressString = ?
