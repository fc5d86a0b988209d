using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Threading;
using LanleDor.BeltaBex.Core;
using LanleDor.BeltaBex.Core.EzGo;
using LanleDor.BeltaBex.Core.Gpsi;
using LanleDor.BeltaBex.Core.IO;
using LanleDor.BeltaBex.Core.Media;
using LanleDor.BeltaBex.Core.Net;
using LanleDor.BeltaBex.DAL.Migrations;
using LanleDor.BeltaBex.DAL.Model;
using LanleDor.BeltaBex.DAL.Repositories;
using LanleDor.Diagnostics;
using LanleDor.IO.Licensing;
using LanleDor.Net.Ports;
using LanleDor.Sensors;
using LanleDor.Sensors.Hardware;

namespace LanleDor.BeltaBex
{
    /// <summary>
    /// The BeltaBex service: receives sensor strings and hands their readouts to the archive and
    /// the alert groups until stopped (Ctrl+C or SIGTERM).
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// The alert groups that the readouts are handed to.
        /// </summary>
        private static readonly AlertGroupsTask Alerts = new AlertGroupsTask();

        /// <summary>
        /// The enabled sensors that the licence allows, primary first; readouts of other units are
        /// not processed.
        /// </summary>
        private static volatile List<Sensor> licensedSensors = new List<Sensor>();

        public static int Main(string[] args)
        {
            System.Diagnostics.TraceConfiguration.Register();
            string programData = Path.GetFullPath(args.Length > 0 ? args[0] : ".");
            AppDomain.CurrentDomain.SetData("|ProgramDataDirectory|", programData);
            var settings = BeltaBexConfiguration.Default;
            MigrationHelper.RunRequiredMigrations();

            var license = StartLicenseMonitor(programData, settings);
            licensedSensors = GetLicensedSensors(license);
            var archive = CreateArchive(settings.ArchiveFolderPath);
            AddAlertGroups(settings, license);
            var receiver = CreateReceiver(settings, archive);

            archive.Start();
            Alerts.Start();
            receiver.Start();
            Console.WriteLine($"BeltaBex is running on {programData} with {licensedSensors.Count} sensor(s); "
                + "Ctrl+C or SIGTERM stops it.");
            WaitForStop();

            receiver.Stop();
            Alerts.Stop();
            archive.Stop();
            ProductLicenseMonitor.Stop();
            return 0;
        }

        /// <summary>
        /// Loads the licence from its key file in the program-data folder and starts its hourly
        /// monitor. The monitor's events are written on standard output, and on expiry the
        /// program takes the limits that the licence file now gives.
        /// </summary>
        private static ProductLicense StartLicenseMonitor(string programData, BeltaBexConfiguration settings)
        {
            ProductLicenseMonitor.License = new ProductLicense(Path.Combine(programData, "beltabex.lic"));
            ProductLicenseMonitor.AutoRenew = settings.LicenseAutoRenewal;
            ProductLicenseMonitor.AutoRenewalAccountID = settings.LicenseAutoRenewalAccountId;
            ProductLicenseMonitor.LicenseService =
                new LicenseService(new Uri(ConfigurationManager.AppSettings["LicenseServiceAddress"]));
            ProductLicenseMonitor.LicenseAtWarningInterval += (sender, e) =>
                Console.WriteLine($"The licence {Expiry(e.License)}.");
            ProductLicenseMonitor.LicenseAutoRenewed += (sender, e) =>
                Console.WriteLine($"The licence was renewed; it {Expiry(e.License)}.");
            ProductLicenseMonitor.LicenseExpired += (sender, e) =>
            {
                Console.WriteLine($"The licence expired on {e.License.ExpirationDate:d}; its limits apply now.");
                ApplyLicenseLimits(new ProductLicense(e.License.LicenseFilePath));
            };
            ProductLicenseMonitor.Start(true);
            return ProductLicenseMonitor.License;
        }

        /// <summary>
        /// Tells when a licence expires and how many days it has left.
        /// </summary>
        private static string Expiry(ProductLicense license)
        {
            return license.IsIndefinite ? "does not expire"
                : $"expires on {license.ExpirationDate:d}, in {license.GetDaysUntilExpire()} day(s)";
        }

        /// <summary>
        /// Applies a licence's limits to the running program: readouts of sensors past
        /// <see cref="ProductLicense.SensorsAllowed"/> are no longer processed, and the DAP groups
        /// leave the alert groups when audio alerts are not allowed.
        /// </summary>
        private static void ApplyLicenseLimits(ProductLicense license)
        {
            licensedSensors = licensedSensors.Take(license.SensorsAllowed).ToList();
            if (!license.IsAudioAlertsAllowed)
            {
                lock (Alerts.Groups)
                    Alerts.Groups.RemoveAll(g => g is DapAlertGroup);
            }
        }

        /// <summary>
        /// Reads the enabled sensors, primary first, no more than the licence allows.
        /// </summary>
        private static List<Sensor> GetLicensedSensors(ProductLicense license)
        {
            return new SensorRepository().GetSensors().Where(s => s.IsEnabled)
                .OrderByDescending(s => s.IsPrimary).Take(license.SensorsAllowed).ToList();
        }

        /// <summary>
        /// Creates the archive on its folder: an entry for each archiving licensed sensor and an
        /// entry group for each enabled archive group, holding its licensed sensors.
        /// </summary>
        private static ArchiveManager CreateArchive(string archiveFolderPath)
        {
            var licensedIDs = licensedSensors.Select(s => s.UniqueID).ToList();
            var archive = new ArchiveManager(archiveFolderPath);
            foreach (var sensor in licensedSensors.Where(s => s.IsArchivingEnabled))
            {
                archive.SingleEntries.Add(new ArchiveEntry(sensor.UniqueID, sensor.DisplayName)
                {
                    Frequency = Enum.Parse<ArchiveFrequency>(sensor.ArchiveThreshold),
                });
            }
            foreach (var group in new ArchiveGroupRepository().GetGroups().Where(g => g.IsEnabled))
            {
                var entryGroup = new ArchiveEntryGroup(group.GroupName);
                entryGroup.Entries.AddRange(group.Sensors.Where(s => licensedIDs.Contains(s.UniqueID))
                    .Select(s => new ArchiveEntry(s.UniqueID, s.DisplayName)));
                archive.GroupEntries.Add(entryGroup);
            }
            return archive;
        }

        /// <summary>
        /// Adds a DAP group for each enabled audio alert group when the licence allows audio
        /// alerts, and the GPSI and E-Z-GO groups when the settings use them.
        /// </summary>
        private static void AddAlertGroups(BeltaBexConfiguration settings, ProductLicense license)
        {
            if (license.IsAudioAlertsAllowed)
            {
                foreach (var group in new AudioAlertGroupRepository().GetGroups().Where(g => g.IsEnabled))
                {
                    var dap = new DapAlertGroup(group.GroupName, group.PortName);
                    dap.UniqueIDs.AddRange(group.Sensors.Select(s => s.UniqueID));
                    Alerts.Groups.Add(dap);
                }
            }
            if (settings.IsUsingGpsiNotification)
            {
                var gpsi = new GpsiAlertGroup(ConfigurationManager.AppSettings["GpsiBaseUrl"], "GPSI",
                    settings.GpsiSiteId, new NetworkCredential(settings.GpsiUserName, settings.GpsiPassword));
                gpsi.UniqueIDs.Add(settings.GpsiUniqueID);
                Alerts.Groups.Add(gpsi);
            }
            if (settings.IsUsingEzGoNotification)
            {
                var ezgo = new EzGoAlertGroup("E-Z-GO", settings.EzGoSiteID,
                    new NetworkCredential(settings.EzGoUserName, settings.EzGoPassword));
                ezgo.UniqueIDs.Add(settings.EzGoUniqueID);
                Alerts.Groups.Add(ezgo);
            }
        }

        /// <summary>
        /// Creates the receiver that the settings name. Each string received is validated,
        /// formalized and made into a readout for the archive and the alert groups; a bad string is
        /// reported and skipped.
        /// </summary>
        private static Receiver CreateReceiver(BeltaBexConfiguration settings, ArchiveManager archive)
        {
            Receiver receiver = settings.DataReceiveMethod == DataReceptionMethod.UDP
                ? new UdpReceiver(settings.UdpAddress, BeltaBexConfiguration.UdpReceivePort)
                : new SerialReceiver(settings.SerialPort);
            var formalization = new DataStringFormalizationParams
            {
                OverrideUniqueID = false,
                UniqueID = licensedSensors.FirstOrDefault(s => s.IsPrimary)?.UniqueID ?? UnitReadout.DefaultUniqueID,
            };
            receiver.StringReceived += (sender, e) =>
            {
                try
                {
                    if (!DataStringParser.IsDataStringValid(e.ReceivedString))
                        throw new FormatException($"The data string '{e.ReceivedString}' is not valid.");
                    string formalized = SensorReadoutFactory.FormalizeDataString(e.ReceivedString, formalization);
                    string uniqueID = DataStringParser.ParseUniqueID(formalized);
                    var sensor = licensedSensors.SingleOrDefault(s => s.UniqueID == uniqueID);
                    if (sensor == null)
                        return;
                    var readout = SensorReadoutFactory.Create(formalized, sensor.DisplayName);
                    archive.DataStore.Add(readout);
                    Alerts.DataStore.Add(readout);
                }
                catch (Exception ex)
                {
                    ErrorReporting.Report(ex);
                }
            };
            return receiver;
        }

        /// <summary>
        /// Waits for Ctrl+C (SIGINT) or SIGTERM, either of which asks the program to stop its
        /// workers and end; standard input plays no part.
        /// </summary>
        private static void WaitForStop()
        {
            var stop = new ManualResetEventSlim();
            Action<PosixSignalContext> handler = context =>
            {
                context.Cancel = true;
                stop.Set();
            };
            using (PosixSignalRegistration.Create(PosixSignal.SIGINT, handler))
            using (PosixSignalRegistration.Create(PosixSignal.SIGTERM, handler))
                stop.Wait();
        }
    }
}
