using LanleDor.Sensors;

namespace LanleDor.BeltaBex.Core
{
    public abstract class AlertGroup
    {
        public AlertGroup(string groupName)
        {
            this.GroupName = groupName;
            this.UniqueIDs = new System.Collections.Generic.List<string>();
            this.LastLightningAlertNotified = LightningAlert.Clear;
        }

        public LightningAlert LastLightningAlertNotified { get; protected set; }
        public LightningAlert? RequiredLightningAlertNotification
        {
            get
            {
                if (this.readouts.LightningAlert == LightningAlert.Clear || this.readouts.AD == 0)
                {
                    if (this.LastLightningAlertNotified == LightningAlert.Warning
                        || this.LastLightningAlertNotified == LightningAlert.Storm)
                    {
                        return LightningAlert.Clear;
                    }
                }
                if (this.readouts.LightningAlert == LightningAlert.Warning && this.LastLightningAlertNotified == LightningAlert.Clear)
                    return LightningAlert.Warning;
                if (this.readouts.LightningAlert == LightningAlert.Storm && this.LastLightningAlertNotified == LightningAlert.Clear)
                    return LightningAlert.Storm;

                return null;
            }
        }

        private readonly SensorReadoutCollection readouts = new SensorReadoutCollection();

        public string GroupName { get; private set; }
        public System.Collections.Generic.List<string> UniqueIDs { get; private set; }

        public void Update(SensorReadout readout)
        {
            if (this.UniqueIDs.Contains(readout.UnitReadout.UniqueID))
            {
                lock (this.readouts)
                {
                    this.readouts.AddOrUpdate(readout);
                    this.EnsureNotifications();
                }
            }
        }

        protected abstract void EnsureNotifications();
    }
}
