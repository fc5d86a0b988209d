/*
 * Audio alert group that adds a port name and enabled flag to SensorGroup and fills the inherited
 * Sensors list lazily from AudioAlertGroupSensorsRepository by GroupName.
 */
using System.Collections.Generic;
using LanleDor.BeltaBex.DAL.Repositories;

namespace LanleDor.BeltaBex.DAL.Model
{
    public class AudioAlertGroup:SensorGroup
    {
        public AudioAlertGroup()
        {
            PortName = string.Empty;
        }

        public override List<Sensor> Sensors
        {
            get
            {
                // The cache is the base auto-property, so a null there, including after setting
                // null, triggers the lookup.
                if (base.Sensors == null)
                {
                    var repository = new AudioAlertGroupSensorsRepository();
                    base.Sensors = repository.GetSensorsInGroup(this.GroupName);
                }
                return base.Sensors;
            }
            set
            {
                base.Sensors = value;
            }
        }
        public string PortName { get; set; }
        public bool IsEnabled { get; set; }
    }
}
