UPDATE EMAIL_ADDRESSES SET AddressString = ? WHERE AddressString = ?
