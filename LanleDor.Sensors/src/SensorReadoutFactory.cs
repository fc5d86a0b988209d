using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using LanleDor.Sensors.Hardware;
using LanleDor.Diagnostics;

namespace LanleDor.Sensors
{
    /// <summary>
	/// This class represents an object used to create SensorReadout objects.
	/// </summary>
	public static class SensorReadoutFactory
    {
        #region Methods

        /// <summary>
		/// This method generates a new sensor readout from the given formalized data string using default parameters.
		/// </summary>
		/// <param name="formalizedDataString">A formalized ASCII data string.</param>
		/// <returns>A SensorReadout instance if the string parses into one, null otherwise.</returns>
		public static SensorReadout Create(string formalizedDataString)
        {
            return Create(formalizedDataString, UnitReadout.DefaultDisplayName);
        }

        /// <summary>
        /// This method creates a new sensor readout from the given formalized data string.
        /// </summary>
        /// <param name="formalizedDataString">A formalized ASCII data string.</param>
        /// <param name="overrideDisplayName">A string containing the name to display in the UI.</param>
        /// <returns>A SensorReadout instance if the string parses into one, null otherwise.</returns>
        /// <exception cref="InvalidOperationException">Thrown when the data string is not formalized.</exception>
        public static SensorReadout Create(string formalizedDataString, string overrideDisplayName)
        {
            // An invalid string gives null, but a valid one that lacks the marker throws, so
            // callers must formalize first.
            if (!DataStringParser.IsDataStringValid(formalizedDataString))
                return null;

            if (!DataStringParser.IsDataStringFormalized(formalizedDataString))
              throw new InvalidOperationException(string.Format("The data string {0} must be formalized before processing.", formalizedDataString));

            return new SensorReadout()
            {
                BaseString = formalizedDataString,
                WeatherReadout = CreateWeatherReadingFromDataString(formalizedDataString),
                UnitReadout = CreateUnitReadoutFromDataString(formalizedDataString, overrideDisplayName),
            };
        }

        /// <summary>
        /// This method formalizes a given data string as configured by the given formalization parameters.
        /// </summary>
        /// <param name="dataString">A data string.</param>
        /// <param name="formalizationParams">Formalization parameters.</param>
        /// <returns>The formalized ASCII readout string given the parameters.</returns>
        /// <remarks>Completes the string by ensuring that a Unique ID exists and that the emergency flag is set appropriately,
        ///  then appends the formalized marker.</remarks>
        public static string FormalizeDataString(string dataString, DataStringFormalizationParams formalizationParams)
        {
            // Throws ArgumentException on an invalid string, so only valid raw or formalized
            // readouts can be passed in.
            if (DataStringParser.IsDataStringFormalized(dataString))
                return dataString;
            else
            {
                //  Remove any new line characters from the readout.
                string formalizedString = dataString.Remove("\n");

                //  Set the character at position 19.
                formalizedString = formalizedString.Replace('0', 19);

                //  Insert the Unique ID if the given information requires us to.
                if (DataStringParser.IsDataStringOld(dataString) || formalizationParams.OverrideUniqueID)
                    formalizedString = InsertUniqueID(formalizedString, formalizationParams.UniqueID);

                //  Ensure the Emergency flag is appropriate.
                if (formalizationParams.IsInEmergency)
                    formalizedString = formalizedString.Replace(UnitReadout.ForcedEmergencyChar, 24);
                else if (DataStringParser.IsDataStringOld(dataString))
                    formalizedString = formalizedString.Replace('0', 24);

                //  Append the marker for formalized strings.
                formalizedString = formalizedString + DataStringParser.FormalizedStringChar;

                return formalizedString;
            }
        }

        /// <summary>
        /// This method inserts a Unique ID at the correct position in a data string.
        /// </summary>
        /// <param name="dataString">A data string.</param>
        /// <param name="uniqueID">A Unique ID.</param>
        /// <returns>The same data string with a Unique ID.</returns>
        private static string InsertUniqueID(string dataString, string uniqueID)
        {
            StringBuilder idInsertedString = new StringBuilder(35);

            // Both branches produce 35 characters when the ID has six: 25 + 2 + 6 + 2, or 27 + 6 +
            // 2.
            if (DataStringParser.IsDataStringOld(dataString))
            {
                idInsertedString.Append(dataString.Remove(25, dataString.Length - 25));
                //  Insert Revision (2)
                idInsertedString.Append('0');
                idInsertedString.Append('0');
                //  Insert UniqueID (6)
                idInsertedString.Append(uniqueID);
                idInsertedString.Append('0');
                idInsertedString.Append('0');
            }
            else
            {
                // Keeps the first 27 characters, so any existing ID is replaced while the revision
                // field is kept.
                idInsertedString.Append(dataString.Remove(27, dataString.Length - 27));
                idInsertedString.Append(uniqueID);
                idInsertedString.Append('0');
                idInsertedString.Append('0');
            }

            return idInsertedString.ToString();
        }

        /// <summary>
		/// This method constructs a UnitReadout instance from the given formalized data string.
		/// </summary>
		/// <param name="dataString">The readout in string form.</param>
		/// <param name="displayName">The name to display.</param>
		/// <returns>A UnitReadout structure.</returns>
		private static UnitReadout CreateUnitReadoutFromDataString(string dataString, string displayName)
        {
            var readout = new UnitReadout();
            readout.EmergencyState = DataStringParser.ParseEmergencyLevel(dataString);
            readout.IsAtMiningSite = DataStringParser.IsDataStringFromMiningSite(dataString);
            readout.IsOld = DataStringParser.IsDataStringOld(dataString);
            readout.Code = DataStringParser.ParseCode(dataString);
            // The indexer throws or returns a default for any code missing from the name table,
            // depending on how UnitNames is defined.
            readout.Name = UnitReadout.UnitNames[readout.Code];
            readout.Range = DataStringParser.ParseRange(readout.Code, DataStringParser.ParseRangeChar(dataString));
            readout.Revision = DataStringParser.ParseRevision(dataString);
            readout.Side = DataStringParser.ParseSensorSide(dataString);
            readout.Setting = DataStringParser.ParseSetting(DataStringParser.ParseSettingChar(dataString), DataStringParser.ParseSwitch(dataString));
            readout.SensorType = DataStringParser.ParseSensorType(dataString);
            readout.SirenState = DataStringParser.ParseSirenState(dataString);
            readout.TestResult = DataStringParser.ParseTestResult(dataString);
            readout.UniqueID = DataStringParser.ParseUniqueID(dataString);
            readout.DisplayName = displayName;

            return readout;
        }

        /// <summary>
        /// This method creates a WeatherReadout structure from the given data string.
        /// </summary>
        /// <param name="dataString">A formalized dataString.</param>
        /// <returns>A WeatherReadout value.</returns>
        private static WeatherReadout CreateWeatherReadingFromDataString(string dataString)
        {
            var readout = new WeatherReadout();
            readout.AD = DataStringParser.ParseAD(dataString);
            readout.DI = DataStringParser.ParseDI(dataString);
            readout.FCC = DataStringParser.ParseFCC(dataString);
            readout.Energy = new Energy();
            readout.Energy.Level = DataStringParser.ParseEnergyLevel(dataString);
            readout.Energy.Polarity = DataStringParser.ParseEnergyPolarity(dataString);
            // The rate is not part of the readout string and starts at zero.
            readout.FCCRate = 0;
            readout.LHL = DataStringParser.ParseLHL(dataString);
            readout.LightningAlert = DataStringParser.ParseLightningAlertLevel(dataString);

            return readout;
        }

        #endregion Methods
    }
}
