/*
 * Keeps the latest sensor readouts for a set of unit IDs and works out which lightning alert, if
 * any, still has to be announced. Update accepts a readout only when its unit ID is listed in
 * UniqueIDs, stores it, and then, under the collection's lock, calls the subclass's
 * EnsureNotifications. The subclass reads RequiredLightningAlertNotification and records what it
 * announced in LastLightningAlertNotified, which decides the next required notification.
 */
using LanleDor.Sensors;

namespace LanleDor.BeltaBex.Core
{
    public abstract class AlertGroup
    {
        public AlertGroup(string groupName)
        {
            this.GroupName = groupName;
            this.UniqueIDs = new System.Collections.Generic.List<string>();
            // Starting at AllClear means nothing is announced until a Warning or RedAlert arrives.
            this.LastLightningAlertNotified = LightningAlert.AllClear;
        }

        public LightningAlert LastLightningAlertNotified { get; protected set; }
        /// <summary>
        /// Returns AllClear once the readouts clear after a Warning or RedAlert was announced,
        /// returns Warning or RedAlert only when the last announcement was AllClear, and otherwise
        /// returns null; e.g. last AllClear with readouts at Warning gives Warning, and a later
        /// AllClear readout gives AllClear.
        /// </summary>
        public LightningAlert? RequiredLightningAlertNotification
        {
            get
            {
                // An AD of zero is handled here the same way as an AllClear alert level.
                if (this.readouts.LightningAlert == LightningAlert.AllClear || this.readouts.AD == 0)
                {
                    if (this.LastLightningAlertNotified == LightningAlert.Warning
                        || this.LastLightningAlertNotified == LightningAlert.RedAlert)
                    {
                        return LightningAlert.AllClear;
                    }
                }
                if (this.readouts.LightningAlert == LightningAlert.Warning && this.LastLightningAlertNotified == LightningAlert.AllClear)
                    return LightningAlert.Warning;
                if (this.readouts.LightningAlert == LightningAlert.RedAlert && this.LastLightningAlertNotified == LightningAlert.AllClear)
                    return LightningAlert.RedAlert;

                return null;
            }
        }

        /// <summary>
        /// Written by Update and read by the getter above, both while Update holds the lock on this
        /// collection.
        /// </summary>
        private readonly SensorReadoutCollection readouts = new SensorReadoutCollection();

        public string GroupName { get; private set; }
        public System.Collections.Generic.List<string> UniqueIDs { get; private set; }

        public void Update(SensorReadout readout)
        {
            // Readouts from units outside this group are dropped without touching the collection.
            if (this.UniqueIDs.Contains(readout.UnitReadout.UniqueID))
            {
                // Serializes concurrent Update calls, so EnsureNotifications runs against one
                // consistent readout set and one value of LastLightningAlertNotified at a time.
                lock (this.readouts)
                {
                    this.readouts.AddOrUpdate(readout);
                    this.EnsureNotifications();
                }
            }
        }

        /// <summary>
        /// Runs inside Update's lock after every accepted readout, so implementations must not
        /// block for long.
        /// </summary>
        protected abstract void EnsureNotifications();
    }
}
