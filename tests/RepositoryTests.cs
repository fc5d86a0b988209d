/*
 * Checks the repositories against a freshly migrated database. It covers sensors, archive and
 * audio alert groups, email addresses, messages and their groups, sensor groups with their email
 * options and time allowances, and per-sensor options. Each test inserts rows and reads them back
 * through the repositories and through navigation properties on the returned objects. It asserts
 * row counts, RepositoryException on duplicates or missing references, and what follows a delete
 * or rename. NewSensor also fills the database that ProgramTests starts the program with.
 */
using System.Linq;
using LanleDor.BeltaBex.DAL;
using LanleDor.BeltaBex.DAL.Model;
using LanleDor.BeltaBex.DAL.Repositories;
using Xunit;

namespace LanleDor.Tests
{
    /// <summary>
    /// In the Database collection, so these tests run one at a time with ProgramTests and never use
    /// the database file concurrently.
    /// </summary>
    [Collection("Database")]
    public class RepositoryTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so every test starts on an empty, migrated
        /// database and can reuse the same IDs and names.
        /// </summary>
        public RepositoryTests()
        {
            ProgramData.NewDatabase();
        }

        /// <summary>
        /// The coordinates -33.5 and 151.25 are exact binary fractions, so exact equality holds
        /// after a round trip. XmlFolderPath is given as a file path and reads back as its folder,
        /// /srv/xml.
        /// </summary>
        public static Sensor NewSensor(string uniqueID, bool isPrimary = false)
        {
            return new Sensor
            {
                UniqueID = uniqueID, DisplayName = "O'Neil's tee", IsEnabled = true, IsPrimary = isPrimary,
                Latitude = -33.5, Longitude = 151.25, IsArchivingEnabled = true, ArchiveThreshold = "All",
                IsXmlEnabled = true, XmlFolderPath = "/srv/xml/" + uniqueID + ".xml",
            };
        }

        [Fact]
        public void SensorsKeepTheirSettingsAndASinglePrimary()
        {
            var sensors = new SensorRepository();
            // Insert returns the affected row count, 1 here.
            Assert.Equal(1, sensors.InsertSensor(NewSensor("AB0001", isPrimary: true)));
            // Inserting a second primary sensor clears the flag on the first, leaving a single
            // primary.
            sensors.InsertSensor(NewSensor("CD0002", isPrimary: true));

            var first = sensors.GetSensor("AB0001");
            Assert.False(first.IsPrimary);
            Assert.Equal("CD0002", sensors.GetPrimarySensor().UniqueID);
            Assert.Equal("O'Neil's tee", first.DisplayName);
            Assert.Equal(-33.5, first.Latitude);
            Assert.Equal(151.25, first.Longitude);
            Assert.Equal("All", first.ArchiveThreshold);
            Assert.True(first.IsArchivingEnabled && first.IsXmlEnabled && first.IsEnabled);
            Assert.Equal("/srv/xml", first.XmlFolderPath);

            // A string, a number and a flag must all reach the database through one update.
            first.ArchiveThreshold = "Storm";
            first.Latitude = 12.0;
            first.IsEnabled = false;
            Assert.Equal(1, sensors.UpdateSensor(first));
            var updated = sensors.GetSensor("AB0001");
            Assert.Equal("Storm", updated.ArchiveThreshold);
            Assert.Equal(12.0, updated.Latitude);
            Assert.False(updated.IsEnabled);

            // A deleted sensor reads back as null, and its ID can be inserted again afterwards.
            Assert.Equal(1, sensors.DeleteSensor("CD0002"));
            Assert.Null(sensors.GetSensor("CD0002"));
            Assert.Single(sensors.GetSensors());
            sensors.InsertSensor(NewSensor("CD0002"));
            Assert.Equal(2, sensors.GetSensors().Count);
        }

        [Fact]
        public void ArchiveAndAudioGroupsHoldSensorsAndRefuseBadLinks()
        {
            new SensorRepository().InsertSensor(NewSensor("AB0001"));
            var archiveGroups = new ArchiveGroupRepository();
            var archiveLinks = new ArchiveGroupSensorsRepository();
            archiveGroups.InsertGroup(new ArchiveGroup { GroupName = "Course", IsEnabled = true });
            archiveGroups.InsertGroup(new ArchiveGroup { GroupName = "Range" });

            // A repeated link is not an error: it affects no rows and returns 0.
            Assert.Equal(1, archiveLinks.AddSensorToGroup("AB0001", "Course"));
            Assert.Equal(0, archiveLinks.AddSensorToGroup("AB0001", "Course"));
            // A link is visible from both sides, through the group's Sensors and the sensor's
            // ArchiveSensorGroups.
            Assert.Equal("AB0001", archiveGroups.GetGroup("Course").Sensors.Single().UniqueID);
            Assert.Equal("Course", new SensorRepository().GetSensor("AB0001").ArchiveSensorGroups.Single().GroupName);
            // Linking to a missing group or a missing sensor throws RepositoryException, and the
            // message names the missing item.
            var missingGroup = Assert.Throws<RepositoryException>(() => archiveLinks.AddSensorToGroup("AB0001", "Pool"));
            Assert.Equal("Unable to add sensor to group. An archive group with with name 'Pool' was not found in the database.", missingGroup.Message);
            var missingSensor = Assert.Throws<RepositoryException>(() => archiveLinks.AddSensorToGroup("ZZ9999", "Range"));
            Assert.Contains("'ZZ9999' was not found", missingSensor.Message);
            // Renaming onto a name another group already has is refused.
            Assert.Throws<RepositoryException>(() => archiveGroups.RenameGroup("Range", "Course"));

            // The rename carries the sensor link to the new name, and removing that link leaves
            // the sensor in no group.
            Assert.Equal(1, archiveGroups.RenameGroup("Course", "Fairway"));
            Assert.Equal("AB0001", archiveLinks.GetSensorsInGroup("Fairway").Single().UniqueID);
            Assert.Equal(1, archiveLinks.RemoveSensorFromGroup("AB0001", "Fairway"));
            Assert.Empty(archiveLinks.GetGroupsUsingSensor("AB0001"));

            var audioGroups = new AudioAlertGroupRepository();
            var audioLinks = new AudioAlertGroupSensorsRepository();
            // Audio alert groups also store a serial port name.
            audioGroups.InsertGroup(new AudioAlertGroup { GroupName = "Clubhouse", PortName = "/dev/ttyUSB0", IsEnabled = true });
            audioLinks.AddSensorToGroup("AB0001", "Clubhouse");
            var audio = audioGroups.GetGroups().Single();
            Assert.Equal("/dev/ttyUSB0", audio.PortName);
            Assert.True(audio.IsEnabled);
            Assert.Equal("Clubhouse", audioLinks.GetGroupsUsingSensor("AB0001").Single().GroupName);
            Assert.Throws<RepositoryException>(() => audioLinks.AddSensorToGroup("AB0001", "Nowhere"));
            audio.IsEnabled = false;
            audioGroups.UpdateGroup(audio);
            Assert.False(audioGroups.GetGroup("Clubhouse").IsEnabled);
            // Deleting the group also removes its links, so the sensor is left in no audio group.
            Assert.Equal(1, audioGroups.DeleteGroup("Clubhouse"));
            Assert.Empty(audioLinks.GetGroupsUsingSensor("AB0001"));
        }

        [Fact]
        public void AddressesMessagesAndTheirGroupsRefuseDuplicatesAndDeletesInUse()
        {
            var addresses = new EmailAddressRepository();
            var addressGroups = new EmailAddressGroupRepository();
            var members = new EmailAddressGroupAddressesRepository();
            var messages = new EmailMessageRepository();
            addresses.InsertAddress(new EmailAddress { AddressString = "pro@golf.example", FirstName = "Pat", LastName = "Pro" });
            // Address strings, address group names and message names must be unique; a second
            // insert throws.
            Assert.Throws<RepositoryException>(() => addresses.InsertAddress(new EmailAddress { AddressString = "pro@golf.example" }));
            addressGroups.InsertGroup(new EmailAddressGroup { GroupName = "Staff" });
            Assert.Throws<RepositoryException>(() => addressGroups.InsertGroup(new EmailAddressGroup { GroupName = "Staff" }));
            Assert.Equal(1, members.AddAddressToGroup("pro@golf.example", "Staff"));
            // An address must exist before it can join a group.
            Assert.Throws<RepositoryException>(() => members.AddAddressToGroup("nobody@golf.example", "Staff"));
            Assert.Equal("Pat", addressGroups.GetGroup("Staff").EmailAddresses.Single().FirstName);

            // Renaming an address keeps its group membership; the old string no longer exists, so
            // an update naming it throws.
            Assert.Equal(1, addresses.RenameAddress("pro@golf.example", "head.pro@golf.example"));
            Assert.Equal("Staff", addresses.GetAddress("head.pro@golf.example").EmailAddressGroups.Single().GroupName);
            Assert.Throws<RepositoryException>(() => addresses.UpdateAddress(new EmailAddress { AddressString = "pro@golf.example" }));

            messages.InsertMessage(new EmailMessage { MessageName = "Clear", Message = "All clear.", UseCustomSubject = true, Subject = "All clear" });
            messages.InsertMessage(new EmailMessage { MessageName = "Storm", Message = "Leave the course." });
            Assert.Throws<RepositoryException>(() => messages.InsertMessage(new EmailMessage { MessageName = "Storm" }));
            // Renaming a message that does not exist throws.
            Assert.Throws<RepositoryException>(() => messages.RenameMessage("Hail", "Sleet"));
            Assert.True(messages.GetMessage("Clear").UseCustomSubject);

            new EmailSensorGroupRepository().InsertGroup(new EmailSensorGroup { GroupName = "Course" });
            // These warning options reference the Storm and Clear messages and the Staff group,
            // which is what blocks their deletion below.
            new WarningEmailSensorGroupEmailOptionsRepository().InsertOptions(new EmailSensorGroupEmailOptions
            {
                EmailSensorGroupName = "Course", IsEnabled = true, OnAlertEmailMessageName = "Storm", OffAlertEmailMessageName = "Clear", EmailAddressGroupName = "Staff",
            });

            // Deleting a message or an address group that options still reference throws
            // EmailOptionDependencyException, and both rows remain.
            Assert.Throws<EmailOptionDependencyException>(() => messages.DeleteMessage("Storm"));
            Assert.Throws<EmailOptionDependencyException>(() => addressGroups.DeleteGroup("Staff"));
            Assert.NotNull(messages.GetMessage("Storm"));
            Assert.NotNull(addressGroups.GetGroup("Staff"));
        }

        [Fact]
        public void SensorGroupsCarryMembersOptionsAndTimeAllowances()
        {
            new SensorRepository().InsertSensor(NewSensor("AB0001"));
            new EmailAddressGroupRepository().InsertGroup(new EmailAddressGroup { GroupName = "Staff" });
            new EmailMessageRepository().InsertMessage(new EmailMessage { MessageName = "On", Message = "Alert" });
            new EmailMessageRepository().InsertMessage(new EmailMessage { MessageName = "Off", Message = "Clear" });
            var groups = new EmailSensorGroupRepository();
            groups.InsertGroup(new EmailSensorGroup { GroupName = "Course" });
            // A duplicate sensor group name, or a link to a missing group, throws.
            Assert.Throws<RepositoryException>(() => groups.InsertGroup(new EmailSensorGroup { GroupName = "Course" }));
            new EmailSensorGroupSensorRepository().AddSensorToGroup("AB0001", "Course");
            Assert.Throws<RepositoryException>(() => new EmailSensorGroupSensorRepository().AddSensorToGroup("AB0001", "Range"));

            var redAlert = new RedAlertEmailSensorGroupEmailOptionsRepository();
            var options = new EmailSensorGroupEmailOptions { EmailSensorGroupName = "Course", IsEnabled = true, OnAlertEmailMessageName = "On", OffAlertEmailMessageName = "Off", EmailAddressGroupName = "Staff" };
            redAlert.InsertOptions(options);
            // A group holds one set of red alert options, so a second insert throws; an update
            // naming a missing address group throws as well.
            Assert.Throws<RepositoryException>(() => redAlert.InsertOptions(options));
            options.EmailAddressGroupName = "Members";
            Assert.Throws<RepositoryException>(() => redAlert.UpdateOptions(options));
            // These emergency options leave IsEnabled unset, and it reads back as false below.
            new EmergencyEmailSensorGroupEmailOptionsRepository().InsertOptions(new EmailSensorGroupEmailOptions { EmailSensorGroupName = "Course", OnAlertEmailMessageName = "On", OffAlertEmailMessageName = "On", EmailAddressGroupName = "Staff" });

            var group = groups.GetGroup("Course");
            Assert.Equal("AB0001", group.Sensors.Single().UniqueID);
            Assert.Equal("Alert", group.RedAlertEmailSensorGroupEmailOptions.OnAlertEmailMessage.Message);
            Assert.Equal("Staff", group.RedAlertEmailSensorGroupEmailOptions.EmailAddressGroup.GroupName);
            Assert.False(group.EmergencyEmailSensorGroupEmailOptions.IsEnabled);
            // No warning options were inserted for this group, so the property is null.
            Assert.Null(group.WarningEmailSensorGroupEmailAlertOptions);

            var groupAllowances = new EmailSensorGroupEmailTimeAllowancesRepository();
            groupAllowances.Insert(new EmailSensorGroupEmailTimeAllowance { EmailSensorGroupName = "Course", IsEnabled = true, DayOfWeek = 2, StartTime = "06:00", EndTime = "20:00" });
            // The allowance was inserted after the group was loaded, yet TimeRestrictions finds
            // it, so the property is read when it is accessed.
            var allowance = group.TimeRestrictions.Single();
            allowance.EndTime = "21:00";
            groupAllowances.Update(allowance);
            // Select by ID reads back the new end time, and Delete returns the count of removed
            // rows.
            Assert.Equal("21:00", groupAllowances.Select(allowance.EmailSensorGroupEmailTimeAllowanceID).EndTime);
            Assert.Equal(1, groupAllowances.Delete(allowance.EmailSensorGroupEmailTimeAllowanceID));

            // The options follow the renamed group; renaming from the old name again throws
            // because Course no longer exists.
            Assert.Equal(1, groups.RenameGroup("Course", "Links"));
            Assert.Equal("Links", redAlert.GetOptions("Links").EmailSensorGroupName);
            Assert.Throws<RepositoryException>(() => groups.RenameGroup("Course", "Links"));
        }

        [Fact]
        public void PerSensorOptionsAndAllowancesFollowTheirSensor()
        {
            var sensors = new SensorRepository();
            sensors.InsertSensor(NewSensor("AB0001"));
            new EmailAddressGroupRepository().InsertGroup(new EmailAddressGroup { GroupName = "Staff" });
            new EmailMessageRepository().InsertMessage(new EmailMessage { MessageName = "Warn", Message = "Lightning near" });

            var warning = new WarningSensorEmailOptionsRepository();
            warning.InsertOptions(new SensorEmailOptionsWithMessages { SensorUniqueID = "AB0001", IsEnabled = true, OnAlertEmailMessageName = "Warn", OffAlertEmailMessageName = "Warn", EmailAddressGroupName = "Staff" });
            // Options naming a message that does not exist are refused, so no red alert options
            // are stored for the sensor.
            Assert.Throws<RepositoryException>(() => new RedAlertSensorEmailOptionsRepository().InsertOptions(new SensorEmailOptionsWithMessages { SensorUniqueID = "AB0001", OnAlertEmailMessageName = "Gone", OffAlertEmailMessageName = "Warn", EmailAddressGroupName = "Staff" }));
            new EmergencySensorEmailOptionsRepository().InsertOptions(new SensorEmailOptionsWithMessages { SensorUniqueID = "AB0001", OnAlertEmailMessageName = "Warn", OffAlertEmailMessageName = "Warn", EmailAddressGroupName = "Staff" });

            var dataOld = new DataOldSensorEmailOptionsRepository();
            dataOld.InsertOptions(new SensorEmailOptions { SensorUniqueID = "AB0001", IsEnabled = true, EmailAddressGroupName = "Staff" });
            // A sensor holds one set of data-old options; a second insert throws.
            Assert.Throws<RepositoryException>(() => dataOld.InsertOptions(new SensorEmailOptions { SensorUniqueID = "AB0001", EmailAddressGroupName = "Staff" }));
            // An unknown address group is refused, which leaves TestFailSensorEmailOptions null
            // below.
            Assert.Throws<RepositoryException>(() => new TestFailSensorEmailOptionsRepository().InsertOptions(new SensorEmailOptions { SensorUniqueID = "AB0001", EmailAddressGroupName = "Nobody" }));
            var testPass = new TestPassSensorEmailOptionsRepository();
            testPass.InsertOptions(new SensorEmailOptions { SensorUniqueID = "AB0001", EmailAddressGroupName = "Staff" });
            // Update replaces the stored options and returns 1.
            Assert.Equal(1, testPass.UpdateOptions(new SensorEmailOptions { SensorUniqueID = "AB0001", IsEnabled = true, EmailAddressGroupName = "Staff" }));

            var allowances = new SensorEmailTimeAllowancesRepository();
            allowances.Insert(new SensorEmailTimeAllowance { SensorUniqueID = "AB0001", IsEnabled = true, DayOfWeek = 6, StartTime = "07:00", EndTime = "19:00" });

            // The sensor's navigation properties expose each options set, with its message and
            // address group resolved.
            var sensor = sensors.GetSensor("AB0001");
            Assert.Equal("Lightning near", sensor.WarningSensorEmailOptions.OnAlertEmailMessage.Message);
            Assert.Equal("Staff", sensor.WarningSensorEmailOptions.EmailAddressGroup.GroupName);
            Assert.Null(sensor.RedAlertSensorEmailOptions);
            Assert.False(sensor.EmergencySensorEmailOptions.IsEnabled);
            Assert.True(sensor.DataOldSensorEmailOptions.IsEnabled);
            Assert.Null(sensor.TestFailSensorEmailOptions);
            Assert.True(sensor.TestPassSensorEmailOptions.IsEnabled);
            Assert.Equal(6, sensor.TimeRestrictions.Single().DayOfWeek);

            var options = warning.GetOptions("AB0001");
            options.IsEnabled = false;
            Assert.Equal(1, warning.UpdateOptions(options));
            Assert.False(warning.GetOptions("AB0001").IsEnabled);

            // Deleting the sensor also removes its options and its time allowances.
            sensors.DeleteSensor("AB0001");
            Assert.Null(warning.GetOptions("AB0001"));
            Assert.Empty(allowances.SelectByUniqueID("AB0001"));
        }
    }
}
