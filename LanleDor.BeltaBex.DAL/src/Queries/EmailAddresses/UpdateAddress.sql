UPDATE EMAIL_ADDRESSES SET FirstName = ?, LastName = ? WHERE AddressString = ?
