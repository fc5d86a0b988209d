namespace LanleDor.Sensors
{
    using System.Collections.Generic;
    using System.Linq;

    using Hardware;

    /// <summary>
    /// List of <see cref="SensorReadout"/>s.
    /// </summary>
    public class SensorReadoutList : List<SensorReadout>
    {
        /// <summary>
        /// Replaces a readout in the list with the provided readout.
        /// </summary>
        /// <param name="readout">To be used to replace a readout in the list.</param>
        public void Replace(SensorReadout readout)
        {
            // Matches on the unit's UniqueID, so the list holds one readout per unit.
            // SingleOrDefault throws if two entries already share that ID.
            var existing = this.SingleOrDefault(r => r.UnitReadout.UniqueID.Equals(readout.UnitReadout.UniqueID));

            if (existing != null)
            {
                this.Remove(existing);
            }

            // Added even when no match was found, so this also inserts new units; a replaced
            // readout moves to the end.
            this.Add(readout);
        }

        /// <summary>
        /// Gets the most significant lightning alert of any of the sensors in the list.
        /// </summary>
        public LightningAlert LightningAlert
        {
            get
            {
                // An empty list, or one holding only nulls, yields AllClear.
                var largest = LightningAlert.AllClear;

                lock (this)
                {
                    foreach (var readout in this.Where(r => r != null))
                    {
                        if (readout.WeatherReadout.LightningAlert == LightningAlert.RedAlert)
                        {
                            // Nothing ranks above RedAlert, so the rest of the list need not be
                            // checked.
                            return LightningAlert.RedAlert;
                        }

                        // A strike at 1 to 10 miles raises a Warning even when the sensor itself
                        // reports a lower alert. An AD of 0 does not count.
                        if (readout.WeatherReadout.LightningAlert == LightningAlert.Warning ||
                            (readout.WeatherReadout.AD > 0 && readout.WeatherReadout.AD <= 10))
                        {
                            largest = LightningAlert.Warning;
                        }
                        else if (readout.WeatherReadout.LightningAlert == LightningAlert.Caution && largest != LightningAlert.Warning)
                        {
                            largest = LightningAlert.Caution;
                        }
                    }
                }

                return largest;
            }
        }

        /// <summary>
        /// Gets the most significant emergency state of the sensors in the list.
        /// </summary>
        public EmergencyState EmergencyState
        {
            get
            {
                // An empty list yields None.
                var largest = EmergencyState.None;

                lock (this)
                {
                    foreach (var readout in this.Where(r => r != null))
                    {
                        // Relies on the EmergencyState values being ordered by severity.
                        if (readout.UnitReadout.EmergencyState > largest)
                        {
                            largest = readout.UnitReadout.EmergencyState;
                        }
                    }
                }

                return largest;
            }
        }

        /// <summary>
        /// Gets the highest distance (in miles) a lightning at ground potential has been detected by any of the sensors in the list.
        /// </summary>
        public int AD
        {
            get
            {
                // An empty list, or readouts with no positive AD, yield 0.
                var largest = 0;

                lock (this)
                {
                    foreach (var readout in this.Where(r => r != null))
                    {
                        if (readout.WeatherReadout.AD > largest)
                        {
                            largest = readout.WeatherReadout.AD;
                        }
                    }
                }

                return largest;
            }
        }
    }
}
