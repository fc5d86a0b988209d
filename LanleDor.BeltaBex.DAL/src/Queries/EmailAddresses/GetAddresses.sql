SELECT AddressString, FirstName, LastName FROM EMAIL_ADDRESSES ORDER BY AddressString
