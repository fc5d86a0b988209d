/*
 * Named sensor group whose virtual Sensors list subclasses can load lazily.
 */
using System.Collections.Generic;

namespace LanleDor.BeltaBex.DAL.Model
{
    public class SensorGroup
    {
        public string GroupName { get; set; }
        public virtual List<Sensor> Sensors { get; set; }
    }
}
