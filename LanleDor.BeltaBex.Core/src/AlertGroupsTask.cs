/*
 * Drains queued sensor readouts on a worker and hands each one to every alert group that lists its
 * unit ID. Each OnRun call takes one readout; when the queue is empty the worker pauses instead.
 * Groups is locked while it is iterated.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using LanleDor.Sensors;

namespace LanleDor.BeltaBex.Core
{
    public class AlertGroupsTask : Worker<SensorReadout>
    {
        public AlertGroupsTask()
        {
            this.Groups = new List<AlertGroup>();
        }

        public List<AlertGroup> Groups { get; private set; }

        protected override void OnRun()
        {
            if (this.DataStore.IsEmpty)
            {
                // Pausing on an empty queue keeps the worker from spinning until more readouts are
                // queued.
                this.Pause();
                return;
            }

            var readout = this.DataStore.Next();
            // A null item is skipped and the next call takes the following readout.
            if (readout == null)
                return;

            lock (this.Groups)
            {
                this.Groups.ForEach(g =>
                {
                    // AlertGroup.Update repeats this membership check, so this check only avoids
                    // the call.
                    if (g.UniqueIDs.Contains(readout.UnitReadout.UniqueID))
                        g.Update(readout);
                });
            }
        }
    }
}
