using LanleDor.BeltaBex.DAL.Repositories;

namespace LanleDor.BeltaBex.DAL.Model
{
    /// <summary>
    /// An allowed-sending-time entry for one sensor, identified by its own ID.
    /// </summary>
    public class SensorEmailTimeAllowance : EmailTimeAllowance
    {
        private Sensor sensor = null;

        #region Public Properties

        /// <summary>
        /// Gets the sensor e-mail time allowance ID
        /// </summary>
        public int SensorEmailTimeAllowanceID { get; set; }

        /// <summary>
        /// Gets the sensor unique ID
        /// </summary>
        public string SensorUniqueID { get; set; }

        /// <summary>
        /// Gets the sensor
        /// </summary>
        public Sensor Sensor
        {
            get
            {
                // Loaded once and never refreshed, unlike SensorEmailOptions.Sensor; there is no
                // setter, so a changed SensorUniqueID keeps the old sensor.
                if ( this.sensor == null )
                {
                    var sensorRepository = new SensorRepository();
                    this.sensor = sensorRepository.GetSensor( this.SensorUniqueID );
                }

                return this.sensor;
            }
        }

        #endregion
    }
}
