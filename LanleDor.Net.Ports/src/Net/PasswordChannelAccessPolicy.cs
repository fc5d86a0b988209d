/*
 * Decides whether a channel is granted by comparing the first token of its credentials packet with
 * the password, and gives the client a message.
 */
namespace LanleDor.Net
{
    /// <summary>
    /// Accepts a channel whose credentials packet starts with the password.
    /// </summary>
    public class PasswordChannelAccessPolicy
    {
        private readonly string password;

        public PasswordChannelAccessPolicy(string password)
        {
            this.password = password;
        }

        public virtual ChannelAcceptResult ValidateCredentials(Packet credentialsPacket)
        {
            // The comparison is exact and case-sensitive; a packet with no tokens is refused and
            // any later tokens are ignored.
            if (credentialsPacket.Contents.Length > 0 && credentialsPacket.Contents[0] == this.password)
                return new ChannelAcceptResult(true, "Password accepted.");
            return new ChannelAcceptResult(false, "The password is incorrect.");
        }
    }
}
