/*
 * Tests the alert-group task end to end. Readouts go into an AlertGroupsTask through
 * ArchiveTests.Feed, which waits until the task has processed them. Each test then checks what the
 * groups sent out and which alert each group last recorded as notified. The DAP group is read back
 * through a pseudo-terminal pair, while the GPSI and E-Z-GO groups talk HTTP to a SitesStandIn or
 * a bare HttpListener whose requests the tests take in order. The tests also pin down failures:
 * one group's broken device must not stop the others, and a reply without confirmation, or an
 * error status, leaves the alert unnotified so that a later readout sends again.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;
using LanleDor.BeltaBex.Core;
using LanleDor.BeltaBex.Core.EzGo;
using LanleDor.BeltaBex.Core.Gpsi;
using LanleDor.BeltaBex.Core.Media;
using LanleDor.Sensors;
using Sites;
using Xunit;

namespace LanleDor.Tests
{
    public class AlertGroupTests
    {
        /// <summary>
        /// Reads one newline-ended command from the player side on a background task, so a missing
        /// command fails the test after 10 seconds instead of hanging it. Each byte becomes one
        /// char, so only single-byte text comes back intact.
        /// </summary>
        private static string ReadLine(FileStream device)
        {
            var read = System.Threading.Tasks.Task.Run(() =>
            {
                var line = new System.Text.StringBuilder();
                int b;
                while ((b = device.ReadByte()) != -1 && b != '\n')
                    line.Append((char)b);
                return line.ToString();
            });
            Assert.True(read.Wait(10000), "the player got no command");
            return read.Result;
        }

        [Fact]
        public void TheDapPlayerGetsTheTrackOfEachNewAlert()
        {
            using var pair = new PseudoTerminalPair();
            var group = new DapAlertGroup("Clubhouse", pair.PortName);
            group.UniqueIDs.Add("AB0001");
            var task = new AlertGroupsTask();
            task.Groups.Add(group);
            task.Start();
            using var device = new FileStream(pair.OtherEnd, FileMode.Open, FileAccess.Read);

            // Only two commands are read for these two readouts, STP then PLY2, and the next reads
            // expect the commands of later readouts, so the second readout here must send nothing.
            ArchiveTests.Feed(task, ArchiveTests.Readout("AB0001", '8', "05"), ArchiveTests.Readout("AB0001", '8', "04"));
            Assert.Equal(new[] { "STP", "PLY2" }, new[] { ReadLine(device), ReadLine(device) });
            // ZZ9999 is not in the group, so the four expected lines come from the two AB0001
            // readouts: STP and PLY1, then STP and PLY3.
            ArchiveTests.Feed(task, ArchiveTests.Readout("ZZ9999", '1', "00"), ArchiveTests.Readout("AB0001", '1', "00"), ArchiveTests.Readout("AB0001", '4', "03"));
            Assert.Equal(new[] { "STP", "PLY1", "STP", "PLY3" }, new[] { ReadLine(device), ReadLine(device), ReadLine(device), ReadLine(device) });
            Assert.Equal(LightningAlert.Warning, group.LastLightningAlertNotified);
            task.Stop();
        }

        [Fact]
        public void GpsiAndEzGoSitesAreToldWhenARedAlertBeginsAndWhenAllClearFollows()
        {
            using var sites = new SitesStandIn(18642);
            var gpsi = new GpsiAlertGroup(sites.BaseAddress, "GPSI", 42, new NetworkCredential("user", "secret"));
            gpsi.UniqueIDs.Add("AB0001");
            var ezgo = new EzGoAlertGroup("E-Z-GO", 7, new NetworkCredential("user", "secret"));
            ezgo.UniqueIDs.Add("AB0001");
            var task = new AlertGroupsTask();
            task.Groups.AddRange(new AlertGroup[] { gpsi, ezgo });
            task.Start();

            // Three readouts must give just one request per site; the Count check after the
            // all-clear proves that no extra request was queued.
            ArchiveTests.Feed(task, ArchiveTests.Readout("AB0001", '4', "07"), ArchiveTests.Readout("AB0001", '8', "05"), ArchiveTests.Readout("AB0001", '8', "03"));
            Assert.Equal("PUT /Course/SetWeatherAlert/42/True", sites.Requests.Take());
            // The regex accepts any timestamp of digits, T, colons, dots and dashes that ends in
            // Z, because the start time differs on every run.
            Assert.Matches("^POST /ezgo/alert \\{\"site_id\":7,\"status\":\"redalert\",\"alert_start_utc\":\"[0-9T:.-]+Z\"\\}$", sites.Requests.Take());
            Assert.Equal(LightningAlert.RedAlert, gpsi.LastLightningAlertNotified);
            Assert.Equal(LightningAlert.RedAlert, ezgo.LastLightningAlertNotified);

            ArchiveTests.Feed(task, ArchiveTests.Readout("AB0001", '1', "00"));
            Assert.Equal("PUT /Course/SetWeatherAlert/42/False", sites.Requests.Take());
            Assert.StartsWith("POST /ezgo/alert {\"site_id\":7,\"status\":\"allclear\"", sites.Requests.Take());
            Assert.Equal(0, sites.Requests.Count);
            task.Stop();
        }

        [Fact]
        public void AGroupThatFailsOnEveryAlertLeavesTheTaskRunningForTheOthers()
        {
            using var sites = new SitesStandIn(LicenceTests.FreePort());
            var gpsi = new GpsiAlertGroup(sites.BaseAddress, "GPSI", 42, null);
            gpsi.UniqueIDs.Add("AB0001");
            // No device exists at this path, so the DAP group cannot play anything, yet the GPSI
            // group must still send its all-clear within 10 seconds.
            var dap = new DapAlertGroup("Clubhouse", "/dev/beltabex-no-such-player");
            dap.UniqueIDs.Add("AB0001");
            var task = new AlertGroupsTask();
            task.Groups.AddRange(new AlertGroup[] { gpsi, dap });
            task.Start();

            ArchiveTests.Feed(task, ArchiveTests.Readout("AB0001", '8', "05"));
            Assert.Equal("PUT /Course/SetWeatherAlert/42/True", sites.Requests.Take());
            ArchiveTests.Feed(task, ArchiveTests.Readout("AB0001", '1', "00"));
            Assert.True(sites.Requests.TryTake(out string request, 10000), "the task stopped after the DAP group failed");
            Assert.Equal("PUT /Course/SetWeatherAlert/42/False", request);
            Assert.Equal(LightningAlert.AllClear, dap.LastLightningAlertNotified);
            task.Stop();
        }

        [Fact]
        public void ASuccessWithoutConfirmationIsReportedOnceAndLeavesTheAlertUnnotified()
        {
            var site = new HttpListener();
            site.Prefixes.Add("http://127.0.0.1:18642/");
            site.Start();
            var requests = 0;
            // The loop ends when site.Close makes GetContext throw, and the catch swallows that
            // exception.
            System.Threading.Tasks.Task.Run(() =>
            {
                // Every request, the GPSI PUT and the E-Z-GO POST alike, gets 204 No Content.
                try { while (true) { var context = site.GetContext(); requests++; context.Response.StatusCode = 204; context.Response.Close(); } }
                catch (Exception) { }
            });
            var gpsi = new GpsiAlertGroup("http://127.0.0.1:18642", "GPSI", 42, null);
            var ezgo = new EzGoAlertGroup("E-Z-GO", 7, null);
            var task = new AlertGroupsTask();
            foreach (var group in new AlertGroup[] { gpsi, ezgo })
            {
                group.UniqueIDs.Add("AB0001");
                task.Groups.Add(group);
            }
            task.Start();

            ArchiveTests.Feed(task, ArchiveTests.Readout("AB0001", '8', "05"));
            task.Stop();
            site.Close();
            // A count of two means each group sent exactly once and did not retry after the 204
            // reply.
            Assert.Equal(2, requests);
            Assert.Equal(LightningAlert.AllClear, gpsi.LastLightningAlertNotified);
            Assert.Equal(LightningAlert.AllClear, ezgo.LastLightningAlertNotified);
        }

        [Fact]
        public void AnErrorStatusLeavesTheAlertUnnotifiedUntilTheNextReadout()
        {
            using var sites = new SitesStandIn(LicenceTests.FreePort());
            // Under the /closed path the test expects the first direct Update to leave the group
            // at AllClear, and the same readout sent again to produce a second request.
            var gpsi = new GpsiAlertGroup(sites.BaseAddress + "/closed", "GPSI", 42, null);
            gpsi.UniqueIDs.Add("AB0001");

            gpsi.Update(ArchiveTests.Readout("AB0001", '8', "05"));
            Assert.Equal(LightningAlert.AllClear, gpsi.LastLightningAlertNotified);
            gpsi.Update(ArchiveTests.Readout("AB0001", '8', "05"));
            Assert.True(sites.Requests.TryTake(out _, 5000) && sites.Requests.TryTake(out _, 5000));
        }
    }
}
