SELECT A.AddressString, A.FirstName, A.LastName
FROM EMAIL_ADDRESSES AS A INNER JOIN EMAIL_GROUP_ADDRESSES AS L ON A.AddressString = L.AddressString
WHERE L.GroupName = ?
