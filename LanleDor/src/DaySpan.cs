using System;

namespace LanleDor
{
    /// <summary>
    /// A span of hours on one day of the week.
    /// </summary>
    public class DaySpan
    {
        private readonly DayOfWeek day;
        private readonly TimeSpan start;
        private readonly TimeSpan end;

        public DaySpan(DayOfWeek day, TimeSpan start, TimeSpan end)
        {
            this.day = day;
            this.start = start;
            this.end = end;
        }

        public bool IsTimeWithin(DateTime time)
        {
            return time.DayOfWeek == this.day && time.TimeOfDay >= this.start && time.TimeOfDay <= this.end;
        }
    }
}
