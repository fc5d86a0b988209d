/*
 * Runs the built program as a child process against a prepared folder and checks what it archives
 * from UDP datagrams. The test fills the shared test database with two sensors and an archive
 * group holding one of them. It copies that database and a settings file into a fresh folder and
 * starts the program with the folder as its argument. It then sends three datagrams, waits for the
 * archive files and stops the program with SIGTERM. Last, it inspects the exit code, the files and
 * the error output.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using LanleDor.BeltaBex.DAL.Model;
using LanleDor.BeltaBex.DAL.Repositories;
using LanleDor.IO;
using Xunit;

namespace LanleDor.Tests
{
    /// <summary>
    /// Shares the Database collection with RepositoryTests, so tests that rewrite the test database
    /// file never run in parallel.
    /// </summary>
    [Collection("Database")]
    public class ProgramTests
    {
        /// <summary>
        /// The program as built beside the tests, in the same configuration.
        /// </summary>
        private static string ProgramPath
        {
            get
            {
                string testsFolder = AppContext.BaseDirectory;
                // Walks up from the test output folder to the folder named tests. For example,
                // tests/bin/Debug/x/ gives the relative part bin/Debug/x, and the program is then
                // looked for at ../BeltaBex/bin/Debug/x/BeltaBex.dll.
                while (Path.GetFileName(Path.TrimEndingDirectorySeparator(testsFolder)) != "tests")
                    testsFolder = Path.GetDirectoryName(Path.TrimEndingDirectorySeparator(testsFolder));
                string output = Path.GetRelativePath(testsFolder, AppContext.BaseDirectory);
                return Path.Combine(testsFolder, "..", "BeltaBex", output, "BeltaBex.dll");
            }
        }

        [Fact]
        public void TheProgramArchivesTheLicensedSensorsStringsReceivedOverUdp()
        {
            ProgramData.NewDatabase();
            var sensors = new SensorRepository();
            sensors.InsertSensor(RepositoryTests.NewSensor("AB0001", isPrimary: true));
            sensors.InsertSensor(RepositoryTests.NewSensor("CD0002"));
            new ArchiveGroupRepository().InsertGroup(new ArchiveGroup { GroupName = "Course", IsEnabled = true });
            new ArchiveGroupSensorsRepository().AddSensorToGroup("AB0001", "Course");
            string folder = Directory.CreateTempSubdirectory("beltabex").FullName;
            File.Copy(ProgramData.DatabasePath, Path.Combine(folder, "beltabex.mdb"));
            File.WriteAllLines(Path.Combine(folder, "beltabex.ini"), new[] { "[DATARECEIVEMETHOD]=UDP", "[UDPADDRESS]=127.0.0.1" });

            var start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
            start.ArgumentList.Add(ProgramPath);
            start.ArgumentList.Add(folder);
            using var program = Process.Start(start);
            // Reading standard error in the background keeps the child from blocking on a full
            // pipe while standard output is read.
            var errors = program.StandardError.ReadToEndAsync();
            program.StandardInput.Close();
            // Two sensors are stored, but the startup line must report only one.
            Assert.Contains("with 1 sensor(s)", program.StandardOutput.ReadLine());

            var storm = ArchiveTests.Readout("AB0001", '8', "05").BaseString;
            // Replaces the two characters at index 13 with 05; the assertion below checks that
            // this equals the base string of the Readout helper's readout minus its final period.
            var sent = SensorStringTests.NewString.Replace("TG1234", "AB0001").Remove(13, 2).Insert(13, "05");
            var sentAt = DateTime.Now;
            using (var udp = new UdpClient())
            {
                // Only the last datagram is expected in the archive, and the invalid one must be
                // reported on standard error; the byte count uses the string length, which matches
                // for ASCII.
                foreach (var datagram in new[] { "garbage", SensorStringTests.NewString.Replace("TG1234", "CD0002"), sent + "\r\n" })
                    udp.Send(Encoding.ASCII.GetBytes(datagram), datagram.Length, "127.0.0.1", 3805);
            }

            string year = DateTime.Now.Year.ToString();
            string single = Path.Combine(folder, "Datalogs", year, $"AB0001_O'Neil's tee_{DateTime.Now:MM.dd.yyyy}.txt");
            string group = Path.Combine(folder, "Datalogs", "Groups", "Course", year);
            // Polls every 100 ms for up to about 10 seconds until both the sensor's daily file and
            // the group's year folder exist.
            for (int i = 0; i < 100 && !(File.Exists(single) && Directory.Exists(group)); i++)
                Thread.Sleep(100);
            // SIGTERM must make the program exit on its own, with code 0, within 10 seconds.
            Process.Start("sh", new[] { "-c", $"kill -TERM {program.Id}" }).WaitForExit();
            Assert.True(program.WaitForExit(10000));

            Assert.Equal(0, program.ExitCode);
            Assert.Equal(sent + ".", storm);
            string line = File.ReadAllLines(single, Encoding.Unicode).Single();
            // The archived second is not known exactly, so each second from one before sending to
            // about one after the check is tried: if 2.4 s elapsed, the range has 5 values, -1 to
            // 3. Each candidate holds the readout string, a space, a 12-hour invariant time and a
            // newline.
            Assert.Contains(line, Enumerable.Range(-1, (int)(DateTime.Now - sentAt).TotalSeconds + 3).Select(s =>
                Obfuscator.Obfuscate(storm + " " + sentAt.AddSeconds(s).ToString("hh:mm:ss tt", System.Globalization.CultureInfo.InvariantCulture) + Environment.NewLine)));
            Assert.Single(Directory.GetFiles(group));
            // The year folder holds one file, so the second sensor's string was not archived.
            Assert.Single(Directory.GetFiles(Path.Combine(folder, "Datalogs", year)));
            Assert.Contains("The data string 'garbage' is not valid.", errors.Result);
        }
    }
}
