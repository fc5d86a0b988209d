/*
 * Holds the settings FormalizeDataString reads: the unique ID to insert, whether to insert it on
 * non-old strings, and whether to force the emergency flag.
 */
using LanleDor.Sensors.Hardware;

namespace LanleDor.Sensors
{
    public sealed class DataStringFormalizationParams
    {
        public DataStringFormalizationParams()
        {
            UniqueID = UnitReadout.DefaultUniqueID;
            OverrideUniqueID = true;
        }

        public string UniqueID { get; set; }

        public bool OverrideUniqueID { get; set; }

        public bool IsInEmergency { get; set; }
    }
}
