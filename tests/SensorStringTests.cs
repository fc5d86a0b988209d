/*
 * Checks how raw sensor data strings are validated, formalized and parsed into readouts, and how
 * readouts move through tokens, XML, lists and a shared collection. Most tests go through Parse,
 * which asserts the raw string is valid, formalizes it and then builds a readout with a display
 * name. Other tests cover rejected strings, the range and test code tables, emergency flags and
 * concurrent updates. ArchiveTests.Readout supplies prebuilt readouts for the list and collection
 * tests.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using LanleDor.Sensors;
using LanleDor.Sensors.Hardware;
using Xunit;

namespace LanleDor.Tests
{
    public class SensorStringTests
    {
        // ; age energy LHL pol siren DI code set AD FCC 19 alert switch range testver emerg | rev ID 00
        public const string NewString = ";200FF311476105001008320031TG123400";
        public const string OldString = ";100FF311476105001008320";

        /// <summary>
        /// Create refuses an unformalized string, so formalization comes first; the default
        /// parameters keep the string's own ID and give AB0001 to a string without one.
        /// </summary>
        private static SensorReadout Parse(string raw, DataStringFormalizationParams p = null)
        {
            Assert.True(DataStringParser.IsDataStringValid(raw));
            string formal = SensorReadoutFactory.FormalizeDataString(raw, p ?? new DataStringFormalizationParams { OverrideUniqueID = false, UniqueID = "AB0001" });
            return SensorReadoutFactory.Create(formal, "North Tee");
        }

        [Fact]
        public void NewStringIsParsedIntoAReadoutThatRoundTripsThroughTokensAndXml()
        {
            SensorReadout readout = Parse(NewString);

            // Formalization appends a period to the raw string.
            Assert.Equal(NewString + ".", readout.BaseString);
            Assert.Equal("TG1234", readout.UnitReadout.UniqueID);
            Assert.Equal("North Tee", readout.UnitReadout.DisplayName);
            Assert.Equal(LightningAlert.RedAlert, readout.WeatherReadout.LightningAlert);
            Assert.Equal(5, readout.WeatherReadout.AD);
            Assert.Equal(4.7, readout.WeatherReadout.DI);
            Assert.Equal(16, readout.WeatherReadout.FCC);
            Assert.Equal(3, readout.WeatherReadout.LHL);
            Assert.Equal(255, readout.WeatherReadout.Energy.Level);
            Assert.Equal(EnergyPolarity.Positive, readout.WeatherReadout.Energy.Polarity);
            Assert.Equal(SirenState.Off, readout.UnitReadout.SirenState);
            Assert.Equal("L50", readout.UnitReadout.Name);
            Assert.Equal(12, readout.UnitReadout.Range);
            Assert.Equal(SensorType.Metal, readout.UnitReadout.SensorType);
            Assert.Equal(EmergencyState.None, readout.UnitReadout.EmergencyState);
            Assert.False(readout.UnitReadout.IsOld);

            string[] tokens = readout.Tokenize();
            SensorReadout back = SensorReadout.FromTokens(tokens);
            // Tokens rebuilt into a readout tokenize to the same array.
            Assert.Equal(tokens, back.Tokenize());

            string xml = readout.ToXml(Encoding.UTF8);
            Assert.Contains("<uniqueid>TG1234</uniqueid>", xml);
            Assert.Contains("<lightningalert>RedAlert</lightningalert>", xml);
        }

        [Fact]
        public void OldStringGetsTheGivenUniqueIDAndNoEmergency()
        {
            // OldString has 24 characters; appending 8 gives a 25-character old-format string.
            string raw = OldString.Substring(0, 24) + "8";
            SensorReadout readout = Parse(raw);

            // Once formalized, it grows to 36 characters, the length of NewString plus its period,
            // with AB0001 filled in as the ID.
            Assert.Equal(36, readout.BaseString.Length);
            Assert.Equal("AB0001", readout.UnitReadout.UniqueID);
            Assert.True(readout.UnitReadout.IsOld);
            Assert.Equal(EmergencyState.None, readout.UnitReadout.EmergencyState);
        }

        [Fact]
        public void EmergencyParamsForceTheAlertAndOverrideReplacesTheUnitsID()
        {
            // These parameters leave OverrideUniqueID unset and force the emergency; the unit's
            // TG1234 is replaced by ZZ9999.
            SensorReadout readout = Parse(NewString, new DataStringFormalizationParams { IsInEmergency = true, UniqueID = "ZZ9999" });

            Assert.Equal(EmergencyState.ForcedAlert, readout.UnitReadout.EmergencyState);
            Assert.Equal("ZZ9999", readout.UnitReadout.UniqueID);
        }

        [Theory]
        [InlineData(null)]
        [InlineData(";200FF31147610500100832003")]
        [InlineData(":200FF311476105001008320031TG123400")]
        [InlineData(";200FF311476105001008320031tg123400")]
        [InlineData(";200FF311476105001008320031TG123400x")]
        public void InvalidStringsAreRejected(string raw)
        {
            Assert.False(DataStringParser.IsDataStringValid(raw));
            // Create returns null for an invalid string instead of throwing.
            Assert.Null(SensorReadoutFactory.Create(raw));
        }

        [Fact]
        public void AnUnformalizedStringIsRefusedAndAnUnknownAgeThrows()
        {
            // A valid but unformalized string makes Create throw, and an unknown character after
            // the semicolon makes IsDataStringOld throw.
            Assert.Throws<InvalidOperationException>(() => SensorReadoutFactory.Create(NewString));
            Assert.Throws<ArgumentException>(() => DataStringParser.IsDataStringOld(";X" + NewString.Substring(2)));
        }

        [Theory]
        [InlineData('1', '3', 15)]
        [InlineData('9', '2', 8)]
        [InlineData('8', '4', 10)]
        [InlineData('G', '6', 15)]
        [InlineData('1', '0', -1)]
        [InlineData('1', '9', -1)]
        public void RangeDependsOnTheSectionCode(char code, char rangeChar, int range)
        {
            // The same range character maps to different ranges depending on the code, and
            // characters outside the table give -1.
            Assert.Equal(range, DataStringParser.ParseRange(code, rangeChar));
        }

        [Theory]
        [InlineData('B', TestStatus.Pass, false)]
        [InlineData('D', TestStatus.TestFailure, true)]
        [InlineData('F', TestStatus.CleanSensor, true)]
        [InlineData('?', TestStatus.NotPerformed, false)]
        public void TestCodesGiveStatusAndFailureMode(char code, TestStatus status, bool failing)
        {
            var result = new TestResult(code, 2);
            Assert.Equal(status, result.Status);
            Assert.Equal(failing, result.IsInFailureMode);
            // The constructor rejects an unknown code such as Z.
            Assert.Throws<ArgumentException>(() => new TestResult('Z', 0));
        }

        [Fact]
        public void AnUnrecognizedTestCodeInTheStringReadsAsNoTest()
        {
            // Puts Z at index 20; the parser reports NotPerformed instead of throwing as the
            // constructor does.
            string raw = NewString.Substring(0, 20) + "Z" + NewString.Substring(21);
            Assert.Equal(TestStatus.NotPerformed, DataStringParser.ParseTestResult(raw).Status);
        }

        [Fact]
        public void ACombinedEmergencyStateSurvivesTheTokens()
        {
            SensorReadout readout = Parse(NewString);
            // The emergency state is a flags value, and both set flags must come back from the
            // tokens.
            readout.UnitReadout.EmergencyState = EmergencyState.ForcedAlert | EmergencyState.UnitAlert;

            Assert.Equal(readout.UnitReadout.EmergencyState, SensorReadout.FromTokens(readout.Tokenize()).UnitReadout.EmergencyState);
        }

        [Fact]
        public void AListsAlertIsItsMostSignificantWhateverTheOrder()
        {
            // The list reports the most significant alert of its readouts, here Warning, whatever
            // their order.
            var list = new SensorReadoutList { ArchiveTests.Readout("AB0001", '4', "00"), ArchiveTests.Readout("CD0002", '2', "00") };

            Assert.Equal(LightningAlert.Warning, list.LightningAlert);
        }

        [Fact]
        public void ConcurrentUpdatesKeepOneReadoutAUnit()
        {
            var collection = new SensorReadoutCollection();
            var readouts = new[] { ArchiveTests.Readout("AB0001", '1', "00"), ArchiveTests.Readout("CD0002", '8', "05") };
            // The barrier releases both long-running tasks together, so their 200000 updates each
            // overlap.
            var start = new Barrier(2);
            var updaters = Enumerable.Range(0, 2).Select(t => Task.Factory.StartNew(() =>
            {
                start.SignalAndWait();
                for (int i = 0; i < 200000; i++)
                    collection.AddOrUpdate(readouts[i % 2]);
            }, TaskCreationOptions.LongRunning)).ToArray();
            Task.WaitAll(updaters);

            // Both threads alternate the two units, yet the collection keeps one entry per unit,
            // and its alert is the RedAlert of the CD0002 readout.
            Assert.Equal(2, collection.Count());
            Assert.Equal(LightningAlert.RedAlert, collection.LightningAlert);
        }

        [Fact]
        public void TooFewTokensAreRefused()
        {
            // Five tokens are too few and throw, while TryFromTokens returns false for null.
            Assert.Throws<ArgumentOutOfRangeException>(() => SensorReadout.FromTokens(new string[5]));
            Assert.False(SensorReadout.TryFromTokens(null, out _));
        }
    }
}
