/*
 * Checks that the configuration reads an ini-style file of bracketed keys, and that malformed or
 * missing values fall back to defaults. The static constructor writes beltabex.ini into the
 * ProgramData folder, and the first test expects Default to pick up those values. The second test
 * fills the Settings dictionary of a new configuration directly, so it does not depend on the
 * file.
 */
using System;
using System.IO;
using LanleDor.BeltaBex.Core.IO;
using LanleDor.Sensors;
using Xunit;

namespace LanleDor.Tests
{
    public class SettingsTests
    {
        /// <summary>
        /// Runs before the first instance is created, so the file exists before either test reads
        /// Default.
        /// </summary>
        static SettingsTests()
        {
            // The lines include a comment line starting with ';' and an unbracketed
            // SoundTimeAllowance key, and both are read as shown by the asserts. The "bad" entry
            // in the FTP sensor list is expected to be dropped.
            File.WriteAllLines(Path.Combine(ProgramData.Folder, "beltabex.ini"), new[]
            {
                "; written by hand",
                "[DATARECEIVEMETHOD]=UDP",
                "[SERIALPORT]=/dev/ttyS9",
                "[ISUSINGGPSINOTIFICATIONS]=True",
                "[GPSISITEID]=42",
                "[FTPSENSORLIST]=AB0001;bad;CD0002",
                "[WARNINGSOUNDPARAMS]=false,warn.wav,false,3",
                "SoundTimeAllowance=6,20,0111110",
            });
        }

        [Fact]
        public void DefaultReadsTheIniFileOverTheDefaults()
        {
            var settings = BeltaBexConfiguration.Default;

            Assert.Equal(DataReceptionMethod.UDP, settings.DataReceiveMethod);
            Assert.Equal("/dev/ttyS9", settings.SerialPort);
            Assert.True(settings.IsUsingGpsiNotification);
            Assert.Equal(42, settings.GpsiSiteId);
            Assert.Equal(new[] { "AB0001", "CD0002" }, settings.FtpSensorList);
            Assert.False(settings.WarningSoundParams.IsEnabled);
            // The relative file name warn.wav is expected to resolve against the current
            // directory.
            Assert.Equal(Path.GetFullPath("warn.wav"), settings.WarningSoundParams.SoundFileUri.LocalPath);
            Assert.Equal(3, settings.WarningSoundParams.RepeatCount);
            Assert.Equal(LightningAlert.Warning, settings.WarningSoundParams.Alert);
            Assert.Equal(6, settings.SoundTimeAllowance.StartHour);
            // The day mask "0111110" is read from Sunday: position 0 (Sunday) and position 6
            // (Saturday) are off, so Monday through Friday remain.
            Assert.Equal(new[] { DayOfWeek.Monday, DayOfWeek.Tuesday, DayOfWeek.Wednesday, DayOfWeek.Thursday, DayOfWeek.Friday }, settings.SoundTimeAllowance.Days);

            // keys the file lacks keep their defaults
            Assert.Equal(Path.Combine(ProgramData.Folder, "Datalogs"), settings.ArchiveFolderPath);
            Assert.Equal(UpdateCheckOption.OnHour, settings.UpdateCheckOption);
            Assert.True(settings.RedAlertSoundParams.RepeatIndefinitely);
            Assert.False(settings.IsUsingEzGoNotification);
        }

        [Fact]
        public void MalformedValuesFallBackAndTheOldArchiveFolderFormIsRootedInProgramData()
        {
            var settings = new BeltaBexConfiguration();
            settings.Settings["[DATARECEIVEMETHOD]"] = "Carrier pigeon";
            settings.Settings["[UPDATECHECKOPTION]"] = "Bogus";
            settings.Settings["[MAILSERVERPORT]"] = "twenty-five";
            settings.Settings["[ARCHIVEFOLDERPATH]"] = "\\Datalogs";
            settings.Settings["[REDALERTSOUNDPARAMS]"] = "true";

            // Unknown enum names fall back to Serial and Never, and the unparseable port gives 0.
            Assert.Equal(DataReceptionMethod.Serial, settings.DataReceiveMethod);
            Assert.Equal(UpdateCheckOption.Never, settings.UpdateCheckOption);
            Assert.Equal(0, settings.MailServerPort);
            // The leading-backslash form "\Datalogs" is expected to be rooted under the
            // ProgramData folder.
            Assert.Equal(Path.Combine(ProgramData.Folder, "Datalogs"), settings.ArchiveFolderPath);
            // A sound-params value with only one field makes the getter throw
            // IndexOutOfRangeException.
            Assert.Throws<IndexOutOfRangeException>(() => settings.RedAlertSoundParams);
        }
    }
}
