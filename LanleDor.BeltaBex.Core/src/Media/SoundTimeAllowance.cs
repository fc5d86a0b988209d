/*
 * Holds a start hour, an end hour and a list of weekdays; the constructor makes Days an empty list
 * so callers can add days without a null check.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;

namespace LanleDor.BeltaBex.Core.Media
{
    public class SoundTimeAllowance
    {
        [SuppressMessage("Microsoft.Performance", "CA1805")]
        public SoundTimeAllowance()
        {
            this.Days = new List<DayOfWeek>();
        }

        public int StartHour { get; set; }
        public int EndHour { get; set; }
        public List<DayOfWeek> Days { get; set; }
    }
}
