using System;

namespace LanleDor.BeltaBex.DAL; 
/// <summary>
/// Raised when a repository cannot do what it was asked, with the database's error as the inner
/// exception where there is one.
/// </summary>
public class RepositoryException : Exception {
    public RepositoryException(string message) : base(message) {}

    public RepositoryException(string message, Exception innerException) : base(message, innerException) {}
}
