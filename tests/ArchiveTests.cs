/*
 * Tests the archive manager by feeding it readouts built the way the program builds them, then
 * reading the files it writes under a temporary root. Readout and Feed are shared helpers that the
 * alert-group tests also call. Readout splices an alert character and an AD value into a sample
 * sensor string. Feed hands readouts to any Worker and waits until it has worked through them.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using LanleDor.BeltaBex.Core.IO;
using LanleDor.IO;
using LanleDor.Sensors;
using Xunit;

namespace LanleDor.Tests
{
    public class ArchiveTests
    {
        /// <summary>
        /// A readout made as the program makes it, from a raw string of the given unit, alert
        /// character and AD (two hex digits).
        /// </summary>
        public static SensorReadout Readout(string uniqueID, char alert, string ad)
        {
            string raw = SensorStringTests.NewString;
            // Keeps the string's length: characters 13 and 14 become the AD and character 20 the
            // alert, so Readout("AB0001", '8', "05") puts 05 at 13–14 and 8 at 20.
            raw = raw.Substring(0, 13) + ad + raw.Substring(15, 5) + alert + raw.Substring(21);
            var formal = SensorReadoutFactory.FormalizeDataString(raw, new DataStringFormalizationParams { UniqueID = uniqueID });
            return SensorReadoutFactory.Create(formal, "North");
        }

        private static string Line(SensorReadout readout)
        {
            // The expected content for one readout: its base string, a space and the 12-hour
            // server time in invariant culture (such as 03:07:09 PM) plus a line end, transformed
            // by the call below and closed by a second line end.
            string line = readout.BaseString + " " + readout.ServerTime.ToString("hh:mm:ss tt", System.Globalization.CultureInfo.InvariantCulture) + Environment.NewLine;
            return Obfuscator.Obfuscate(line) + Environment.NewLine;
        }

        /// <summary>
        /// Hands the readouts to the worker and waits until it has processed them all.
        /// </summary>
        public static void Feed(Worker<SensorReadout> worker, params SensorReadout[] readouts)
        {
            foreach (var readout in readouts)
                worker.DataStore.Add(readout);
            // Polls every 20 ms for at most 200 rounds, about 4 seconds, until the store is empty
            // and the worker is paused. On timeout it returns quietly and leaves the asserts to
            // report the failure.
            for (int i = 0; i < 200 && !(worker.DataStore.IsEmpty && worker.State == WorkerState.Paused); i++)
                Thread.Sleep(20);
        }

        private static string[] Files(string folder)
        {
            // A missing folder gives an empty array rather than an exception, so Assert.Empty can
            // check that nothing was written.
            return Directory.Exists(folder) ? Directory.GetFiles(folder).OrderBy(f => f).ToArray() : new string[0];
        }

        [Fact]
        public void ReadoutsOfArchivingSensorsAreWrittenToTheirFiles()
        {
            string root = Directory.CreateTempSubdirectory("archive").FullName;
            var manager = new ArchiveManager(root);
            manager.SingleEntries.Add(new ArchiveEntry("AB0001", "North") { Frequency = ArchiveFrequency.All });
            manager.Start();

            var calm = Readout("AB0001", '1', "00");
            var other = Readout("ZZ9999", '8', "05");
            Feed(manager, calm, other);

            string year = Path.Combine(root, DateTime.Now.Year.ToString());
            string file = Path.Combine(year, $"AB0001_North_{DateTime.Now:MM.dd.yyyy}.txt");
            Assert.Equal(new[] { file }, Files(year));
            // The file is read as UTF-16 (Encoding.Unicode); the ZZ9999 readout has no entry and
            // adds no file.
            Assert.Equal(Line(calm), File.ReadAllText(file, System.Text.Encoding.Unicode));
            manager.Stop();
        }

        [Fact]
        public void StormArchivingWritesOneFileAStormAndGroupsWriteUnderGroups()
        {
            string root = Directory.CreateTempSubdirectory("archive").FullName;
            var manager = new ArchiveManager(root);
            var entry = new ArchiveEntry("AB0001", "North");
            manager.SingleEntries.Add(entry);
            var group = new ArchiveEntryGroup("Course");
            group.Entries.Add(new ArchiveEntry("AB0001", "North"));
            manager.GroupEntries.Add(group);
            manager.Start();
            string year = Path.Combine(root, DateTime.Now.Year.ToString());
            string groupYear = Path.Combine(root, "Groups", "Course", DateTime.Now.Year.ToString());

            // With Frequency left unset, a calm readout writes nothing. The storm readouts that
            // follow must write two lines to the single entry's file and three to the group's
            // file.
            Feed(manager, Readout("AB0001", '1', "00"));
            Assert.Empty(Files(year));

            Feed(manager, Readout("AB0001", '8', "05"), Readout("AB0001", '8', "0A"), Readout("AB0001", '1', "00"));
            Assert.Single(Files(year));
            Assert.Equal(2, File.ReadAllLines(Files(year)[0]).Length);
            Assert.Single(Files(groupYear));
            Assert.Equal(3, File.ReadAllLines(Files(groupYear)[0]).Length);

            Thread.Sleep(1100);
            Feed(manager, Readout("AB0001", '8', "0B"), Readout("AB0001", '8', "02"));
            Assert.Equal(2, Files(year).Length);
            Assert.Equal(2, Files(groupYear).Length);

            // a storm still going on at midnight goes on in a new file
            entry.StormStartTime = DateTime.Now.AddDays(-1);
            Thread.Sleep(1100);
            Feed(manager, Readout("AB0001", '8', "03"));
            Assert.Equal(3, Files(year).Length);
            manager.Stop();
        }
    }
}
