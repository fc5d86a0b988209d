namespace LanleDor.Sensors
{
    public class Energy
    {
        #region Constants

        /// <summary>
        /// Defines the maximum value for the energy level.
        /// </summary>
        public const double Max = 6500;

        #endregion Constants

        #region Constructors

        /// <summary>
        /// Constructs a new instance of the Energy class.
        /// </summary>
        public Energy()
        {
            // Positive is the default until parsing sets the polarity from the readout.
            Polarity = EnergyPolarity.Positive;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets a designation of the polarity that the current reading is at in the form of an EnergyPolarity value.
        /// </summary>
        public EnergyPolarity Polarity { get; set; }

        /// <summary>
        /// Gets an integer that represents the energy level the current reading is at.
        /// </summary>
        public int Level { get; set; }

        #endregion Properties
    }
}
