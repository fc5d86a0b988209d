/*
 * Holds a sync character, a version number and a checksum as settable properties.
 */
using System;

namespace LanleDor.Sensors
{
    public class UnitPacket
    {
        public UnitPacket() : base()
        {
        }

        public char Sync { get; set; }
        public int Version { get; set; }
        public long Checksum { get; set; }
    }
}
