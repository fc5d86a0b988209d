/*
 * Builds the manifest resource names of SQL query files as dotted strings, grouped into nested
 * static classes by folder. Each nested class keeps a private folder prefix and exposes public
 * static readonly fields made by joining that prefix, a query name and "sql" with dots, the
 * full-name form that QueryResources.GetQuery opens. The fields come from a method call, so they
 * can't be const and are set when their nested class is initialized. A field's own name and its
 * query literal are separate, so renaming a field leaves the path unchanged.
 */
using System;

namespace LanleDor.BeltaBex.DAL.Queries; 

/// <summary>
/// Being internal, this class and all its public nested classes are reachable only inside this
/// assembly.
/// </summary>
internal static class QueryResourcePaths {

    /// <summary>
    /// Example: folder "LanleDor.BeltaBex.DAL.Queries.Sensors" and query "GetSensors" give
    /// "LanleDor.BeltaBex.DAL.Queries.Sensors.GetSensors.sql".
    /// </summary>
    private static string CreateQueryPath(string folder, string queryName) {
        // Nothing here checks that the joined name exists as a resource; a mistyped folder or
        // query name shows up only when GetQuery is called with it.
        return String.Join(".", folder, queryName, "sql");
    }

    /// <summary>
    /// Thirteen sensor paths: Get, Insert, Update and Delete for the sensor itself, plus Insert and
    /// Update pairs for Location, Archiving, Xml and EmailTimeRestriction.
    /// </summary>
    public static class Sensors { 
        /// <summary>
        /// Kept private so callers see only full paths; for example InsertXml becomes
        /// "LanleDor.BeltaBex.DAL.Queries.Sensors.InsertXml.sql".
        /// </summary>
        private const string FolderPath = "LanleDor.BeltaBex.DAL.Queries.Sensors";

        /// <summary>
        /// GetSensors and GetSensor differ by one letter, so picking the wrong one loads the other
        /// query without any error.
        /// </summary>
        public static readonly string GetSensors = CreateQueryPath(FolderPath, "GetSensors");
        public static readonly string GetSensor = CreateQueryPath(FolderPath, "GetSensor");
        public static readonly string InsertSensor = CreateQueryPath(FolderPath, "InsertSensor");
        public static readonly string InsertLocation = CreateQueryPath(FolderPath, "InsertLocation");
        public static readonly string InsertArchiving = CreateQueryPath(FolderPath, "InsertArchiving");
        public static readonly string InsertXml = CreateQueryPath(FolderPath, "InsertXml");
        public static readonly string UpdateSensor = CreateQueryPath(FolderPath, "UpdateSensor");
        public static readonly string UpdateLocation = CreateQueryPath(FolderPath, "UpdateLocation");
        public static readonly string UpdateArchiving = CreateQueryPath(FolderPath, "UpdateArchiving");
        public static readonly string UpdateXml = CreateQueryPath(FolderPath, "UpdateXml");
        public static readonly string DeleteSensor = CreateQueryPath(FolderPath, "DeleteSensor");
        public static readonly string InsertEmailTimeRestriction = CreateQueryPath(FolderPath, "InsertEmailTimeRestriction");
        public static readonly string UpdateEmailTimeRestriction = CreateQueryPath(FolderPath, "UpdateEmailTimeRestriction");
    }

    /// <summary>
    /// Same six query names as AudioAlertGroups; only the folder differs, so
    /// ArchiveGroups.GetGroups ends in "ArchiveGroups.GetGroups.sql" and AudioAlertGroups.GetGroups
    /// in "AudioAlertGroups.GetGroups.sql".
    /// </summary>
    public static class ArchiveGroups { 
        private const string FolderPath = "LanleDor.BeltaBex.DAL.Queries.ArchiveGroups";

        public static readonly string GetGroups = CreateQueryPath(FolderPath, "GetGroups");
        public static readonly string GetGroup = CreateQueryPath(FolderPath, "GetGroup");
        public static readonly string InsertGroup = CreateQueryPath(FolderPath, "InsertGroup");
        public static readonly string UpdateGroup = CreateQueryPath(FolderPath, "UpdateGroup");
        /// <summary>
        /// RenameGroup and UpdateGroup are separate resources, each with its own path.
        /// </summary>
        public static readonly string RenameGroup = CreateQueryPath(FolderPath, "RenameGroup");
        public static readonly string DeleteGroup = CreateQueryPath(FolderPath, "DeleteGroup");
    }

    /// <summary>
    /// Four link paths between archive groups and sensors, looking up from either side and adding
    /// or removing; the same four names recur in AudioAlertGroupSensors and
    /// EmailSensorGroupSensors.
    /// </summary>
    public static class ArchiveGroupSensors {
        private const string FolderPath = "LanleDor.BeltaBex.DAL.Queries.ArchiveGroupSensors";

        public static readonly string GetGroupsUsingSensor = CreateQueryPath(FolderPath, "GetGroupsUsingSensor");
        public static readonly string GetSensorsInGroup = CreateQueryPath(FolderPath, "GetSensorsInGroup");
        public static readonly string AddSensorToGroup = CreateQueryPath(FolderPath, "AddSensorToGroup");
        public static readonly string RemoveSensorFromGroup = CreateQueryPath(FolderPath, "RemoveSensorFromGroup");
    }

    /// <summary>
    /// Same shape as ArchiveGroups, six names including both UpdateGroup and RenameGroup.
    /// </summary>
    public static class AudioAlertGroups {
        private const string FolderPath = "LanleDor.BeltaBex.DAL.Queries.AudioAlertGroups";

        public static readonly string GetGroups = CreateQueryPath(FolderPath, "GetGroups");
        public static readonly string GetGroup = CreateQueryPath(FolderPath, "GetGroup");
        public static readonly string InsertGroup = CreateQueryPath(FolderPath, "InsertGroup");
        public static readonly string UpdateGroup = CreateQueryPath(FolderPath, "UpdateGroup");
        public static readonly string RenameGroup = CreateQueryPath(FolderPath, "RenameGroup");
        public static readonly string DeleteGroup = CreateQueryPath(FolderPath, "DeleteGroup");
    }

    /// <summary>
    /// Same four names as ArchiveGroupSensors under this class's own folder, so the enclosing class
    /// alone selects which table's queries are loaded.
    /// </summary>
    public static class AudioAlertGroupSensors {
        private const string FolderPath = "LanleDor.BeltaBex.DAL.Queries.AudioAlertGroupSensors";

        public static readonly string GetGroupsUsingSensor = CreateQueryPath(FolderPath, "GetGroupsUsingSensor");
        public static readonly string GetSensorsInGroup = CreateQueryPath(FolderPath, "GetSensorsInGroup");
        public static readonly string AddSensorToGroup = CreateQueryPath(FolderPath, "AddSensorToGroup");
        public static readonly string RemoveSensorFromGroup = CreateQueryPath(FolderPath, "RemoveSensorFromGroup");
    }

    /// <summary>
    /// Only two paths, one read and one update; GetVersion gives
    /// "LanleDor.BeltaBex.DAL.Queries.DbVersion.GetVersion.sql".
    /// </summary>
    public static class DbVersion {
        private const string FolderPath = "LanleDor.BeltaBex.DAL.Queries.DbVersion";

        public static readonly string GetVersion = CreateQueryPath(FolderPath, "GetVersion");
        public static readonly string UpdateVersion = CreateQueryPath(FolderPath, "UpdateVersion");
    }

    /// <summary>
    /// Five names, without the UpdateGroup path that ArchiveGroups and AudioAlertGroups have;
    /// RenameGroup is the only change path here.
    /// </summary>
    public static class EmailAddressGroups {
        private const string FolderPath = "LanleDor.BeltaBex.DAL.Queries.EmailAddressGroups";


        public static readonly string GetGroups = CreateQueryPath(FolderPath, "GetGroups");
        public static readonly string GetGroup = CreateQueryPath(FolderPath, "GetGroup");
        public static readonly string InsertGroup = CreateQueryPath(FolderPath, "InsertGroup");
        public static readonly string RenameGroup = CreateQueryPath(FolderPath, "RenameGroup");
        public static readonly string DeleteGroup = CreateQueryPath(FolderPath, "DeleteGroup");
    }

    /// <summary>
    /// Same four-path link pattern as the group and sensor classes, with addresses in place of
    /// sensors.
    /// </summary>
    public static class EmailAddressGroupAddresses {
        private const string FolderPath = "LanleDor.BeltaBex.DAL.Queries.EmailAddressGroupAddresses";

        public static readonly string GetGroupsUsingAddress = CreateQueryPath(FolderPath, "GetGroupsUsingAddress");
        public static readonly string GetAddressesInGroup = CreateQueryPath(FolderPath, "GetAddressesInGroup");
        public static readonly string AddAddressToGroup = CreateQueryPath(FolderPath, "AddAddressToGroup");
        public static readonly string RemoveAddressFromGroup = CreateQueryPath(FolderPath, "RemoveAddressFromGroup");
    }

    /// <summary>
    /// Six paths in the same shape as EmailMessages: plural and singular Get, Insert, Update,
    /// Rename and Delete.
    /// </summary>
    public static class EmailAddresses {
        private const string FolderPath = "LanleDor.BeltaBex.DAL.Queries.EmailAddresses";

        public static readonly string GetAddresses = CreateQueryPath(FolderPath, "GetAddresses");
        public static readonly string GetAddress = CreateQueryPath(FolderPath, "GetAddress");
        public static readonly string InsertAddress = CreateQueryPath(FolderPath, "InsertAddress");
        public static readonly string UpdateAddress = CreateQueryPath(FolderPath, "UpdateAddress");
        public static readonly string RenameAddress = CreateQueryPath(FolderPath, "RenameAddress");
        public static readonly string DeleteAddress = CreateQueryPath(FolderPath, "DeleteAddress");
    }

    /// <summary>
    /// GetMessages and GetMessage are distinct resources, as with the sensor pair.
    /// </summary>
    public static class EmailMessages {
        private const string FolderPath = "LanleDor.BeltaBex.DAL.Queries.EmailMessages";

        public static readonly string GetMessages = CreateQueryPath(FolderPath, "GetMessages");
        public static readonly string GetMessage = CreateQueryPath(FolderPath, "GetMessage");
        public static readonly string InsertMessage = CreateQueryPath(FolderPath, "InsertMessage");
        public static readonly string UpdateMessage = CreateQueryPath(FolderPath, "UpdateMessage");
        public static readonly string RenameMessage = CreateQueryPath(FolderPath, "RenameMessage");
        public static readonly string DeleteMessage = CreateQueryPath(FolderPath, "DeleteMessage");
    }

    /// <summary>
    /// Like EmailAddressGroups, five names with RenameGroup but no UpdateGroup.
    /// </summary>
    public static class EmailSensorGroups {
        private const string FolderPath = "LanleDor.BeltaBex.DAL.Queries.EmailSensorGroups";

        public static readonly string GetGroups = CreateQueryPath(FolderPath, "GetGroups");
        public static readonly string GetGroup = CreateQueryPath(FolderPath, "GetGroup");
        public static readonly string InsertGroup = CreateQueryPath(FolderPath, "InsertGroup");
        public static readonly string RenameGroup = CreateQueryPath(FolderPath, "RenameGroup");
        public static readonly string DeleteGroup = CreateQueryPath(FolderPath, "DeleteGroup");
    }

    /// <summary>
    /// Same four link names as the other group and sensor classes; AddSensorToGroup here gives
    /// "LanleDor.BeltaBex.DAL.Queries.EmailSensorGroupSensors.AddSensorToGroup.sql".
    /// </summary>
    public static class EmailSensorGroupSensors {
        private const string FolderPath = "LanleDor.BeltaBex.DAL.Queries.EmailSensorGroupSensors";

        public static readonly string GetGroupsUsingSensor = CreateQueryPath(FolderPath, "GetGroupsUsingSensor");
        public static readonly string GetSensorsInGroup = CreateQueryPath(FolderPath, "GetSensorsInGroup");
        public static readonly string AddSensorToGroup = CreateQueryPath(FolderPath, "AddSensorToGroup");
        public static readonly string RemoveSensorFromGroup = CreateQueryPath(FolderPath, "RemoveSensorFromGroup");
    }

    /// <summary>
    /// First of six per-kind option classes for sensor groups (Emergency, RedAlert, Warning,
    /// DataOld, TestFailed, TestPassed); each has only GetOptions, InsertOptions and UpdateOptions,
    /// with no delete path.
    /// </summary>
    public static class EmergencyEmailSensorGroupEmailOptions { 
    /// <summary>
    /// All six classes share the same field names, so this constant is the only thing telling them
    /// apart; a wrong folder here would load another kind's SQL with no error.
    /// </summary>
    private const string FolderPath = "LanleDor.BeltaBex.DAL.Queries.EmergencyEmailSensorGroupEmailOptions";

        public static readonly string GetOptions = CreateQueryPath(FolderPath, "GetOptions");
        public static readonly string InsertOptions = CreateQueryPath(FolderPath, "InsertOptions");
        public static readonly string UpdateOptions = CreateQueryPath(FolderPath, "UpdateOptions");
    }

    /// <summary>
    /// RedAlert kind; GetOptions gives
    /// "LanleDor.BeltaBex.DAL.Queries.RedAlertEmailSensorGroupEmailOptions.GetOptions.sql".
    /// </summary>
    public static class RedAlertEmailSensorGroupEmailOptions {
        private const string FolderPath = "LanleDor.BeltaBex.DAL.Queries.RedAlertEmailSensorGroupEmailOptions";

        public static readonly string GetOptions = CreateQueryPath(FolderPath, "GetOptions");
        public static readonly string InsertOptions = CreateQueryPath(FolderPath, "InsertOptions");
        public static readonly string UpdateOptions = CreateQueryPath(FolderPath, "UpdateOptions");
    }

    /// <summary>
    /// Warning kind, same three operations as the other five kinds.
    /// </summary>
    public static class WarningEmailSensorGroupEmailOptions {
        private const string FolderPath = "LanleDor.BeltaBex.DAL.Queries.WarningEmailSensorGroupEmailOptions";

        public static readonly string GetOptions = CreateQueryPath(FolderPath, "GetOptions");
        public static readonly string InsertOptions = CreateQueryPath(FolderPath, "InsertOptions");
        public static readonly string UpdateOptions = CreateQueryPath(FolderPath, "UpdateOptions");
    }

    /// <summary>
    /// DataOld kind; UpdateOptions gives
    /// "LanleDor.BeltaBex.DAL.Queries.DataOldEmailSensorGroupEmailOptions.UpdateOptions.sql".
    /// </summary>
    public static class DataOldEmailSensorGroupEmailOptions {
        private const string FolderPath = "LanleDor.BeltaBex.DAL.Queries.DataOldEmailSensorGroupEmailOptions";

        public static readonly string GetOptions = CreateQueryPath(FolderPath, "GetOptions");
        public static readonly string InsertOptions = CreateQueryPath(FolderPath, "InsertOptions");
        public static readonly string UpdateOptions = CreateQueryPath(FolderPath, "UpdateOptions");
    }

    /// <summary>
    /// TestFailed kind, paired with TestPassed below under the same three names.
    /// </summary>
    public static class TestFailedEmailSensorGroupEmailOptions {
        private const string FolderPath = "LanleDor.BeltaBex.DAL.Queries.TestFailedEmailSensorGroupEmailOptions";

        public static readonly string GetOptions = CreateQueryPath(FolderPath, "GetOptions");
        public static readonly string InsertOptions = CreateQueryPath(FolderPath, "InsertOptions");
        public static readonly string UpdateOptions = CreateQueryPath(FolderPath, "UpdateOptions");
    }

    /// <summary>
    /// TestPassed kind, the last of the six sensor group option classes.
    /// </summary>
    public static class TestPassedEmailSensorGroupEmailOptions {
        private const string FolderPath = "LanleDor.BeltaBex.DAL.Queries.TestPassedEmailSensorGroupEmailOptions";

        public static readonly string GetOptions = CreateQueryPath(FolderPath, "GetOptions");
        public static readonly string InsertOptions = CreateQueryPath(FolderPath, "InsertOptions");
        public static readonly string UpdateOptions = CreateQueryPath(FolderPath, "UpdateOptions");
    }

    /// <summary>
    /// Uses Select, Insert, Update and Delete names instead of the Get style of the other classes,
    /// plus a SelectByGroupName variant.
    /// </summary>
    public static class EmailSensorGroupEmailTimeAllowances {
        private const string FolderPath = "LanleDor.BeltaBex.DAL.Queries.EmailSensorGroupEmailTimeAllowances";

        public static readonly string Delete = CreateQueryPath(FolderPath, "Delete");
        public static readonly string Insert = CreateQueryPath(FolderPath, "Insert");
        public static readonly string Select = CreateQueryPath(FolderPath, "Select");
        /// <summary>
        /// Gives
        /// "LanleDor.BeltaBex.DAL.Queries.EmailSensorGroupEmailTimeAllowances.SelectByGroupName.sql".
        /// </summary>
        public static readonly string SelectByGroupName = CreateQueryPath(FolderPath, "SelectByGroupName");
        public static readonly string Update = CreateQueryPath(FolderPath, "Update");
    }

    /// <summary>
    /// Mirrors the group time allowance class, with SelectByUniqueID in place of SelectByGroupName;
    /// Select, Insert, Update and Delete match by name across both, so the enclosing class decides
    /// the folder.
    /// </summary>
    public static class SensorEmailTimeAllowances {
        private const string FolderPath = "LanleDor.BeltaBex.DAL.Queries.SensorEmailTimeAllowances";

        public static readonly string Delete = CreateQueryPath(FolderPath, "Delete");
        public static readonly string Insert = CreateQueryPath(FolderPath, "Insert");
        public static readonly string Select = CreateQueryPath(FolderPath, "Select");
        /// <summary>
        /// Gives "LanleDor.BeltaBex.DAL.Queries.SensorEmailTimeAllowances.SelectByUniqueID.sql".
        /// </summary>
        public static readonly string SelectByUniqueID = CreateQueryPath(FolderPath, "SelectByUniqueID");
        public static readonly string Update = CreateQueryPath(FolderPath, "Update");
    }

    /// <summary>
    /// First of six per-sensor option classes covering the same six kinds as the sensor group ones,
    /// each with GetOptions, InsertOptions and UpdateOptions; folder names end in
    /// SensorEmailOptions rather than EmailSensorGroupEmailOptions.
    /// </summary>
    public static class DataOldSensorEmailOptions {
        private const string FolderPath = "LanleDor.BeltaBex.DAL.Queries.DataOldSensorEmailOptions";

        public static readonly string GetOptions = CreateQueryPath(FolderPath, "GetOptions");
        public static readonly string InsertOptions = CreateQueryPath(FolderPath, "InsertOptions");
        public static readonly string UpdateOptions = CreateQueryPath(FolderPath, "UpdateOptions");
    }

    /// <summary>
    /// Emergency kind per sensor; GetOptions gives
    /// "LanleDor.BeltaBex.DAL.Queries.EmergencySensorEmailOptions.GetOptions.sql".
    /// </summary>
    public static class EmergencySensorEmailOptions {
        private const string FolderPath = "LanleDor.BeltaBex.DAL.Queries.EmergencySensorEmailOptions";

        public static readonly string GetOptions = CreateQueryPath(FolderPath, "GetOptions");
        public static readonly string InsertOptions = CreateQueryPath(FolderPath, "InsertOptions");
        public static readonly string UpdateOptions = CreateQueryPath(FolderPath, "UpdateOptions");
    }

    /// <summary>
    /// RedAlert kind per sensor, distinct from RedAlertEmailSensorGroupEmailOptions only by folder.
    /// </summary>
    public static class RedAlertSensorEmailOptions {
        private const string FolderPath = "LanleDor.BeltaBex.DAL.Queries.RedAlertSensorEmailOptions";

        public static readonly string GetOptions = CreateQueryPath(FolderPath, "GetOptions");
        public static readonly string InsertOptions = CreateQueryPath(FolderPath, "InsertOptions");
        public static readonly string UpdateOptions = CreateQueryPath(FolderPath, "UpdateOptions");
    }

    /// <summary>
    /// Warning kind per sensor, same three operations.
    /// </summary>
    public static class WarningSensorEmailOptions {
        private const string FolderPath = "LanleDor.BeltaBex.DAL.Queries.WarningSensorEmailOptions";

        public static readonly string GetOptions = CreateQueryPath(FolderPath, "GetOptions");
        public static readonly string InsertOptions = CreateQueryPath(FolderPath, "InsertOptions");
        public static readonly string UpdateOptions = CreateQueryPath(FolderPath, "UpdateOptions");
    }

    /// <summary>
    /// TestFailed kind per sensor; InsertOptions gives
    /// "LanleDor.BeltaBex.DAL.Queries.TestFailedSensorEmailOptions.InsertOptions.sql".
    /// </summary>
    public static class TestFailedSensorEmailOptions {
        private const string FolderPath = "LanleDor.BeltaBex.DAL.Queries.TestFailedSensorEmailOptions";

        public static readonly string GetOptions = CreateQueryPath(FolderPath, "GetOptions");
        public static readonly string InsertOptions = CreateQueryPath(FolderPath, "InsertOptions");
        public static readonly string UpdateOptions = CreateQueryPath(FolderPath, "UpdateOptions");
    }

    /// <summary>
    /// TestPassed kind per sensor, the last of the six.
    /// </summary>
    public static class TestPassedSensorEmailOptions {
        private const string FolderPath = "LanleDor.BeltaBex.DAL.Queries.TestPassedSensorEmailOptions";

        public static readonly string GetOptions = CreateQueryPath(FolderPath, "GetOptions");
        public static readonly string InsertOptions = CreateQueryPath(FolderPath, "InsertOptions");
        public static readonly string UpdateOptions = CreateQueryPath(FolderPath, "UpdateOptions");
    }
}
