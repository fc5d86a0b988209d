using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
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
    /// the alert groups until stopped (Ctrl+C or the end of standard input).
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            System.Diagnostics.TraceConfiguration.Register();
            string programData = Path.GetFullPath(args.Length > 0 ? args[0] : ".");
            AppDomain.CurrentDomain.SetData("|ProgramDataDirectory|", programData);
            var settings = BeltaBexConfiguration.Default;
            MigrationHelper.RunRequiredMigrations();

            ProductLicenseMonitor.License = new ProductLicense(Path.Combine(programData, "beltabex.lic"));
            ProductLicenseMonitor.AutoRenew = settings.LicenseAutoRenewal;
            ProductLicenseMonitor.AutoRenewalAccountID = settings.LicenseAutoRenewalAccountId;
            ProductLicenseMonitor.LicenseService = new LicenseService(new Uri(ConfigurationManager.AppSettings["LicenseServiceAddress"]));
            ProductLicenseMonitor.Start(true);
            var license = ProductLicenseMonitor.License;

            List<Sensor> sensors = new SensorRepository().GetSensors().Where(s => s.IsEnabled)
                .OrderByDescending(s => s.IsPrimary).Take(license.SensorsAllowed).ToList();
            var licensedIDs = sensors.Select(s => s.UniqueID).ToList();

            var archive = new ArchiveManager(settings.ArchiveFolderPath);
            foreach (var sensor in sensors.Where(s => s.IsArchivingEnabled))
                archive.SingleEntries.Add(new ArchiveEntry(sensor.UniqueID, sensor.DisplayName) { Frequency = Enum.Parse<ArchiveFrequency>(sensor.ArchiveThreshold) });
            foreach (var group in new ArchiveGroupRepository().GetGroups().Where(g => g.IsEnabled))
            {
                var entryGroup = new ArchiveEntryGroup(group.GroupName);
                entryGroup.Entries.AddRange(group.Sensors.Where(s => licensedIDs.Contains(s.UniqueID)).Select(s => new ArchiveEntry(s.UniqueID, s.DisplayName)));
                archive.GroupEntries.Add(entryGroup);
            }

            var alerts = new AlertGroupsTask();
            if (license.IsAudioAlertsAllowed)
            {
                foreach (var group in new AudioAlertGroupRepository().GetGroups().Where(g => g.IsEnabled))
                {
                    var dap = new DapAlertGroup(group.GroupName, group.PortName);
                    dap.UniqueIDs.AddRange(group.Sensors.Select(s => s.UniqueID));
                    alerts.Groups.Add(dap);
                }
            }
            if (settings.IsUsingGpsiNotification)
            {
                var gpsi = new GpsiAlertGroup(ConfigurationManager.AppSettings["GpsiBaseUrl"], "GPSI", settings.GpsiSiteId, new NetworkCredential(settings.GpsiUserName, settings.GpsiPassword));
                gpsi.UniqueIDs.Add(settings.GpsiUniqueID);
                alerts.Groups.Add(gpsi);
            }
            if (settings.IsUsingEzGoNotification)
            {
                var ezgo = new EzGoAlertGroup("E-Z-GO", settings.EzGoSiteID, new NetworkCredential(settings.EzGoUserName, settings.EzGoPassword));
                ezgo.UniqueIDs.Add(settings.EzGoUniqueID);
                alerts.Groups.Add(ezgo);
            }

            Receiver receiver = settings.DataReceiveMethod == DataReceptionMethod.UDP
                ? new UdpReceiver(settings.UdpAddress, BeltaBexConfiguration.UdpReceivePort)
                : new SerialReceiver(settings.SerialPort);
            var formalization = new DataStringFormalizationParams
            {
                OverrideUniqueID = false,
                UniqueID = sensors.FirstOrDefault(s => s.IsPrimary)?.UniqueID ?? UnitReadout.DefaultUniqueID,
            };
            receiver.StringReceived += (sender, e) =>
            {
                try
                {
                    if (!DataStringParser.IsDataStringValid(e.ReceivedString))
                        throw new FormatException($"The data string '{e.ReceivedString}' is not valid.");
                    string formalized = SensorReadoutFactory.FormalizeDataString(e.ReceivedString, formalization);
                    var sensor = sensors.SingleOrDefault(s => s.UniqueID == DataStringParser.ParseUniqueID(formalized));
                    if (sensor == null)
                        return;
                    var readout = SensorReadoutFactory.Create(formalized, sensor.DisplayName);
                    archive.DataStore.Add(readout);
                    alerts.DataStore.Add(readout);
                }
                catch (Exception ex)
                {
                    ErrorReporting.Report(ex);
                }
            };

            archive.Start();
            alerts.Start();
            receiver.Start();
            Console.WriteLine($"BeltaBex is running on {programData} with {sensors.Count} sensor(s); Ctrl+C or the end of input stops it.");

            var stop = new ManualResetEventSlim();
            Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
            new Thread(() => { while (Console.In.Read() != -1) { } stop.Set(); }) { IsBackground = true }.Start();
            stop.Wait();

            receiver.Stop();
            alerts.Stop();
            archive.Stop();
            ProductLicenseMonitor.Stop();
            return 0;
        }
    }
}
