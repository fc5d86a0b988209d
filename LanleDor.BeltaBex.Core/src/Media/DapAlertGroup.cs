/*
 * Announces lightning alert changes by playing a track on a serial-attached player. After each
 * accepted readout, EnsureNotifications looks up the track for the required alert, opens a
 * DapController on PortName, plays the track, and records the alert as last notified so it is not
 * repeated.
 */
using System.Collections.Generic;

using LanleDor.Sensors;

namespace LanleDor.BeltaBex.Core.Media
{
    public class DapAlertGroup : AlertGroup
    {
        /// <summary>
        /// Maps each alert level to a track number on the device.
        /// </summary>
        private static readonly Dictionary<LightningAlert, int> TrackNumbers = new Dictionary<LightningAlert, int>
        {
            { LightningAlert.AllClear, 1 },
            { LightningAlert.RedAlert, 2 },
            { LightningAlert.Warning, 3 }
        };

        public string PortName { get; private set; }

        public DapAlertGroup(string groupName, string portName)
            : base(groupName)
        {
            this.PortName = portName;
        }

        protected override void EnsureNotifications()
        {
            if (this.RequiredLightningAlertNotification == null)
                return;

            if (TrackNumbers.ContainsKey(this.RequiredLightningAlertNotification.Value))
            {
                // A new controller opens the port for each notification, and disposing it closes
                // the port again.
                using (var controller = new DapController(this.PortName))
                {
                    var trackNum = TrackNumbers[this.RequiredLightningAlertNotification.Value];
                    controller.Connect();
                    controller.Play(trackNum);
                    // Recorded only after Play returns; if Connect or Play throws, the value stays
                    // unchanged and the next readout tries again.
                    this.LastLightningAlertNotified = this.RequiredLightningAlertNotification.Value;
                }
            }
        }
    }
}
