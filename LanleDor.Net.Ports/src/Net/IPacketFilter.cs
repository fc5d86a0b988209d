namespace LanleDor.Net
{
    /// <summary>
    /// Decides which packets reach their destination.
    /// </summary>
    public interface IPacketFilter
    {
        bool IsPacketAllowed(Packet packet);

        IPacketFilter CreateNewFromPacket(Packet packet);
    }
}
