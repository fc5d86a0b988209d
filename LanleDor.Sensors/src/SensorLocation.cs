namespace LanleDor.Sensors
{
    /// <summary>
    /// This class represents the latitude and longitude for a given sensor.
    /// </summary>
    public class SensorLocation
    {
        #region Public Static Constants

		public const float MaxLatitude = 90;
        public const float MinLatitude = -90;
        
		public const float MaxLongitude = 180;
        public const float MinLongitude = -180;

		#endregion Public Static Constants

		#region Constructors

		/// <summary>
		/// Public constructor.
        /// </summary>
        /// <param name="uniqueID">The unique identifier of the sensor to which this location pertains.</param>
        public SensorLocation(string uniqueID)
            : base()
        {
            this.UniqueID = uniqueID;
            // These directions are defaults until the caller sets them.
            this.LatitudeDirection = LatitudeDirection.North;
            this.LongitudeDirection = LongitudeDirection.East;
        }

		#endregion Constructors

		#region Public Static Methods

		/// <summary>
		/// This method returns true if the given latitude is valid.  False, otherwise.
		/// </summary>
		/// <param name="latitude">A latitude to test.</param>
		/// <returns>True if the latitude is valid, false if the latitude of not valid.</returns>
		public static bool IsLatitudeValid(string latitude)
        {
            // This parse uses the current culture, so "12,5" succeeds in some locales and fails in
            // others.
            float latValue = 0;

            return float.TryParse(latitude, out latValue) && IsLatitudeValid(latValue);
        }

		/// <summary>
		/// This method returns true if the given longitude is valid. False, otherwise.
		/// </summary>
		/// <param name="longitude">A longitude to test.</param>
		/// <returns>True if the longitude is valid, false if the longitude is not valid.</returns>
		public static bool IsLongitudeValid(string longitude)
        {
            float longValue = 0;

            return float.TryParse(longitude, out longValue) && IsLongitudeValid(longValue);
        }

		/// <summary>
		/// This method returns true if the given latitude is valid.  False, otherwise.
		/// </summary>
		/// <param name="latitude">A latitude to test.</param>
		/// <returns>True if the latitude is valid, false if the latitude of not valid.</returns>
		public static bool IsLatitudeValid(float latitude)
        {
            // Both bounds are inclusive, so -90 and 90 are accepted.
            return latitude >= MinLatitude && latitude <= MaxLatitude;
        }

		/// <summary>
		/// This method returns true if the given longitude is valid. False, otherwise.
		/// </summary>
		/// <param name="longitude">A longitude to test.</param>
		/// <returns>True if the longitude is valid, false if the longitude is not valid.</returns>
		public static bool IsLongitudeValid(float longitude)
        {
            // Both bounds are inclusive, so -180 and 180 are accepted.
            return longitude >= MinLongitude && longitude <= MaxLongitude;
        }

		#endregion Public Static Methods

		#region Properties

		/// <summary>
        /// This property gets the Unique ID with which this state is uniquely associated.
        /// </summary>
        public string UniqueID { get; private set; }
        
        /// <summary>
        /// This property gets and sets the latitude.
        /// </summary>
        public double Latitude { get; set; }

        /// <summary>
        /// This property gets and sets the longitude.
        /// </summary>
        public double Longitude { get; set; }
        
		/// <summary>
		/// This property gets and sets the latitude direction (North or South).
		/// </summary>
		public LatitudeDirection LatitudeDirection { get; set; }

		/// <summary>
		/// This property gets and sets the longitude direction (East or West).
		/// </summary>
		public LongitudeDirection LongitudeDirection { get; set; }

		#endregion Properties
	}
}
