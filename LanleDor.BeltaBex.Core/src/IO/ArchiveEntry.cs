/*
 * Appends sensor readouts to text files under a root folder, either per unit or per named group of
 * units. Each ArchiveManager.OnRun call takes one queued readout, finds the single-unit
 * ArchiveEntry and any ArchiveEntryGroup containing that unit ID, and writes a line to the
 * matching files. In Storm mode lines are written only while a storm is indicated, or for a group
 * while any member is still in storm state, and the storm's start time goes into the file name, so
 * a new storm or a new day opens a new file. In All mode every readout goes to one file per unit
 * per day.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace LanleDor.BeltaBex.Core.IO
{
    #nullable enable
    /// <summary>
    /// Per-unit archive settings plus the storm state that ArchiveToIndividual and ArchiveToGroups
    /// read and update; a new entry defaults to Storm frequency.
    /// </summary>
    public sealed class ArchiveEntry
    {
        private string? uniqueID;
        private string? displayName;
        private bool isInStormState;
        /// <summary>
        /// Set to construction time and replaced when a new storm or a new day is detected.
        /// </summary>
        private DateTime stormStartTime = DateTime.Now;
        private ArchiveFrequency frequency;

        public ArchiveEntry(string? uniqueID, string? displayName)
        {
            this.uniqueID = uniqueID;
            this.displayName = displayName;
            this.frequency = ArchiveFrequency.Storm;
        }

        public string? UniqueID { get { return uniqueID; } }
        public string? DisplayName { get { return displayName; } set { displayName = value; } }
        public bool IsInStormState { get { return isInStormState; } set { isInStormState = value; } }
        public DateTime StormStartTime { get { return stormStartTime; } set { stormStartTime = value; } }
        public ArchiveFrequency Frequency { get { return frequency; } set { frequency = value; } }
    }

    /// <summary>
    /// A named set of entries archived together; the group has its own storm start time and pushes
    /// it down to each member, and its storm state is derived from the members.
    /// </summary>
    public sealed class ArchiveEntryGroup
    {
        private DateTime stormStartTime = DateTime.Now;

        public ArchiveEntryGroup(string groupName)
        {
            this.GroupName = groupName;
            this.Entries = new List<ArchiveEntry>();
        }

        public string GroupName { get; private set; }
        public bool IsInStormState
        {
            get
            {
                // True as soon as any member is in storm state; the lock guards enumeration
                // against changes made by other code holding the same lock.
                lock (this.Entries)
                {
                    foreach (var entry in this.Entries)
                    {
                        if (entry.IsInStormState)
                            return true;
                    }
                }

                return false;
            }
            set
            {
                lock (this.Entries)
                {
                    foreach (var entry in this.Entries)
                    {
                        // The setter forces every member to the same state.
                        entry.IsInStormState = value;
                    }
                }
            }
        }
        public List<ArchiveEntry> Entries { get; private set; }
        public DateTime StormStartTime
        {
            get { return this.stormStartTime; }
            // Copies the new start time onto each member, so member file names use the group's
            // storm start.
            set { this.stormStartTime = value; lock (this.Entries) { foreach (var e in this.Entries) e.StormStartTime = this.stormStartTime; } }
        }
    }

    public class ArchiveManager : Worker<LanleDor.Sensors.SensorReadout>
    {
        /// <summary>
        /// Base directory for every file path this manager builds.
        /// </summary>
        private readonly string? rootFolderPath;

        /// <summary>
        /// Lookups here assume each UniqueID appears at most once, because OnRun uses
        /// SingleOrDefault, which throws when it finds more than one match.
        /// </summary>
        public List<ArchiveEntry> SingleEntries { get; private set; } = new List<ArchiveEntry>();
        public List<ArchiveEntryGroup> GroupEntries { get; private set; } = new List<ArchiveEntryGroup>();

        #nullable disable

        public ArchiveManager(string rootFolderPath)
        {
            this.rootFolderPath = rootFolderPath;
        }

        protected override void OnRun()
        {
            // -- Check if the queue is empty - if it is, wait for instructions and goto beginning of loop.
            if (this.DataStore.IsEmpty)
            {
                // With nothing queued the worker pauses until new readouts are queued.
                this.Pause();
                return;
            }

            // The lookups and file writes for one readout all happen under the worker's
            // Synchronizer lock.
            lock (this.Synchronizer)
            {
                // -- Get the next data item to have its data written out to the file system.
                var readout = this.DataStore.Next();

                // -- Archive to individual file
                var singleFile = SingleEntries.SingleOrDefault(s => s.UniqueID.Equals(readout.UnitReadout.UniqueID));

                // -- Archive to groups
                var groups = GroupEntries.Where(g => g.Entries.SingleOrDefault(s => s.UniqueID.Equals(readout.UnitReadout.UniqueID)) != null);

                // The group query is lazy, so it is evaluated by Count and again by the foreach in
                // ArchiveToGroups; a unit can be written to its own file and to several group
                // files.
                if (singleFile != null) ArchiveToIndividual(readout, singleFile);
                if (groups.Count() > 0) ArchiveToGroups(readout, groups);
            }
        }
                
        /// <summary>
        /// In Storm mode, the first storm readout after a non-storm one sets a new start time and
        /// therefore a new file, following storm readouts reuse that file, and a non-storm readout
        /// only clears the state so the next storm starts another file.
        /// </summary>
        private void ArchiveToIndividual(LanleDor.Sensors.SensorReadout readout, ArchiveEntry entry)
        {
            lock (entry)
            {
                switch (entry.Frequency)
                {
                    case ArchiveFrequency.Storm:
                        if (SensorReadoutIsIndicatingStorm(readout))
                        {
                            // The day-of-year check splits a storm that runs past midnight into a
                            // new file for the new day.
                            if (IsNewStorm(readout, entry) || DateTime.Now.DayOfYear != entry.StormStartTime.DayOfYear)
                                entry.StormStartTime = DateTime.Now;

                            entry.IsInStormState = true;
                            WriteReadoutToArchive(readout, CreateStormFilePath(this.rootFolderPath, entry, entry.StormStartTime));
                        }
                        else entry.IsInStormState = false;
                        break;
                    // All mode ignores storm state and writes every readout to a file named by the
                    // current date.
                    case ArchiveFrequency.All:
                        WriteReadoutToArchive(readout, this.CreateAllFilePath(entry));
                        break;
                }
            }
        }
        
        /// <summary>
        /// A group is written when this readout shows a storm or any member is still in storm
        /// state, so members keep being logged until every member has cleared.
        /// </summary>
        private void ArchiveToGroups(LanleDor.Sensors.SensorReadout readout, IEnumerable<ArchiveEntryGroup> groups)
        {
            lock (groups)
            {
                foreach (var g in groups)
                {
                    if (SensorReadoutIsIndicatingStorm(readout) || g.IsInStormState)
                    {
                        // Single cannot fail to match here, because OnRun only passes groups that
                        // contain this unit ID.
                        var entry = g.Entries.Single(e => e.UniqueID.Equals(readout.UnitReadout.UniqueID));

                        var archiveGroupPathBuilder = new StringBuilder(this.rootFolderPath, 255);
                        // A new storm for the group means a storm readout while no member is in
                        // storm; the new start time is copied to every member.
                        if (IsNewStorm(readout, g) || DateTime.Now.DayOfYear != g.StormStartTime.DayOfYear)
                            g.StormStartTime = DateTime.Now;

                        try
                        {
                            // Group files go under <root>/Groups/<GroupName>, and
                            // CreateStormFilePath then adds the year folder and file name.
                            archiveGroupPathBuilder.Append(System.IO.Path.DirectorySeparatorChar);
                            archiveGroupPathBuilder.Append("Groups");
                            archiveGroupPathBuilder.Append(System.IO.Path.DirectorySeparatorChar);
                            archiveGroupPathBuilder.Append(g.GroupName);
                            
                            WriteReadoutToArchive(readout, CreateStormFilePath(archiveGroupPathBuilder.ToString(), entry, g.StormStartTime));
                        }
                        finally
                        {
                            // Runs even if the write throws, so the member's storm state always
                            // follows its latest readout and the group can leave storm state.
                            entry.IsInStormState = SensorReadoutIsIndicatingStorm(readout);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A unit in failure mode never counts as a storm; otherwise AD must fall in 1 to 10
        /// inclusive, so AD 0 or 11 gives false.
        /// </summary>
        private static bool SensorReadoutIsIndicatingStorm(LanleDor.Sensors.SensorReadout readout)
        {
            if (readout.UnitReadout.TestResult.IsInFailureMode)
                return false;

            return (readout.WeatherReadout.AD >= 1 && readout.WeatherReadout.AD <= 10);
        }

        /// <summary>
        /// Each line is BaseString, a space and the server time in 12-hour form with AM/PM; the
        /// text is passed through the LanleDor.IO helper and appended in UTF-16 with another
        /// newline.
        /// </summary>
        private static void WriteReadoutToArchive(LanleDor.Sensors.SensorReadout readout, string archiveFilePath)
        {
            var archiveLineBuilder = new StringBuilder(60);
            archiveLineBuilder.Append(readout.BaseString);
            archiveLineBuilder.Append(" ");
            archiveLineBuilder.Append(readout.ServerTime.ToString("hh:mm:ss tt", System.Globalization.CultureInfo.InvariantCulture));
            archiveLineBuilder.AppendLine();

            // Creates the year and group folders on first use; CreateDirectory does nothing when
            // they already exist.
            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(archiveFilePath));
            System.IO.File.AppendAllText(
                    archiveFilePath,
                    string.Format("{0}{1}", LanleDor.IO.Obfuscator.Obfuscate(archiveLineBuilder.ToString()), Environment.NewLine),
                    System.Text.Encoding.Unicode);
        }

        private static string CompactDate(DateTime dateTime)
        {
            // Dots instead of slashes keep the date from adding path separators to the file name.
            return dateTime.ToString("MM.dd.yyyy", System.Globalization.CultureInfo.InvariantCulture);
        }

        private static string CompactTime(DateTime dateTime)
        {
            // The 12-hour hh needs tt to tell morning from afternoon in the file name.
            return dateTime.ToString("hh.mm.ss tt", System.Globalization.CultureInfo.InvariantCulture);
        }

        private static bool IsNewStorm(LanleDor.Sensors.SensorReadout readout, ArchiveEntry entry)
        {
            return SensorReadoutIsIndicatingStorm(readout) && !entry.IsInStormState;
        }

        private static bool IsNewStorm(LanleDor.Sensors.SensorReadout readout, ArchiveEntryGroup entryGroup)
        {
            return SensorReadoutIsIndicatingStorm(readout) && !entryGroup.IsInStormState;
        }
        
        /// <summary>
        /// Builds &lt;root&gt;/&lt;current
        /// year&gt;/&lt;UniqueID&gt;_&lt;DisplayName&gt;_&lt;MM.dd.yyyy&gt;_&lt;hh.mm.ss
        /// tt&gt;.txt; the folder year comes from the current clock, while the date and time come
        /// from the storm start.
        /// </summary>
        private string CreateStormFilePath(string rootDirectory, ArchiveEntry entry, DateTime stormStartTime)
        {
            var sb = new StringBuilder(rootDirectory, 255);
            // A separator is added only when the root does not already end with one.
            if (!rootDirectory.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
                sb.Append(System.IO.Path.DirectorySeparatorChar);
            sb.Append(System.DateTime.Now.Year);
            sb.Append(System.IO.Path.DirectorySeparatorChar);
            sb.Append(entry.UniqueID);
            sb.Append("_");
            sb.Append(entry.DisplayName);
            sb.Append("_");
            sb.Append(CompactDate(stormStartTime));
            sb.Append("_");
            sb.Append(CompactTime(stormStartTime));
            sb.Append(".txt");

            return sb.ToString();
        }

        /// <summary>
        /// Same layout as the storm path but with only the current date, giving one file per unit
        /// per day.
        /// </summary>
        private string CreateAllFilePath(ArchiveEntry entry)
        {
            var sb = new StringBuilder(this.rootFolderPath, 255);
            if (!this.rootFolderPath.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
                sb.Append(System.IO.Path.DirectorySeparatorChar);
            sb.Append(System.DateTime.Now.Year);
            sb.Append(System.IO.Path.DirectorySeparatorChar);
            sb.Append(entry.UniqueID);
            sb.Append("_");
            sb.Append(entry.DisplayName);
            sb.Append("_");
            sb.Append(CompactDate(System.DateTime.Now));
            sb.Append(".txt");

            return sb.ToString();
        }
    }
}
