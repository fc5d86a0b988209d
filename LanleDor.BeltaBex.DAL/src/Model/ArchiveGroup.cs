/*
 * Archive group with a name and enabled flag. Its Sensors list is fetched by GroupName from
 * ArchiveGroupSensorsRepository on first read and then cached; assigning null makes the next read
 * fetch again.
 */
using System.Collections.Generic;
using LanleDor.BeltaBex.DAL.Repositories;

namespace LanleDor.BeltaBex.DAL.Model
{
    public class ArchiveGroup
    {
        private List<Sensor> sensors;

        public string GroupName { get; set; } 
        public bool IsEnabled { get; set; }

        public List<Sensor> Sensors
        {
            get
            {
                if (this.sensors == null)
                {
                    var repository = new ArchiveGroupSensorsRepository();
                    this.sensors = repository.GetSensorsInGroup(this.GroupName);
                }
                return this.sensors;
            }
            set { this.sensors = value; }
        }
    }
}
