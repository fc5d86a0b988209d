namespace LanleDor.Net
{
    /// <summary>
    /// The operating environments of remote clients.
    /// </summary>
    public enum ClientEnvironment
    {
        Android,
        Windows
    }
}
