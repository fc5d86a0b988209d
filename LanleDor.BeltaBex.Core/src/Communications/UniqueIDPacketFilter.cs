using System;
using System.Collections.Generic;
using System.Linq;

using LanleDor.Net;
using LanleDor.Sensors.Hardware;

namespace LanleDor.BeltaBex.Core.Communications
{
    /// <summary>
    /// Represents a packet filter that passes a packet only if the unique ID of its source is accepted.
    /// </summary>
    public sealed class UniqueIDPacketFilter : IPacketFilter
    {
        public UniqueIDPacketFilter()
        {
            this.AcceptableUniqueIDs = new List<String>();
        }

        /// <summary>
        /// Determines if a packet is allowed to reach its destination.
        /// </summary>
        /// <param name="packet">The packet in question.</param>
        /// <returns>True if the packet is allowed through the filter, false otherwise.</returns>
        public Boolean IsPacketAllowed(Packet packet)
        {
            // A filter that accepts everything skips the index check below, so short packets also
            // pass.
            if (this.IsAcceptingAll)
            {
                return true;
            }

            // The unique ID is expected at token 15. A packet with fewer than 16 tokens throws
            // IndexOutOfRangeException here.
            String uniqueId = packet.Contents[15];

            return UnitReadout.IsUniqueIDValid(uniqueId) && this.AcceptableUniqueIDs.Contains(uniqueId);
        }

        /// <summary>
        /// Creates a new IPacketFilter from the instructions received from the specified packet.
        /// </summary>
        /// <param name="packet">The packet used to instantiate the constructed packet filter.</param>
        /// <returns>The constructed packet filter.</returns>
        public IPacketFilter CreateNewFromPacket(Packet packet)
        {
            // An empty packet is rejected because it gives neither "ALL" nor any IDs to filter on.
            if (packet.Contents.Length == 0)
            {
                throw new BadPacketException("The packet does not contain any unique IDs");
            }

            lock (packet.Contents)
            {
                UniqueIDPacketFilter filter = new UniqueIDPacketFilter();

                // "ALL" is matched only as the first token and only case-sensitively. Any tokens
                // after it are ignored.
                if (packet.Contents[0] == "ALL")
                {
                    filter.IsAcceptingAll = true;
                }
                else
                {
                    // Invalid tokens are silently dropped. If none are valid, the result is a
                    // filter that blocks every packet.
                    filter.AcceptableUniqueIDs.AddRange((from c in packet.Contents where UnitReadout.IsUniqueIDValid(c) select c));
                }

                return filter;
            }
        }

        public List<String> AcceptableUniqueIDs { get; private set; }

        public Boolean IsAcceptingAll { get; set; }
    }
}
