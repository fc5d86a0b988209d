using System;
using System.Collections.Generic;
using System.Linq;
using LanleDor.Sensors.Hardware;

namespace LanleDor.Sensors
{
    /// <summary>
    /// This class represents a collection of sensor readouts that keeps the latest readout per unit and the aggregated levels.
    /// </summary>
    public class SensorReadoutCollection : IEnumerable<SensorReadout>
    { 
		/// <summary>
		/// Holds at most one readout per unique ID, because AddOrUpdate removes the old entry
		/// before adding the new one.
		/// </summary>
		private readonly List<SensorReadout> readouts = new List<SensorReadout>();
		private readonly object synchronizer = new object();

        #region Constructors

        /// <summary>
        /// Default constructor.
        /// </summary>
        public SensorReadoutCollection()
            : base()
        {
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// This method adds or updates the given sensor readout in the collection.
        /// </summary>
        /// <param name="readout">A sensor readout.</param>
        public void AddOrUpdate(SensorReadout readout)
        {
            if (readout == null)
                return;

            lock (synchronizer)
            {
                //  Find the existing readout whose unique ID matches this readout's unique ID.  If any exist, remove it.  We're updating it.
                SensorReadout foundReadout = readouts.SingleOrDefault(r => r.UnitReadout.UniqueID.Equals(readout.UnitReadout.UniqueID));
                // SingleOrDefault throws if two entries share an ID, which the remove-then-add step
                // under the lock prevents.
                if (foundReadout != null)
                    readouts.Remove(foundReadout);

                //  Add the current readout to the list.
                readouts.Add(readout);

                //  Determine the lightning alert.
                this.LightningAlert = GetLightningAlert();

                //  Determine the emergency level.
                this.EmergencyState = GetEmergencyState();

                //  And AD
                this.AD = GetAD();
            }
        }

        /// <summary>
        /// This method determines the lightning alert level.
        /// </summary>
        private LightningAlert GetLightningAlert()
        {
            //  Based on the enum's definition, the highest value represents the maximum level.
            return readouts.Max(r => r.WeatherReadout.LightningAlert);
        }
        
        /// <summary>
        /// This method determines the emergency level.
        /// </summary>
		private EmergencyState GetEmergencyState()
		{
			EmergencyState level = EmergencyState.None;

			lock (synchronizer)
			{
				foreach (SensorReadout reading in readouts)
				{
					// A comparison on the enum's numeric order, so the highest declared state
					// across all units wins.
					if (reading.UnitReadout.EmergencyState > level)
						level = reading.UnitReadout.EmergencyState;
				}
			}

			return level;
		}

        /// <summary>
        /// This method returns the highest AD for the current readouts.
        /// </summary>
        /// <returns>An integer representing the AD.</returns>
        private int GetAD()
        {
            int ad = 0;
            
            lock (synchronizer)
            {
                foreach (SensorReadout reading in readouts)
                {
                    if (reading.WeatherReadout.AD > ad)
                        ad = reading.WeatherReadout.AD;
                }
            }

            return ad;
        }

		#endregion Methods

		#region Properties

		/// <summary>
		/// This property returns the Lightning Alert level.
		/// </summary>
		public LightningAlert LightningAlert { get; private set; }

        /// <summary>
        /// This property returns the Emergency Level.
        /// </summary>
        public EmergencyState EmergencyState { get; private set; }

        /// <summary>
        /// This property returns the highest AD reading.
        /// </summary>
        public int AD { get; private set; }

		#endregion Properties

		#region Implemented Interface Methods

		public IEnumerator<SensorReadout> GetEnumerator()
        {
            return readouts.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return readouts.GetEnumerator();
        }

        #endregion Implemented Interface Methods
    }
}
