using System;

namespace LanleDor
{
    /// <summary>
    /// A span of hours on one day of the week.
    /// </summary>
    public class DaySpan
    {
        public DaySpan(DayOfWeek day, TimeSpan start, TimeSpan end)
        {
            this.Day = day;
            this.Start = start;
            this.End = end;
        }

        public DayOfWeek Day { get; private set; }
        public TimeSpan Start { get; private set; }
        public TimeSpan End { get; private set; }

        public bool IsTimeWithin(DateTime time)
        {
            return time.DayOfWeek == this.Day && time.TimeOfDay >= this.Start && time.TimeOfDay <= this.End;
        }
    }
}
