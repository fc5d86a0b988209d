namespace LanleDor.Net
{
    /// <summary>
    /// Whether a channel was accepted, with the message for the client.
    /// </summary>
    public class ChannelAcceptResult
    {
        public ChannelAcceptResult(bool isAccepted, string message)
        {
            this.IsAccepted = isAccepted;
            this.Message = message;
        }

        public bool IsAccepted { get; private set; }
        public string Message { get; private set; }
    }
}
