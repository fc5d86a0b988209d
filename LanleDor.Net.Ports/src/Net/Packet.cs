namespace LanleDor.Net
{
    /// <summary>
    /// A packet from a remote client, held as its tokens.
    /// </summary>
    public class Packet
    {
        public Packet(params string[] contents)
        {
            this.Contents = contents;
        }

        public string[] Contents { get; private set; }
    }
}
