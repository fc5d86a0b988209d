using System;
using System.Globalization;
using System.Linq;
using LanleDor.Diagnostics;
using LanleDor.Sensors.Hardware;

namespace LanleDor.Sensors
{
    /// <summary>
	/// This class parses the ASCII data stream altogether in order to avoid parsing it again and again each time the data is required.
	/// </summary>
	public static class DataStringParser
    {
        #region Constants

        public const string FormalizedStringChar = ".";

        #endregion

        #region Methods

        /// <summary>
		/// This method parses one character of the entire ASCII stream and returns its value.
		/// </summary>
		/// <param name="dataString">An ASCII stream.</param>
		/// <returns>A character comprised of the ASCII stream's range character.</returns>
		public static char ParseRangeChar(string dataString)
        {
            // Index 22 exists in every valid length (25, 35 or 36), so this never throws once
            // IsDataStringValid has passed.
            return dataString[22];
        }

        /// <summary>
        /// This method parses one character of the entire ASCII stream and returns its value.
        /// </summary>
        /// <param name="dataString">An ASCII stream.</param>
        /// <returns>A character comprised of the ASCII stream's setting character.</returns>
        public static char ParseSettingChar(string dataString)
        {
            return dataString[12];
        }

        /// <summary>
        /// This method parses one character of the entire ASCII stream and returns its value.
        /// </summary>
        /// <param name="dataString">An ASCII stream.</param>
        /// <returns>A character comprised of the ASCII stream's section code.</returns>
        public static char ParseCode(string dataString)
        {
            return dataString[11];
        }

        /// <summary>
        /// This method uses the section code and range character to determine the value for the full sensitivity range.
        /// </summary>
        /// <param name="code">A character representing the section code.</param>
        /// <param name="rangeChar">A character representing the range character.</param>
        /// <returns>An integer representing the full sensitivity range for teh given data stream.</returns>
        public static int ParseRange(char code, char rangeChar)
        {
            // The same range character maps to different spans per section code; for example '2'
            // gives 12 for codes '0'-'5' but 8 for code '9'.
            int range;

            //  Determine the capability of the device based on the section code.
            switch (code)
            {
                case '0':
                case '1':
                case '2':
                case '3':
                case '4':
                case '5':
                    switch (rangeChar)
                    {
                        case '0':
                            // -1 is the failure value for every code, so callers must treat a
                            // negative range as invalid rather than as a distance.
                            range = -1; //  Not valid, fail as -1
                            break;
                        case '1':
                            range = 10;
                            break;
                        case '2':
                            range = 12;
                            break;
                        case '3':
                            range = 15;
                            break;
                        default:
                            // Unknown characters are reported but do not throw, so parsing of the
                            // rest of the readout continues.
                            ErrorReporting.Report(new ArgumentOutOfRangeException("rangeChar", string.Format("Unknown range encountered. Range character {0} not valid.", rangeChar)));
                            range = -1;
                            break;
                    }
                    break;
                case '6':
                case '8':
                case ':':
                    switch (rangeChar)
                    {
                        case '0':
                            range = -1; //  Not valid, fail as -1
                            break;
                        case '1':
                            range = 8;
                            break;
                        case '2':
                            range = 12;
                            break;
                        case '3':
                            range = 15;
                            break;
                        case '4':
                            range = 10;
                            break;
                        default:
                            ErrorReporting.Report(new ArgumentOutOfRangeException("rangeChar", string.Format("Unknown range encountered. Range character {0} not valid.", rangeChar)));
                            range = -1;
                            break;
                    }
                    break;
                case '9':
                    switch (rangeChar)
                    {
                        case '0':
                            range = -1;
                            break;
                        case '1':
                            range = 4;
                            break;
                        case '2':
                            range = 8;
                            break;
                        case '3':
                            range = 10;
                            break;
                        case '4':
                            range = 6;
                            break;
                        default:
                            ErrorReporting.Report(new ArgumentOutOfRangeException("rangeChar", string.Format("Unknown range encountered. Range character {0} not valid.", rangeChar)));
                            range = -1;
                            break;
                    }
                    break;
                // This table covers every code not listed above, including letters such as the
                // mining-site codes '?', 'E', 'F' and 'G'.
                default:  // All other codes
                    switch (rangeChar)
                    {
                        case '0':
                            range = -1; //  Not valid, fail as -1
                            break;
                        case '1':
                            range = 4;
                            break;
                        case '2':
                            range = 6;
                            break;
                        case '3':
                            range = 8;
                            break;
                        case '4':
                            range = 10;
                            break;
                        case '5':
                            range = 12;
                            break;
                        case '6':
                            range = 15;
                            break;
                        default:
                            ErrorReporting.Report(new ArgumentOutOfRangeException("rangeChar", string.Format("Unknown range encountered. Range character {0} not valid.", rangeChar)));
                            range = -1;
                            break;
                    }
                    break;
            }

            return range;
        }

        /// <summary>
		/// This method returns the switch character.
		/// </summary>
		/// <param name="dataString">An ASCII data stream.</param>
		/// <returns>A character representing the switch setting.</returns>
		public static char ParseSwitch(string dataString)
        {
            return dataString[21];
        }

        /// <summary>
        /// This method attempts to parse the character as a valid UnitSetting.
        /// </summary>
        /// <param name="settingChar">A character representing the component section (Front / Back).</param>
        /// <param name="switchChar">A character representing the component's switch setting.</param>
        /// <returns>A setting; its value is only set if the switch character parses.</returns>
        public static UnitSetting ParseSetting(char settingChar, char switchChar)
        {
            var setting = new UnitSetting();

            UnitSettingSwitch unitSwitch;
            // Only '2' selects Back; any other character, including garbage, falls back to Front.
            switch (settingChar)
            {
                case '2':
                    unitSwitch = UnitSettingSwitch.Back;
                    break;
                default:
                    // Everything else defaults to the Front.
                    unitSwitch = UnitSettingSwitch.Front;
                    break;
            }
            setting.Switch = unitSwitch;

            byte value = 0;
            // Only a single decimal digit parses here, so Value stays at its default when the
            // switch character is a letter or symbol.
            if (byte.TryParse(switchChar.ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
            {
                setting.Value = value;
            }
            return setting;
        }

        /// <summary>
		/// This method attempts to parse the given string as a revision.
		/// </summary>
		/// <param name="dataString">A string to parse.</param>
		/// <returns>An UnitRevision instance.</returns>
		public static UnitRevision ParseRevision(string dataString)
        {
            var revision = new UnitRevision();

            byte stringRevision = 0;
            // Index 1 is the same age character that IsDataStringOld reads, so revisions 0 and 1
            // correspond to old strings.
            if (byte.TryParse(dataString.Substring(1, 1), NumberStyles.Integer, CultureInfo.InvariantCulture, out stringRevision))
                revision.StringRevision = stringRevision;

            // ChipRevision is the second character of RevisionField; both read indices 25 and 26,
            // which ParseSensorType and ParseSensorSide also interpret.
            revision.ChipRevision = dataString.Substring(26, 1);
            revision.RevisionField = dataString.Substring(25, 2);

            return revision;
        }

        /// <summary>
        /// This method returns the state of the Siren on the unit for the given data stream.
        /// </summary>
        /// <param name="dataString">An ASCII readout string.</param>
        /// <returns>A SirenState value representing the current state.</returns>
        public static SirenState ParseSirenState(string dataString)
        {
            switch (dataString[8])
            {
                case '1':
                    return SirenState.Off;
                case '0':
                    return SirenState.NotAvailable;
                case '8':
                    return SirenState.On;
                default:
                    return SirenState.Unknown;
            }
        }

        /// <summary>
        /// This method returns the emergency level for the given data stream.
        /// </summary>
        /// <param name="dataString">An ASCII readout string.</param>
        /// <returns>An EmergencyState enumeration value representing the unit's current emergency state.</returns>
        public static EmergencyState ParseEmergencyLevel(string dataString)
        {
            char emergencyChar = '\0';

            // An old but formalized string is trusted here because formalization writes the
            // emergency character at index 24 for old strings too.
            if (!IsDataStringOld(dataString) || IsDataStringFormalized(dataString))
            {
                // Only '8' and 'F' raise an emergency; every other character, including the '0'
                // written for old strings, means none.
                emergencyChar = dataString[24];
                switch (emergencyChar)
                {
                    case '8':
                        return EmergencyState.UnitAlert;
                    case 'F':
                        return EmergencyState.ForcedAlert;
                    default:
                        return EmergencyState.None;
                }
            }//  If it's old, it cannot support an emergency alert
            else
            {
                return EmergencyState.None;
            }
        }

        /// <summary>
        /// This method returns the test result for the given data stream.
        /// </summary>
        /// <param name="dataString">An ASCII readout string.</param>
        /// <returns>A UnitTestResult structure.</returns>
        public static TestResult ParseTestResult(string dataString)
        {
            // Index 20 is also the lightning alert character, so the test code and the alert level
            // share one position.
            char testCode = dataString[20];

            short testVersion = 0;
            // A failed parse leaves the version at 0 without reporting anything.
            short.TryParse(dataString[23].ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out testVersion);

            if (TestResult.IsCodeRecognized(testCode))
                return new TestResult(testCode, testVersion);
            else
                return new TestResult(TestResult.DefaultCode, testVersion);
        }

        /// <summary>
        /// This method attempts to parse the data stream for the unit's unique ID.
        /// </summary>
        /// <param name="dataString">The string to parse.</param>
        /// <returns>The unique ID if within the string or null if the string is not long enough.</returns>
        public static string ParseUniqueID(string dataString)
        {
            // The check guards only the start index; a string of 27 to 32 characters passes it and
            // then Substring throws because fewer than six characters remain.
            if (dataString.Length > 26)
                return dataString.Substring(27, 6);
            else
                return null;
        }

        /// <summary>
        /// This method determines whether or not this is an "Old" unit based on the second character of the string.
        /// </summary>
        /// <param name="dataString">An ASCII stream.</param>
        /// <returns>True if the given data stream is formatted for an old sensor.  False, otherwise.</returns>
        /// <exception cref="ArgumentException">Thrown when the second character is not a known age character.</exception>
        public static bool IsDataStringOld(string dataString)
        {
            // Every parser that calls this throws on an unknown age character, so strings must be
            // validated first.
            switch (dataString[1])
            {
                case '0':
                case '1':
                    return true;
                case '2':
                case 'F':
                    return false;
                default:
                    // IsDataStringFormalized and ParseEmergencyLevel both propagate this exception
                    // to their callers.
                    throw new ArgumentException(string.Format("The age character {0} is unknown.", dataString[1]));
            }
        }

        /// <summary>
		/// This method determines whether the given data string was read at a mining site.
		/// </summary>
		/// <param name="dataString">An ASCII stream.</param>
		/// <returns>True if the data string values come from a unit at a mining site.</returns>
		public static bool IsDataStringFromMiningSite(string dataString)
        {
            if (IsDataStringOld(dataString))
                return false;

            char code = ParseCode(dataString);
            
            // Old strings are never mining-site strings, whatever their code character holds.
            return code == '?' || code == 'E' || code == 'F' || code == 'G';
        }

        /// <summary>
        /// This method returns true if the given data string is in a valid format. This
        /// test only uses general string processing and lengths to determine validity.
        /// </summary>
        /// <param name="value">An ASCII stream.</param>
        /// <returns>True if the string length matches one of the accepted string lengths and starts with a semicolon.</returns>
        public static bool IsDataStringValid(string value)
        {
            try
            {
                if (String.IsNullOrEmpty(value))
                    return false;

                //  The length must be one of the following to be valid, 25, 35, 36.
                switch (value.Length)
                {
                    case 25:
                        return value.StartsWith(";", true, CultureInfo.InvariantCulture);
                    case 35:
                        return value.StartsWith(";", true, CultureInfo.InvariantCulture) && UnitReadout.IsUniqueIDValid(value.Substring(27, 6));
                    case 36:
                        return value.StartsWith(";", true, CultureInfo.InvariantCulture) && UnitReadout.IsUniqueIDValid(value.Substring(27, 6)) && value.EndsWith(FormalizedStringChar, true, CultureInfo.InvariantCulture);
                    default:
                        return false;
                }
            }//  If we ran into a problem validating, not valid
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// This method returns true if the given data string is formalized.
        /// </summary>
        /// <param name="dataString">The data string to test.</param>
        /// <returns>True if the string ends with the character:  . (dot)</returns>
        /// <exception cref="ArgumentException">Thrown if the data string is not valid.</exception>
        public static bool IsDataStringFormalized(string dataString)
        {
            // Because only length 36 may end with the marker, a true result here also means the
            // string is 36 characters long.
            if (IsDataStringValid(dataString))
                return dataString.EndsWith(FormalizedStringChar, true, CultureInfo.InvariantCulture);
            else
                throw new ArgumentException(string.Format("The data string value {0} is invalid.", dataString));
        }

        /// <summary>
        /// This method returns the associated AD value of the weather readout from the given string.
        /// </summary>
        /// <param name="dataString">An ASCII stream.</param>
        /// <returns>A byte which represents the AD value.</returns>
        public static byte ParseAD(string dataString)
        {
            byte ad = 0;

            // Two hex digits give 0 to 255; for example "1F" gives 31. A bad pair leaves the value
            // at 0.
            byte.TryParse(dataString.Substring(13, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture.NumberFormat, out ad);

            return ad;
        }

        /// <summary>
        /// This method parses the DI value from the ASCII stream.  The DI is interpreted as a floating point value.
        /// </summary>
        /// <param name="dataString">An ASCII stream.</param>
        /// <returns>A double representing the DI value.</returns>
        public static double ParseDI(string dataString)
        {
            // Two digits become one decimal place; for example '4' and '7' give 4.7.
            char[] valueArr = { dataString[9], '.', dataString[10] };

            double value = 0;

            double.TryParse(new string(valueArr), NumberStyles.Float, CultureInfo.InvariantCulture, out value);

            return value;
        }

        /// <summary>
        /// This method parses out an integer value of the FCC (Flash Cloud Count) value.
        /// </summary>
        /// <param name="dataString">An ASCII stream.</param>
        /// <returns>An integer value.</returns>
        public static int ParseFCC(string dataString)
        {
            int value = 0;

            // Four hex digits give 0 to 65535; for example "00FF" gives 255. This is above
            // Energy.Max for the energy field.
            int.TryParse(dataString.Substring(15, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value);

            return value;
        }

        /// <summary>
        /// This method parses the LHL (Last Hour Lightning) value.
        /// </summary>
        /// <param name="dataString">An ASCII stream.</param>
        /// <returns>An integer representing the LHL value in the stream.</returns>
        public static int ParseLHL(string dataString)
        {
            int lhl = 0;

            // A single decimal digit, so the result is 0 to 9; a non-digit gives 0.
            int.TryParse(new string(dataString[6], 1), NumberStyles.Integer, CultureInfo.InvariantCulture, out lhl);

            return lhl;
        }

        /// <summary>
        /// This method parses an integer value for the energy level from an ASCII stream.
        /// </summary>
        /// <param name="dataString">An ASCII stream.</param>
        /// <returns>An integer value that represents the energy value.</returns>
        public static int ParseEnergyLevel(string dataString)
        {
            int energyLevel = 0;

            // Four hex digits can reach 65535, above Energy.Max, and nothing here clamps the
            // result.
            int.TryParse(dataString.Substring(2, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out energyLevel);

            return energyLevel;
        }

        /// <summary>
        /// This method parses a polarity from an ASCII stream.
        /// </summary>
        /// <param name="dataString">An ASCII stream.</param>
        /// <returns>A polarity designator.</returns>
        public static EnergyPolarity ParseEnergyPolarity(string dataString)
        {
            // Any character other than '1' counts as negative, including unreadable ones.
            if (dataString[7] == '1')
                return EnergyPolarity.Positive;
            else
                return EnergyPolarity.Negative;
        }

        /// <summary>
        /// This method parses the lightning alert level from the given ASCII stream.
        /// </summary>
        /// <param name="dataString">An ASCII stream.</param>
        /// <returns>Returns the alert level as sepcified by the return data string.</returns>
        public static LightningAlert ParseLightningAlertLevel(string dataString)
        {
            switch (dataString[20])
            {
                case '1':
                    return LightningAlert.AllClear;
                case '2':
                    return LightningAlert.Caution;
                case '4':
                    return LightningAlert.Warning;
                case '8':
                    return LightningAlert.RedAlert;
                default:
                    return LightningAlert.Unknown;
            }
        }

        /// <summary>
		/// This method parses the sensor type from the ASCII readout stream.
		/// </summary>
		/// <param name="dataString">A ASCII data stream.</param>
		/// <returns>A SensorType value representing the sensor type, or Unknown if the type code isn't recognized.</returns>
		public static SensorType ParseSensorType(string dataString)
        {
            SensorType type = SensorType.Unknown;

            // The type is read only when index 25 is '3'; the side is read only when it is '1' or
            // '2', so one readout never has both.
            if (dataString[25] == '3')
            {
                switch (dataString[26])
                {
                    case '0':
                        type = SensorType.Pvc;
                        break;
                    case '1':
                        type = SensorType.Metal;
                        break;
                    default:
                        type = SensorType.Unknown;
                        break;
                }
            }

            return type;
        }

		/// <summary>
		/// This method parses the sensor side from the ASCII readout stream.
		/// </summary>
		/// <param name="dataString">A ASCII data stream.</param>
		/// <returns>The SensorSide value that represents the side of the antenna fence that sensor is designated to, Unknown if not readable.</returns>
		public static SensorSide ParseSensorSide(string dataString)
        {
            SensorSide side = SensorSide.Unknown;

            switch (dataString[25])
            {
                case '1':
                    side = SensorSide.Left;
                    break;
                case '2':
                    side = SensorSide.Right;
                    break;
            }

            return side;
        }

        #endregion
    }
}
