/*
 * Converts sensor readouts between a positional array of string tokens, an object model and an XML
 * document. FromTokens parses the tokens into a SensorReadout that holds a UnitReadout and a
 * WeatherReadout. Tokenize writes the same fields back to the same positions, and ToXml writes
 * them as named elements. Coordinates are not stored on a readout. They live in the static
 * SensorLocationsCache, keyed by unique ID, which FromTokens fills or updates and which Tokenize
 * and ToXml look up. Every readout in the process shares that cache. TestResult turns a
 * one-character code into a status and a failure flag, and UnitNameDictionary maps unit codes to
 * names.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using LanleDor.Diagnostics;
using LanleDor.Sensors.Hardware;

namespace LanleDor.Sensors
{
    public interface IUnitPacketBufferHandler
    {
        bool CanHandle(byte[] buffer);
        UnitPacket Handle(byte[] buffer);
    }

    /// <summary>
    /// The values are distinct bits, so combinations can be stored: Caution | Warning is 6, and its
    /// ToString is "Caution, Warning". Unknown is zero, which is also the value of an unset field.
    /// </summary>
    [Flags]
    public enum LightningAlert : byte
    {
        Unknown = 0,
        AllClear = 1,
        Caution = 2,
        Warning = 4,
        RedAlert = 8
    }

    /// <summary>
    /// Represents a readout of values from a lanledor sensor.
    /// </summary>
    public sealed class SensorReadout
    {
        /// <summary>
        /// The number of required positional tokens, indexes 0 through 31. The optional server-time
        /// token sits at index TokenCount (32), so Tokenize produces TokenCount + 1 = 33 entries.
        /// </summary>
        public const int TokenCount = 32;

        /// <summary>
        /// Creates a new instance of a readout from the provided tokens.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException">Thrown when the values do not contain the expected number of tokens.</exception>
        /// <exception cref="ArgumentException">Thrown when value tokens cannot be parsed and have to be thrown again.</exception>
        public static SensorReadout FromTokens(string[] values)
        {
            // Arrays with fewer than 32 entries are rejected, and entries past index 32 are
            // ignored. A null array throws NullReferenceException right here, before the try
            // block, so that exception is not rewrapped.
            if (values.Length >= TokenCount)
            {
                // The readout starts from constructor defaults. Skipped tokens (3 and 22) and '-'
                // coordinates therefore leave defaults in place, and LocalTime stays the moment of
                // parsing.
                SensorReadout readout = new SensorReadout();
                DateTime serverTime;

                // Any failure inside this block is rethrown as an ArgumentException with the
                // original exception as InnerException. This covers FormatException,
                // OverflowException, the TestResult constructor's ArgumentException and the
                // ArgumentException for a bad server time.
                try
                {
                    readout.BaseString = values[0];
                    // Enum.TryParse is case-sensitive and takes the combined flag names that
                    // Tokenize writes, so "ForcedAlert, UnitAlert" parses; "forcedalert" falls back
                    // to None.
                    readout.UnitReadout.EmergencyState = Enum.TryParse(values[1], out EmergencyState emergencyState) ? emergencyState : EmergencyState.None;
                    // Enum.IsDefined with a string matches one declared name exactly and
                    // case-sensitively. "On" maps to On, while "on", "1" or an empty token map to
                    // Unknown, without reaching the exception Enum.Parse would throw.
                    readout.UnitReadout.SirenState = Enum.IsDefined(typeof(SirenState), values[2]) ? (SirenState)Enum.Parse(typeof(SirenState), values[2]) : SirenState.Unknown;
                    // Token 3 is not read, because Status is always computed from the code. Tokens
                    // 4 and 5 must be exactly one character and a short. For example, 'B' and "2"
                    // give a passing result with fail count 2, while 'Z' makes the constructor
                    // throw and fails the whole readout.
                    readout.UnitReadout.TestResult = new TestResult(char.Parse(values[4]), short.Parse(values[5]));
                    readout.UnitReadout.Name = values[6];
                    // Only the code character is kept. UnitNames can translate it, but Name comes
                    // from token 6 exactly as received.
                    readout.UnitReadout.Code = char.Parse(values[7]);
                    // Parsed as a short, so values outside -32768..32767 overflow and fail the
                    // readout, even though Range itself is an int.
                    readout.UnitReadout.Range = short.Parse(values[8], NumberStyles.Integer, CultureInfo.InvariantCulture);
                    // Parsed as a byte, so only 0 to 255 is accepted.
                    readout.UnitReadout.Revision.StringRevision = byte.Parse(values[9], NumberStyles.Integer, CultureInfo.InvariantCulture);
                    readout.UnitReadout.Revision.ChipRevision = values[10];
                    readout.UnitReadout.Setting.Switch = Enumeration.TryParse<UnitSettingSwitch>(values[11], UnitSettingSwitch.Front);
                    readout.UnitReadout.Setting.Value = byte.Parse(values[12], NumberStyles.Integer, CultureInfo.InvariantCulture);
                    // bool.Parse accepts "True" or "False" in any case, which matches what
                    // Tokenize writes. "1" or "yes" throws and fails the readout.
                    readout.UnitReadout.IsAtMiningSite = bool.Parse(values[13]);
                    readout.UnitReadout.IsOld = bool.Parse(values[14]);
                    // The unique ID is taken as given, without IsUniqueIDValid. The location block
                    // below uses it as the cache key.
                    readout.UnitReadout.UniqueID = values[15];
                    readout.UnitReadout.DisplayName = values[16];
                    readout.WeatherReadout.LightningAlert = Enumeration.TryParse<LightningAlert>(values[17], LightningAlert.Unknown);
                    // AD and LHL are parsed as bytes (0 to 255) and FCC as a short, each into an
                    // int property.
                    readout.WeatherReadout.AD = byte.Parse(values[18], NumberStyles.Integer, CultureInfo.InvariantCulture);
                    // DI is read with invariant rules, so "4.56" needs a dot. Tokenize writes it
                    // back with one decimal, so 4.56 returns as "4.6".
                    readout.WeatherReadout.DI = float.Parse(values[19], NumberStyles.Float, CultureInfo.InvariantCulture);
                    readout.WeatherReadout.LHL = byte.Parse(values[20], NumberStyles.Integer, CultureInfo.InvariantCulture);
                    readout.WeatherReadout.FCC = short.Parse(values[21], NumberStyles.Integer, CultureInfo.InvariantCulture);
                    // Only the exact token "+" yields Positive. Any other text, including an empty
                    // token, yields Negative.
                    readout.WeatherReadout.Energy.Polarity = values[23] == "+" ? EnergyPolarity.Positive : EnergyPolarity.Negative;
                    readout.WeatherReadout.Energy.Level = short.Parse(values[24], NumberStyles.Integer, CultureInfo.InvariantCulture);

                    // Coordinates are read only when neither latitude nor longitude is "-", the
                    // placeholder Tokenize writes for an uncached unit. If either is "-", the
                    // cache is left untouched, so a position cached earlier for this ID survives.
                    if (!(values[25] == "-" || values[26] == "-"))
                    {
                        // A failure here is reported through ErrorReporting and swallowed. A bad
                        // coordinate therefore does not fail the readout, and tokens 29 to 31 are
                        // still parsed.
                        try
                        {
                            // All four are parsed before the cache is touched, so a bad token
                            // neither adds an entry nor half updates one.
                            float latitude = float.Parse(values[25], NumberStyles.Float, CultureInfo.InvariantCulture);
                            float longitude = float.Parse(values[26], NumberStyles.Float, CultureInfo.InvariantCulture);
                            LatitudeDirection latitudeDirection = LatitudeDirection.Parse(values[27]);
                            LongitudeDirection longitudeDirection = LongitudeDirection.Parse(values[28]);
                            // String.Equals here is ordinal and case-sensitive. SingleOrDefault
                            // throws if two entries share the ID, and that exception also lands in
                            // the catch below.
                            SensorLocation location = SensorLocationsCache.SingleOrDefault(l => l.UniqueID.Equals(readout.UnitReadout.UniqueID));

                            // An entry is added only when none exists for the ID, which keeps IDs
                            // unique for the SingleOrDefault lookups here and in Tokenize and
                            // ToXml.
                            if (location == null)
                            {
                                location = new SensorLocation(readout.UnitReadout.UniqueID);
                                SensorLocationsCache.Add(location);
                            }

                            location.Latitude = latitude;
                            location.Longitude = longitude;
                            location.LatitudeDirection = latitudeDirection;
                            location.LongitudeDirection = longitudeDirection;
                        }
                        catch (Exception ex)
                        {
                            ErrorReporting.Report(ex);
                        }
                    }

                    // Sensor type and side follow the same exact-name rule as the siren state, and
                    // fall back to Unknown.
                    readout.UnitReadout.SensorType = Enum.IsDefined(typeof(SensorType), values[29]) ? (SensorType)Enum.Parse(typeof(SensorType), values[29]) : SensorType.Unknown;
                    readout.UnitReadout.Side = Enum.IsDefined(typeof(SensorSide), values[30]) ? (SensorSide)Enum.Parse(typeof(SensorSide), values[30]) : SensorSide.Unknown;
                    readout.UnitReadout.Revision.RevisionField = values[31];

                    // The server-time token is optional. Without it, ServerTime keeps the
                    // constructor's DateTime.Now.
                    if (values.Length >= 33)
                    {
                        // A 12-hour clock with an AM/PM designator, followed by month/day/year. A
                        // time part of "02:05:09 PM" yields 14:05:09. Tokenize and ToXml write the
                        // same pattern, so the time round-trips to the second, with DateTimeKind
                        // Unspecified.
                        string serverDateFormat = "hh:mm:ss tt MM/dd/yyyy";
                        
                        if (DateTime.TryParseExact(values[SensorReadout.TokenCount], serverDateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out serverTime))
                        {
                            readout.ServerTime = serverTime;
                        }
                        else
                        {
                            throw new ArgumentException(String.Format("The date/time '{0}' could not be parsed using format '{1}'.", values[SensorReadout.TokenCount], serverDateFormat));
                        }
                    }
                    
                    return readout;
                }
                catch (Exception ex)
                {
                    throw new ArgumentException("The values are corrupt. Check the InnerException property for more detail.", "reading", ex);
                }
            }
            else
            {
                throw new ArgumentOutOfRangeException("values", "The values parameter did not contain the expected number of tokens.");
            }
        }

        /// <summary>
        /// Catches every exception from FromTokens, including the NullReferenceException for a null
        /// array, and returns false with readout set to null. The cause is discarded, although
        /// coordinate errors were already reported inside FromTokens.
        /// </summary>
        public static bool TryFromTokens(string[] values, out SensorReadout readout)
        {
            try
            {
                readout = FromTokens(values);
                return true;
            }
            catch { }

            readout = null;
            return false;
        }

        /// <summary>
        /// The nested readouts are created here so that FromTokens, Tokenize and ToXml can reach
        /// their members without null checks. Both timestamps start at the moment of construction.
        /// FromTokens overwrites only ServerTime, so LocalTime is the receipt time that IsExpired
        /// measures from.
        /// </summary>
        public SensorReadout()
        {
            WeatherReadout = new WeatherReadout();
            UnitReadout = new UnitReadout();
            BaseString = ";1000000000000000000$000000";
            LocalTime = DateTime.Now;
            ServerTime = DateTime.Now;
        }

        /// <summary>
        ///  Token 0: Raw value data.
		///  Token 1: Emergency state.
		///  Token 2: Siren state.
		///  Token 3: (Unused) Test status.
		///  Token 4: Test result code.
		///  Token 5: Test result fail count.
		///  Token 6: Unit name.
		///  Token 7: Unit code.
		///  Token 8: Unit range.
		///  Token 9: String Revision.
		///  Token 10: Chip revision.
		///  Token 11: Unit switch.
		///  Token 12: Unit switch value.
		///  Token 13: Unit is at mining site.
		///  Token 14: Unit is old.
		///  Token 15: Unique ID.
		///  Token 16: Display Name.
		///  Token 17: Lightning alert.
		///  Token 18: A/D.
		///  Token 19: DI.
		///  Token 20: LHL.
		///  Token 21: FCC.
		///  Token 22: 0.
		///  Token 23: Energy polarity.
		///  Token 24: Numerical Energy Level.
		///  Token 25: Latitude.
		///  Token 26: Longitude.
		///  Token 27: Latitude Direction NS.
		///  Token 28: Longitude Direction WE.
		///  Token 29: Sensor Type.
		///  Token 30: Sensor Side.
		///  Token 31: Revision Field.
		///  Token 32: Server time.
        /// </summary>
        public string[] Tokenize()
        {
            // Has 33 slots: 0 to 31 positional, plus the server time at 32. FromTokens accepts the
            // output and also reads the time back.
            string[] tokens = new string[SensorReadout.TokenCount + 1];
            // Coordinates come from the shared cache, not from this instance, so the output shows
            // the latest position parsed for this unique ID by any readout.
            SensorLocation location = SensorLocationsCache.SingleOrDefault(l => l.UniqueID.Equals(this.UnitReadout.UniqueID));

            tokens[0] = this.BaseString;
            tokens[1] = this.UnitReadout.EmergencyState.ToString();
            tokens[2] = this.UnitReadout.SirenState.ToString();
            // Writes the Status name derived from the code, so code 'D' writes "TestFailure".
            // FromTokens ignores this slot.
            tokens[3] = this.UnitReadout.TestResult.Status.ToString();
            tokens[4] = this.UnitReadout.TestResult.Code.ToString(CultureInfo.InvariantCulture);
            tokens[5] = this.UnitReadout.TestResult.FailCount.ToString(CultureInfo.InvariantCulture);
            tokens[6] = this.UnitReadout.Name;
            tokens[7] = this.UnitReadout.Code.ToString(CultureInfo.InvariantCulture);
            tokens[8] = this.UnitReadout.Range.ToString(CultureInfo.InvariantCulture);
            tokens[9] = this.UnitReadout.Revision.StringRevision.ToString(CultureInfo.InvariantCulture);
            tokens[10] = this.UnitReadout.Revision.ChipRevision;
            tokens[11] = this.UnitReadout.Setting.Switch.ToString();
            tokens[12] = this.UnitReadout.Setting.Value.ToString(CultureInfo.InvariantCulture);
            tokens[13] = this.UnitReadout.IsAtMiningSite.ToString();
            tokens[14] = this.UnitReadout.IsOld.ToString();
            // Requires a non-null UniqueID, because ToString is called on it here and in ToXml.
            tokens[15] = this.UnitReadout.UniqueID.ToString();
            tokens[16] = this.UnitReadout.DisplayName;
            tokens[17] = this.WeatherReadout.LightningAlert.ToString();
            tokens[18] = this.WeatherReadout.AD.ToString(CultureInfo.InvariantCulture);
            // The "0.0" format keeps exactly one decimal place.
            tokens[19] = this.WeatherReadout.DI.ToString("0.0", CultureInfo.InvariantCulture);
            tokens[20] = this.WeatherReadout.LHL.ToString(CultureInfo.InvariantCulture);
            tokens[21] = this.WeatherReadout.FCC.ToString(CultureInfo.InvariantCulture);
            // Token 22 is always written as "0", and FromTokens skips it.
            tokens[22] = "0";
            tokens[23] = this.WeatherReadout.Energy.Polarity.ToString();
            tokens[24] = this.WeatherReadout.Energy.Level.ToString(CultureInfo.InvariantCulture);

            // A unit with no cache entry gets "-" in all four coordinate slots, which FromTokens
            // reads as no coordinates.
            if (location == null)
            {
                tokens[25] = "-";
                tokens[26] = "-";
                tokens[27] = "-";
                tokens[28] = "-";
            }
            else
            {
                tokens[25] = location.Latitude.ToString(CultureInfo.InvariantCulture);
                tokens[26] = location.Longitude.ToString(CultureInfo.InvariantCulture);
                tokens[27] = location.LatitudeDirection.ToString();
                tokens[28] = location.LongitudeDirection.ToString();
            }

            tokens[29] = this.UnitReadout.SensorType.ToString();
            tokens[30] = this.UnitReadout.Side.ToString();
            tokens[31] = this.UnitReadout.Revision.RevisionField;
            // Uses the same pattern FromTokens parses, so the output is accepted again as token
            // 32.
            tokens[SensorReadout.TokenCount] = this.ServerTime.ToString("hh:mm:ss tt MM/dd/yyyy", CultureInfo.InvariantCulture);

            return tokens;
        }

        public DateTime LocalTime { get; set; }

        public WeatherReadout WeatherReadout { get; set; }

        public UnitReadout UnitReadout { get; set; }

        public string BaseString { get; set; }

        public DateTime ServerTime { get; set; }

        /// <summary>
        /// A process-wide list shared by all readouts. FromTokens only adds entries or updates
        /// existing ones, one per unique ID. The setter is private, but callers can still change
        /// the list itself.
        /// </summary>
        public static List<SensorLocation> SensorLocationsCache { get; private set; } = new List<SensorLocation>();

        /// <summary>
        /// True once 200 seconds have passed since LocalTime for a mining-site unit, or 25 seconds
        /// otherwise, as UnitReadout's expiration constants say.
        /// </summary>
        public bool IsExpired
        {
            get
            {
                // Compares local DateTime.Now against LocalTime, using a strict greater-than test.
                // A non-mining unit is expired after 30 elapsed seconds (30 > 25), but not at
                // exactly 25.0. A LocalTime in the future gives a negative span, so the readout
                // stays fresh.
                TimeSpan timeSinceReceipt = DateTime.Now.Subtract(this.LocalTime);

                if (this.UnitReadout.IsAtMiningSite)
                {
                    return timeSinceReceipt.TotalSeconds > UnitReadout.SecondsUntilMiningSiteExpiration;
                }
                else
                {
                    return timeSinceReceipt.TotalSeconds > UnitReadout.SecondsUntilExpiration;
                }
            }
        }

        /// <summary>
        /// Writes an indented, standalone XML document into a memory stream: a loadmovie root, a
        /// fixed moviename element, and a thordata element holding the readout fields. It then
        /// decodes the bytes with the same encoding that the XML declaration names.
        /// </summary>
        public string ToXml(System.Text.Encoding encoding)
        {
            using (MemoryStream stream = new MemoryStream())
            using (XmlTextWriter writer = new XmlTextWriter(stream, encoding) { Formatting = Formatting.Indented })
            {
                writer.WriteStartDocument(true);
                writer.WriteStartElement("loadmovie");

                writer.WriteElementString("moviename", "LandetorNet");

                writer.WriteStartElement("thordata");

                writer.WriteElementString("displayname", this.UnitReadout.DisplayName);
                writer.WriteElementString("rawstring", this.BaseString);
                // The element named localtime carries ServerTime, formatted like token 32.
                writer.WriteElementString("localtime", this.ServerTime.ToString("hh:mm:ss tt MM/dd/yyyy", CultureInfo.InvariantCulture));
                writer.WriteElementString("emergencystate", this.UnitReadout.EmergencyState.ToString());
                writer.WriteElementString("sirenstate", this.UnitReadout.SirenState.ToString());
                // testresult holds the Status name derived from the code, the same text as token
                // 3.
                writer.WriteElementString("testresult", this.UnitReadout.TestResult.Status.ToString());
                writer.WriteElementString("testcode", this.UnitReadout.TestResult.Code.ToString(CultureInfo.InvariantCulture));
                writer.WriteElementString("testfailcount", this.UnitReadout.TestResult.FailCount.ToString(CultureInfo.InvariantCulture));
                writer.WriteElementString("unitname", this.UnitReadout.Name);
                writer.WriteElementString("unitcode", this.UnitReadout.Code.ToString(CultureInfo.InvariantCulture));
                writer.WriteElementString("range", this.UnitReadout.Range.ToString(CultureInfo.InvariantCulture));
                writer.WriteElementString("stringrevision", this.UnitReadout.Revision.StringRevision.ToString(CultureInfo.InvariantCulture));
                writer.WriteElementString("chiprevision", this.UnitReadout.Revision.ChipRevision);
                writer.WriteElementString("revisionfield", this.UnitReadout.Revision.RevisionField);
                writer.WriteElementString("switch", this.UnitReadout.Setting.Switch.ToString());
                writer.WriteElementString("switchvalue", this.UnitReadout.Setting.Value.ToString(CultureInfo.InvariantCulture));
                writer.WriteElementString("isatminingsite", this.UnitReadout.IsAtMiningSite.ToString());
                writer.WriteElementString("isoldunit", this.UnitReadout.IsOld.ToString());
                writer.WriteElementString("uniqueid", this.UnitReadout.UniqueID.ToString());
                writer.WriteElementString("lightningalert", this.WeatherReadout.LightningAlert.ToString());
                writer.WriteElementString("ad", this.WeatherReadout.AD.ToString(CultureInfo.InvariantCulture));
                writer.WriteElementString("di", this.WeatherReadout.DI.ToString("0.0", CultureInfo.InvariantCulture));
                writer.WriteElementString("lhl", this.WeatherReadout.LHL.ToString(CultureInfo.InvariantCulture));
                writer.WriteElementString("fcc", this.WeatherReadout.FCC.ToString(CultureInfo.InvariantCulture));
                // Written as the literal "0", just as token 22 is.
                writer.WriteElementString("fccrate", "0");
                writer.WriteElementString("energypolarity", this.WeatherReadout.Energy.Polarity.ToString());
                writer.WriteElementString("energylevel", this.WeatherReadout.Energy.Level.ToString(CultureInfo.InvariantCulture));

                // Looks up the shared location cache just as Tokenize does, and writes "-"
                // placeholders when there is no entry.
                SensorLocation location = SensorLocationsCache.SingleOrDefault(l => l.UniqueID.Equals(this.UnitReadout.UniqueID));

                if (location == null)
                {
                    writer.WriteElementString("latitude", "-");
                    writer.WriteElementString("longitude", "-");
                    writer.WriteElementString("latdirection", "-");
                    writer.WriteElementString("londirection", "-");
                }
                else
                {
                    writer.WriteElementString("latitude", location.Latitude.ToString(CultureInfo.InvariantCulture));
                    writer.WriteElementString("longitude", location.Longitude.ToString(CultureInfo.InvariantCulture));
                    writer.WriteElementString("latdirection", location.LatitudeDirection.ToString());
                    writer.WriteElementString("londirection", location.LongitudeDirection.ToString());
                }

                writer.WriteElementString("sensortype", this.UnitReadout.SensorType.ToString());
                writer.WriteElementString("sensorside", this.UnitReadout.Side.ToString());
                // Evaluated at the moment of serialization, so the same readout serialized later
                // can change from False to True.
                writer.WriteElementString("isdataold", this.IsExpired.ToString());

                writer.WriteEndElement();

                writer.WriteEndElement();
                writer.WriteEndDocument();
                // Pushes the writer's buffered output into the stream before the buffer is read
                // below; without it the decoded document could be incomplete.
                writer.Flush();

                // GetBuffer returns the whole backing array, whose unused tail is zero bytes.
                // Those decode to '\0' characters, which TrimEnd strips; an encoding's preamble
                // decodes to a byte-order mark, which TrimStart strips.
                return encoding.GetString(stream.GetBuffer()).TrimEnd(new char[] { '\0' }).TrimStart('\uFEFF');
            }
        }

        /// <summary>
        /// Returns the raw token-0 text, not a summary of the parsed fields.
        /// </summary>
        public override string ToString()
        {
            return this.BaseString;
        }
    }

    public class WeatherReadout
    {
        public const int MinimumAd = 0;
        public const int MaximumAd = 10;
        public const double MinimumDi = 0;
        public const double MaximumDi = 9.9;
        public const int MinimumFcc = 0;
        public const int MaximumFcc = 9999;
        public const int MinimumLhl = 0;
        public const int MaximumLhl = 9;
        public const int MinimumEnergy = -99999;
        public const int MaximumEnergy = 99999;

        /// <summary>
        /// Energy is created up front so that parsing and serialization can set and read its
        /// Polarity and Level directly.
        /// </summary>
        public WeatherReadout()
        {
            Energy = new Energy();
        }

        public LightningAlert LightningAlert { get; set; }
        public int AD { get; set; }
        public int LHL { get; set; }
        public Energy Energy { get; set; }
        public int FCC { get; set; }
        public double FCCRate { get; set; }
        public double DI { get; set; }
    }
}

namespace LanleDor.Sensors.Hardware
{
    /// <summary>
    /// Flags enum, so ForcedAlert | UnitAlert is 3 and its ToString is "ForcedAlert, UnitAlert".
    /// </summary>
    [Flags]
    public enum EmergencyState : byte
    {
        None = 0,
        ForcedAlert = 1,
        UnitAlert = 2
    }

    /// <summary>
    /// Represents a collection of numerical codes to their friendly names.
    /// </summary>
    public sealed class UnitNameDictionary : Dictionary<char, string>
    {
        public const char DefaultCode = '0';
        public const string DefaultName = "Code Not Installed";

        /// <summary>
        /// The capacity of 24 matches the 24 entries added. The keys are the consecutive ASCII
        /// characters '0' through 'G', so any other code has no name. The indexer throws
        /// KeyNotFoundException for such a code, while TryGetValue returns false. Add would throw
        /// on a repeated key, so each code appears once.
        /// </summary>
        public UnitNameDictionary() : base(24)
        {
            this.Add(DefaultCode, DefaultName);
            this.Add('1', "L25");
            this.Add('2', "L25 I");
            this.Add('3', "L25 B");
            this.Add('4', "L25RF Golf");
            this.Add('5', "L25RF Airport");
            this.Add('6', "L50");
            this.Add('7', "L75");
            this.Add('8', "L150");
            this.Add('9', "L150A");
            this.Add(':', "L150W");
            this.Add(';', "LanleDorian L25");
            this.Add('<', "LanleDor Industrial L25");
            this.Add('=', "LanleDorian Airport L25");
            this.Add('>', "LanleDor L125");
            this.Add('?', "LanleDorian L125 Mines RF Software");
            this.Add('@', "L75A Airport");
            this.Add('A', "L75 GENS");
            this.Add('B', "L75 ENS");
            this.Add('C', "L125 900MHz");
            this.Add('D', "L75A GENS");
            this.Add('E', "LanleDorian-RF");
            this.Add('F', "L75 With Digi");
            this.Add('G', "L75 Airport With Digi");
        }
    }

    public sealed class UnitRevision
    {
        public UnitRevision()
        {
            // The "-" defaults let ToString and Tokenize produce text for a readout that was never
            // parsed. StringRevision defaults to 0, so a fresh instance prints "0:-:-", and
            // StringRevision 3 with ChipRevision "B" prints "3:B:-".
            this.ChipRevision = "-";
            this.RevisionField = "-";
        }

        public override string ToString()
        {
            return String.Join(":", this.StringRevision.ToString(CultureInfo.InvariantCulture), this.ChipRevision, this.RevisionField);
        }

        public string RevisionField { get; set; }

        public byte StringRevision { get; set; }

        public string ChipRevision { get; set; }
    }

    public enum SensorSide
    {
        Unknown = 0,
        Left = 1,
        Right = 2
    }

    public enum SensorType
    {
        Unknown = 0,
        Metal = 1,
        Pvc = 2
    }

    public enum SirenState
    {
        Unknown = 0,
        On = 1,
        Off = 2,
        NotAvailable = 3
    }

    public enum TestStatus
    {
        SensorFailure = 0,
        SystemFailure = 1,
        TestFailure = 2,
        Pass = 3,
        NotPerformed = 4,
        Testing = 5,
        CleanSensor = 6
    }

    public enum UnitSettingSwitch
    {
        Front = 0,
        Back = 1
    }

    public sealed class UnitSetting
    {
        public UnitSetting()
        {
        }

        public override string ToString()
        {
            // Prints the switch name and value separated by a space, e.g. "Back 7".
            return String.Format("{0} {1}", Switch.ToString(), Value.ToString(CultureInfo.InvariantCulture));
        }

        public UnitSettingSwitch Switch { get; set; }
        public byte Value { get; set; }
    }

    /// <summary>
    /// Represents a readout of values from a lanledor unit.
    /// </summary>
    public sealed class UnitReadout
    {
        public const string DefaultDisplayName = "LanleDor Sensor";
        public const string DefaultUniqueID = "TG0000";
        public const char ForcedEmergencyChar = 'F';
        public const byte SecondsUntilExpiration = 25;
        public const byte SecondsUntilMiningSiteExpiration = 200;

        /// <summary>
        /// A single table shared by the whole process. Because it derives from Dictionary, callers
        /// can still add or replace entries.
        /// </summary>
        public static readonly UnitNameDictionary UnitNames = new UnitNameDictionary();

        /// <summary>
        /// Not good enough to test against the official tokenizer, but good enough to make sure certain
        /// characters aren't present.
        /// </summary>
        public static bool IsDisplayNameValid(string displayName)
        {
            if (String.IsNullOrEmpty(displayName))
            {
                return false;
            }

            return System.Text.RegularExpressions.Regex.IsMatch(displayName, @"^[a-zA-Z0-9 ',_/\\\-&]{1,80}$");
        }

        /// <summary>
        /// Requires two uppercase ASCII letters followed by four ASCII digits. The default "TG0000"
        /// passes, while "tg0000" and "TG000" fail.
        /// </summary>
        public static bool IsUniqueIDValid(string uniqueID)
        {
            if (String.IsNullOrEmpty(uniqueID))
            {
                return false;
            }

            return System.Text.RegularExpressions.Regex.IsMatch(uniqueID, @"^[A-Z]{2}[0-9]{4}$");
        }

        /// <summary>
        /// With these defaults a fresh readout passes IsUniqueIDValid and IsDisplayNameValid, and
        /// its TestResult has code '0', so its status is NotPerformed.
        /// </summary>
        public UnitReadout()
        {
            this.TestResult = new TestResult(TestResult.DefaultCode, 0);
            this.Name = UnitNameDictionary.DefaultName;
            this.UniqueID = UnitReadout.DefaultUniqueID;
            this.Setting = new UnitSetting();
            this.Revision = new UnitRevision();
            this.DisplayName = UnitReadout.DefaultDisplayName;
        }

        public EmergencyState EmergencyState { get; set; }
        public SirenState SirenState { get; set; }
        public TestResult TestResult { get; set; }
        public char Code { get; set; }
        public string Name { get; set; }
        public string UniqueID { get; set; }
        public UnitSetting Setting { get; set; }
        public UnitRevision Revision { get; set; }
        public SensorType SensorType { get; set; }
        public SensorSide Side { get; set; }
        public string DisplayName { get; set; }
        public int Range { get; set; }
        public bool IsAtMiningSite { get; set; }
        public bool IsOld { get; set; }
    }

    public class TestResult
    {
        public const char DefaultCode = '0';

        /// <summary>
        /// Accepts exactly the eight codes that GetStatus and IsCodeIndicatingFailure handle. The
        /// constructor checks with this method, so a constructed TestResult's Status and
        /// IsInFailureMode never throw.
        /// </summary>
        public static bool IsCodeRecognized(char code)
        {
            switch (code)
            {
                case '0':
                case '?':
                case 'A':
                case 'B':
                case 'C':
                case 'D':
                case 'E':
                case 'F':
                    return true;
                default:
                    return false;
            }
        }

        /// <exception cref="ArgumentException">Thrown when the test result code is not recognized.</exception>
        public static bool IsCodeIndicatingFailure(char code)
        {
            // Codes 'C' through 'F' count as failures. This includes 'F', which GetStatus maps to
            // CleanSensor rather than a failure status.
            switch (code)
            {
                case '0':
                case '?':
                case 'A':
                case 'B':
                    return false;
                case 'C':
                case 'D':
                case 'E':
                case 'F':
                    return true;
                default:
                    throw new ArgumentException(String.Format("The test code '{0}' is not recognized.", code.ToString()));
            }
        }

        /// <exception cref="ArgumentException">Thrown when the test result code is not recognized.</exception>
        public static TestStatus GetStatus(char code)
        {
            // '0' and '?' both mean NotPerformed, and 'C' and 'E' both map to SystemFailure, so
            // Status cannot tell those pairs apart, but Code still can.
            switch (code)
            {
                case '0':
                case '?':
                    return TestStatus.NotPerformed;
                case 'A':
                    return TestStatus.Testing;
                case 'B':
                    return TestStatus.Pass;
                case 'C':
                case 'E':
                    return TestStatus.SystemFailure;
                case 'D':
                    return TestStatus.TestFailure;
                case 'F':
                    return TestStatus.CleanSensor;
                default:
                    throw new ArgumentException(String.Format("The test code '{0}' is not recognized.", code.ToString()));
            }
        }

        /// <exception cref="ArgumentException">Thrown when the test result code is not recognized.</exception>
        public TestResult(char code, short failCount)
        {
            if (TestResult.IsCodeRecognized(code))
            {
                this.code = code;
                this.failCount = failCount;
            }
            else
            {
                throw new ArgumentException(String.Format("The test code '{0}' is not recognized.", code.ToString(CultureInfo.InvariantCulture)));
            }
        }

        /// <exception cref="ArgumentException">Thrown when the test result code is not recognized.</exception>
        public TestStatus Status
        {
            get
            {
                return TestResult.GetStatus(this.code);
            }
        }
        public char Code { get { return this.code; } }
        public short FailCount { get { return this.failCount; } }

        public bool IsTestPerformed
        {
            get
            {
                // True for codes 'A' through 'F', including 'A', whose status is Testing.
                return (this.Status != TestStatus.NotPerformed);
            }
        }

        /// <exception cref="ArgumentException">Thrown when the test result code is not recognized.</exception>
        public bool IsInFailureMode
        {
            get
            {
                return TestResult.IsCodeIndicatingFailure(this.code);
            }
        }

        public override string ToString()
        {
            return this.ToString(CultureInfo.InvariantCulture);
        }

        public string ToString(CultureInfo ci)
        {
            // Returns "-" when no test was performed. Otherwise it returns a status word, the code
            // and the fail count: 'D' with 3 gives "Fail D-3", and 'E' with 0 gives "Service E-0".
            // The culture affects only how the fail count is formatted.
            if (this.Status == TestStatus.NotPerformed)
            {
                return "-";
            }
            else
            {
                string pass = "Unknown";

                switch (this.Status)
                {
                    case TestStatus.Testing:
                        pass = "Testing";
                        break;
                    case TestStatus.Pass:
                        pass = "Pass";
                        break;
                    case TestStatus.SensorFailure:
                    case TestStatus.SystemFailure:
                        pass = "Service";
                        break;
                    case TestStatus.TestFailure:
                    case TestStatus.CleanSensor:
                        pass = "Fail";
                        break;
                }

                return String.Format("{0} {1}-{2}", pass, this.code.ToString(ci), this.failCount.ToString(ci));
            }
        }

        /// <summary>
        /// Assigned only in the constructor and exposed through getters alone, so a TestResult
        /// cannot change after it is built.
        /// </summary>
        private char code;
        private short failCount;
    }
}
