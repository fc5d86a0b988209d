using LanleDor.BeltaBex.DAL.Repositories;

namespace LanleDor.BeltaBex.DAL.Model
{
    /// <summary>
    /// Options that apply to a single sensor rather than to a sensor group.
    /// </summary>
    public class SensorEmailOptions : EmailOptions
    {
        private Sensor sensor = null;

        #region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        public SensorEmailOptions()
        {
            this.SensorUniqueID = string.Empty;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the unique ID of the sensor that these options apply to
        /// </summary>
        public string SensorUniqueID { get; set; }

        /// <summary>
        /// Gets the sensor
        /// </summary>
        public Sensor Sensor
        {
            get
            {
                // if we havn't fetched the seensor or our copy of the sensor doesn't mathch the unique ID returned by the database, fetch the sensor and store a copy
                if ( ( this.sensor == null ) || ( !this.sensor.UniqueID.Equals( this.SensorUniqueID ) ) )
                {
                    var sensorRepository = new SensorRepository();
                    this.sensor = sensorRepository.GetSensor( this.SensorUniqueID );
                }

                return this.sensor;
            }
            set
            {
                this.sensor = value;
            }
        }
        
        #endregion // Public Properties
    }
}
