/*
 * Checks the remote channel's credential policy and the unit ID filter built from a packet. The
 * theory feeds token packets to a policy that accepts the password secret and only Android
 * clients, then compares the accept flag and the message. The fact builds filters from packets and
 * tests them against tokenized readouts.
 */
using LanleDor.BeltaBex.Core.Communications;
using LanleDor.Net;
using Xunit;

namespace LanleDor.Tests
{
    public class RemoteClientTests
    {
        [Theory]
        [InlineData(true, "Credentials accepted.", "secret", "Android")]
        [InlineData(false, "The password is incorrect.", "guess", "Android")]
        [InlineData(false, "The credentials packet did not contain the correct number of tokens.", "secret", "Windows", "extra")]
        [InlineData(false, "The credentials packet did not specify a client environment.", "secret", "Amiga")]
        [InlineData(false, "The operating enviroment is not being accepted at this time.", "secret", "Windows")]
        public void CredentialsNeedThePasswordAndAnAcceptedEnvironment(bool accepted, string message, params string[] packet)
        {
            // Android is the only accepted environment, so Windows, a known environment, is
            // refused with a different message than the unknown name Amiga.
            var policy = new RemoteChannelAccessPolicy("secret", new[] { ClientEnvironment.Android });

            var result = policy.ValidateCredentials(new Packet(packet));

            Assert.Equal(accepted, result.IsAccepted);
            Assert.Equal(message, result.Message);
        }

        [Fact]
        public void AFilterFromAPacketPassesAllOrOnlyTheValidListedUnits()
        {
            var filterFactory = new UniqueIDPacketFilter();
            var readout = ArchiveTests.Readout("AB0001", '1', "00").Tokenize();
            var otherUnit = ArchiveTests.Readout("CD0002", '1', "00").Tokenize();

            // Uppercase ALL gives a filter that passes any packet, even one with a single token.
            var all = filterFactory.CreateNewFromPacket(new Packet("ALL"));
            Assert.True(all.IsPacketAllowed(new Packet("short")));

            // Only AB0001 is kept: bad and lowercase all are dropped, and the filter refuses the
            // other unit's readout.
            var listed = filterFactory.CreateNewFromPacket(new Packet("AB0001", "bad", "all"));
            Assert.True(listed.IsPacketAllowed(new Packet(readout)));
            Assert.False(listed.IsPacketAllowed(new Packet(otherUnit)));
            Assert.Equal(new[] { "AB0001" }, ((UniqueIDPacketFilter)listed).AcceptableUniqueIDs);

            // An empty packet cannot give a filter and throws.
            Assert.Throws<BadPacketException>(() => filterFactory.CreateNewFromPacket(new Packet()));
        }
    }
}
