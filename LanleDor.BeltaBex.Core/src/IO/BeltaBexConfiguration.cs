/*
 * Stores the service's settings as string key/value pairs in beltabex.ini under the program-data
 * folder and exposes them as typed properties. The instance constructor seeds each key with a
 * default string. The static constructor builds the shared Default instance and then calls the
 * inherited Load on it. Every getter reads the stored string on each access and parses it, and
 * every setter formats the value back into that string form. Most getters fall back to a value
 * when parsing fails, but the three alert-sound properties and SoundTimeAllowance parse strictly
 * and throw on malformed text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Globalization;

using LanleDor.IO.Text.Ini;
using LanleDor.IO.Configuration;
using LanleDor.Sensors;
using LanleDor.UI.Media;
using LanleDor.BeltaBex.Core.Media;
using LanleDor.Sensors.Hardware;
using LanleDor.Diagnostics;

namespace LanleDor.BeltaBex.Core.IO
{
    /// <summary>
    /// Contains all of the configuration values for a BeltaBex instance.
    /// </summary>
    public sealed class BeltaBexConfiguration : LanleDor.IO.Configuration.Configuration
    {
        #region Fields
        /// <summary>
        /// Root folder for the ini file and the default archive folder. It is read once in the
        /// static constructor from AppDomain data, so it must be set on the AppDomain before this
        /// type is first touched. If the data is absent it stays null, and Path.Combine in the
        /// instance constructor then throws ArgumentNullException.
        /// </summary>
        public static readonly string ProgramDataDirectory;

        /// <summary>
        /// Fixed values that are compiled in and not read from the ini file, so changing them
        /// requires rebuilding callers that use them.
        /// </summary>
        public const String ServiceName = "BeltaBex";
        public const Int32 ClientConnectionsPort = 4505;
        /// <summary>
        /// Transmit and receive use the same UDP port number, 3805.
        /// </summary>
        public const Int32 UdpTransmitPort = 3805;
        public const Int32 UdpReceivePort = 3805;
        #endregion

        #region Constructors
        /// <summary>
        /// Runs once, the first time the type is used. It must assign ProgramDataDirectory before
        /// anything else, because the instance constructor combines it into every path.
        /// </summary>
        static BeltaBexConfiguration()
        {
            // %PROGRAMDATA% (all paths should be consistent with this root used throughout).

            ProgramDataDirectory = AppDomain.CurrentDomain.GetData("|ProgramDataDirectory|") as string;

            // Attempt to create the default instance from the config file.

            try
            {
                // Default is assigned before Load is called. If Load throws, Default keeps the
                // constructed instance holding only the seeded defaults. If the constructor itself
                // throws, Default stays null and callers reading it must cope with that.
                Default = new BeltaBexConfiguration();
                // Load runs after the constructor has added every key, so the seeded values act as
                // fallbacks for keys the file does not contain.
                Default.Load();
            }
            catch (Exception ex)
            {
                // Report the exception silently.

                ErrorReporting.GetResponse(ex, false, true, ErrorComponent.Other, ErrorSeverity.Normal);
            }
        }

        /// <summary>
        /// Initializes a new instance of BeltaBexConfiguration.
        /// </summary>
        public BeltaBexConfiguration()
            : base(Path.Combine(ProgramDataDirectory, "beltabex.ini"))
        {
            // Set up the needed <Keys, DefaultValues> for the settings of this instance.

            this.Settings.Add(SettingKeys.LockSensitiveOperations, Boolean.FalseString);
            // An empty password string is the seeded value, so a fresh install has no stored main
            // password until one is set.
            this.Settings.Add(SettingKeys.MainPassword, String.Empty);
            // This absolute default matches the value ArchiveFolderPath produces for the older
            // "\Datalogs" form. Both forms therefore resolve to the same folder.
            this.Settings.Add(SettingKeys.ArchiveFolderPath, Path.Combine(ProgramDataDirectory, "Datalogs"));
            // Enum defaults are stored by name through ToString, which is the same form the
            // getters hand to Enum.Parse.
            this.Settings.Add(SettingKeys.DataReceiveMethod, DataReceptionMethod.Serial.ToString());
            this.Settings.Add(SettingKeys.SerialPort, "COM1");
            this.Settings.Add(SettingKeys.UdpAddress, "0.0.0.0");
            this.Settings.Add(SettingKeys.ReportToLanleDor, Boolean.FalseString);
            this.Settings.Add(SettingKeys.ReportServerIndex, "0");
            this.Settings.Add(SettingKeys.ForwardData, Boolean.FalseString);
            this.Settings.Add(SettingKeys.ForwardAddresses, String.Empty);
            this.Settings.Add(SettingKeys.ClientConnectionsAddress, "0.0.0.0");
            this.Settings.Add(SettingKeys.UseEmailNotification, Boolean.FalseString);
            this.Settings.Add(SettingKeys.MailServerAddress, "0.0.0.0");
            this.Settings.Add(SettingKeys.MailServerPort, "25");
            this.Settings.Add(SettingKeys.MailServerUserName, String.Empty);
            this.Settings.Add(SettingKeys.MailServerPassword, String.Empty);
            this.Settings.Add(SettingKeys.MailServerUseSsl, Boolean.FalseString);
            this.Settings.Add(SettingKeys.MailServerSendAs, "alert@lightning-alerts.example");
            this.Settings.Add(SettingKeys.UpdateCheckOption, BeltaBex.Core.IO.UpdateCheckOption.OnHour.ToString());
            this.Settings.Add(SettingKeys.UpdateCheckHour, "1");
            this.Settings.Add(SettingKeys.UseEmailForLicensing, Boolean.FalseString);
            this.Settings.Add(SettingKeys.LicenseEmailGroupName, String.Empty);
            this.Settings.Add(SettingKeys.IsUsingGpsiNotifications, Boolean.FalseString);
            this.Settings.Add(SettingKeys.GpsiSiteId, "0");
            // Unlike the other GPSI entries, this key is a literal string rather than a
            // SettingKeys constant, and the GpsiServerID property uses the same literal. Both must
            // change together.
            this.Settings.Add("GpsiServerID", "0");
            this.Settings.Add(SettingKeys.GpsiUserName, String.Empty);
            this.Settings.Add(SettingKeys.GpsiPassword, String.Empty);
            this.Settings.Add(SettingKeys.IsUsingXmlToFtp, Boolean.FalseString);
            this.Settings.Add(SettingKeys.FtpServerAddress, String.Empty);
            this.Settings.Add(SettingKeys.FtpServerPort, "21");
            this.Settings.Add(SettingKeys.FtpServerUserName, String.Empty);
            this.Settings.Add(SettingKeys.FtpServerPassword, String.Empty);
            this.Settings.Add(SettingKeys.FtpSensorList, String.Empty);
            this.Settings.Add(SettingKeys.IsUsingAlertSounds, Boolean.FalseString);
            this.Settings.Add(SettingKeys.FtpUploadInterval, "0");
            this.Settings.Add(SettingKeys.LicenseAutoRenewal, Boolean.FalseString);
            this.Settings.Add(SettingKeys.LicenseAutoRenewalAccountId, String.Empty);
            // Alert-sound values are four comma-separated fields: enabled flag, sound file path,
            // repeat-indefinitely flag and repeat count. An empty path field, as here, means no
            // sound file.
            this.Settings.Add(SettingKeys.AllClearSoundParams, "false,,false,1");
            // The relative file name is turned into an absolute path by Path.GetFullPath when
            // read. It resolves against the process's current directory at that moment.
            this.Settings.Add(SettingKeys.WarningSoundParams, "true,warning.wav,true,1");
            this.Settings.Add(SettingKeys.RedAlertSoundParams, "true,redalert.wav,true,1");
            this.Settings.Add(SettingKeys.SensorSortProperty, "UniqueId");
            this.Settings.Add(SettingKeys.SensorSortDirection, "Descending");
            this.Settings.Add(SettingKeys.HideEmailRecipients, "true");
            // The fields are start hour, end hour and seven '0'/'1' flags running from Sunday to
            // Saturday. With this default, the window is hours 0 to 23 on all days.
            this.Settings.Add("SoundTimeAllowance", "0,23,1111111");
            this.Settings.Add("GpsiUniqueID", String.Empty);
            this.Settings.Add("IsUsingEzGoNotification", Boolean.FalseString);
            this.Settings.Add("EzGoSiteID", "0");
            this.Settings.Add("EzGoUserName", String.Empty);
            this.Settings.Add("EzGoPassword", String.Empty);
            this.Settings.Add("EzGoUniqueID", String.Empty);
            this.Settings.Add("SendEmailsAsHtml", Boolean.FalseString);
        }
        #endregion

        #region Properties

        #region Instance Properties

        #region Bool
        /// <summary>
        /// Gets or sets a boolean that indicates the system requires a username password prior to performing sensitive operations.
        /// </summary>
        public Boolean IsLockingSensitiveOps
        {
            // Boolean.TryParse ignores case and surrounding whitespace, so "TRUE" or " true " read
            // as true. Any other text, including an empty string, reads as false.
            get
            {
                Boolean result = false;
                Boolean.TryParse(this.Settings[SettingKeys.LockSensitiveOperations], out result);
                return result;
            }
            set
            {
                // Boolean.ToString writes "True" or "False", which differs in case from the seeded
                // defaults but parses the same way.
                this.Settings[SettingKeys.LockSensitiveOperations] = value.ToString();
            }
        }

        /// <summary>
        /// Gets or sets whether BeltaBex is reporting to the central LanleDor reportserver.
        /// </summary>
        public Boolean IsReportingToLanleDor
        {
            get
            {
                Boolean result = false;
                Boolean.TryParse(this.Settings[SettingKeys.ReportToLanleDor], out result);
                return result;
            }
            set { this.Settings[SettingKeys.ReportToLanleDor] = value.ToString(); }
        }

        /// <summary>
        /// Gets or sets whether email notification should be used to send notifications of strikes.
        /// </summary>
        public Boolean IsUsingEmailNotification
        {
            get
            {
                Boolean result = false;
                Boolean.TryParse(this.Settings[SettingKeys.UseEmailNotification], out result);
                return result;
            }
            set { this.Settings[SettingKeys.UseEmailNotification] = value.ToString(); }
        }

        /// <summary>
        /// Gets or sets whether or not the system should listen to the port and forward data to another connection.
        /// </summary>
        public Boolean IsForwardingData
        {
            get
            {
                Boolean result = false;
                Boolean.TryParse(this.Settings[SettingKeys.ForwardData], out result);
                return result;
            }
            set { this.Settings[SettingKeys.ForwardData] = value.ToString(); }
        }

        /// <summary>
        /// Gets or sets a boolean that indicates whether the SMTP server the program is using uses SSL.
        /// </summary>
        public Boolean IsMailServerUsingSsl
        {
            get
            {
                Boolean result = false;
                Boolean.TryParse(this.Settings[SettingKeys.MailServerUseSsl], out result);
                return result;
            }
            set { this.Settings[SettingKeys.MailServerUseSsl] = value.ToString(); }
        }
        #endregion

        #region Enum
        /// <summary>
        /// Gets or sets the method used to receive weather data.
        /// </summary>
        public DataReceptionMethod DataReceiveMethod
        {
            get
            {
                DataReceptionMethod result = DataReceptionMethod.Serial;
                try
                {
                    // Enum.Parse here is case-sensitive. A name that does not match a member, or a
                    // missing or empty value, throws, is swallowed, and Serial is returned.
                    result = (DataReceptionMethod)Enum.Parse(typeof(DataReceptionMethod), this.Settings[SettingKeys.DataReceiveMethod]);
                }
                catch { }
                return result;
            }
            set { this.Settings[SettingKeys.DataReceiveMethod] = value.ToString(); }
        }
        #endregion

        #region Int32
        public Int32 ReportServerIndex
        {
            get
            {
                Int32 result = 0;
                // Integer settings are parsed and written with the invariant culture, so the
                // stored text does not depend on the machine's regional settings. A value that
                // fails to parse reads as 0.
                Int32.TryParse(this.Settings[SettingKeys.ReportServerIndex], NumberStyles.Integer, CultureInfo.InvariantCulture, out result);
                return result;
            }
            set
            {
                this.Settings[SettingKeys.ReportServerIndex] = value.ToString(CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Gets or sets the port that should be used to connect to the mail server.
        /// </summary>
        public Int32 MailServerPort
        {
            get
            { 
                Int32 result = 0;
                Int32.TryParse(this.Settings[SettingKeys.MailServerPort], NumberStyles.Integer, CultureInfo.InvariantCulture, out result);
                return result;
            }
            set { this.Settings[SettingKeys.MailServerPort] = value.ToString(CultureInfo.InvariantCulture); }
        }
        #endregion

        #region String
        /// <summary>
        /// Gets the comma-separated list of addresses that will be forwarded to if this service is to forward data.
        /// </summary>
        public List<String> ForwardAddresses
        {
            get { return this.Settings[SettingKeys.ForwardAddresses].Split(',').Where(s => s != null).ToList(); }
            // The entries are joined as given. An entry that contains a comma would be read back
            // as two entries.
            set { this.Settings[SettingKeys.ForwardAddresses] = String.Join(",", value.ToArray()); }
        }

        /// <summary>
        /// Gets or sets the address of the device to forward data to.
        /// </summary>
        public String UdpAddress
        {
            get { return this.Settings[SettingKeys.UdpAddress]; }
            set { this.Settings[SettingKeys.UdpAddress] = value; }
        }

        /// <summary>
        /// Gets or sets the IP address of the external mail server to use for sending notification emails.
        /// </summary>
        public String MailServerAddress
        {
            get { return this.Settings[SettingKeys.MailServerAddress]; }
            set { this.Settings[SettingKeys.MailServerAddress] = value; }
        }

        /// <summary>
        /// Gets or sets the IP address to host the client connections server on.
        /// </summary>
        public String ClientConnectionsAddress
        {
            get { return this.Settings[SettingKeys.ClientConnectionsAddress]; }
            set { this.Settings[SettingKeys.ClientConnectionsAddress] = value; }
        }

        /// <summary>
        /// Gets or sets the password to administrate the program.
        /// </summary>
        public String MainPassword
        {
            get { return this.Settings[SettingKeys.MainPassword]; }
            set { this.Settings[SettingKeys.MainPassword] = value; }
        }

        /// <summary>
        /// Gets or sets the serial port that is used to receive weather data.
        /// </summary>
        public String SerialPort
        {
            get { return this.Settings[SettingKeys.SerialPort]; }
            set { this.Settings[SettingKeys.SerialPort] = value; }
        }

        /// <summary>
        /// Gets or sets the username used to login to the external SMTP server.
        /// </summary>
        public String MailServerUserName
        {
            get { return this.Settings[SettingKeys.MailServerUserName]; }
            set { this.Settings[SettingKeys.MailServerUserName] = value; }
        }

        /// <summary>
        /// Gets or sets the password for the user logging into the SMTP server.
        /// </summary>
        public String MailServerPassword
        {
            get { return this.Settings[SettingKeys.MailServerPassword]; }
            set { this.Settings[SettingKeys.MailServerPassword] = value; }
        }

        /// <summary>
        /// Gets or sets the email address that the server will masquerade as when broadcasting email alerts.
        /// </summary>
        public String MailServerSendAs
        {
            get { return this.Settings[SettingKeys.MailServerSendAs]; }
            set { this.Settings[SettingKeys.MailServerSendAs] = value; }
        }

        /// <summary>
        /// Gets or sets the directory to place archived log files in.
        /// </summary>
        public String ArchiveFolderPath
        {
            get
            {
                // Only the exact older relative value "\Datalogs" is rewritten. Any other stored
                // path, relative or not, is returned unchanged.
                String result = this.Settings[SettingKeys.ArchiveFolderPath];

                // Backwards compatibility check for the older relative path.

                if (result == "\\Datalogs")
                {
                    // The leading separator is dropped, so the folder ends up under
                    // ProgramDataDirectory.
                    return Path.Combine(ProgramDataDirectory, result.TrimStart('\\'));
                }

                return result;
            }
            set { this.Settings[SettingKeys.ArchiveFolderPath] = value; }
        }

        /// <summary>
        /// Gets or sets the option that specifies how the application should or should not check/report on updates.
        /// </summary>
        public UpdateCheckOption UpdateCheckOption
        {
            get { 
                UpdateCheckOption result = UpdateCheckOption.Never;
                try
                {
                    // UpdateCheckOption follows the same pattern as DataReceiveMethod, but the
                    // fallback here is Never. The seeded default OnHour applies only when the key
                    // holds a valid name.
                    result = (UpdateCheckOption)Enum.Parse(typeof(UpdateCheckOption), this.Settings[SettingKeys.UpdateCheckOption]);
                }
                catch { }
                return result; 
            }
            set { this.Settings[SettingKeys.UpdateCheckOption] = value.ToString(); }
        }

        /// <summary>
        /// Gets or sets the base hour that update checks are performed on.
        /// </summary>
        public Int32 UpdateCheckHour
        {
            get
            {
                Int32 result = 0;
                Int32.TryParse(this.Settings[SettingKeys.UpdateCheckHour], NumberStyles.Integer, CultureInfo.InvariantCulture, out result);
                return result;
            }
            set
            {
                // The setter clamps the hour to 0–23, so -3 is stored as 0 and 30 is stored as 23.
                // The getter does not clamp, so a value edited directly in the file is returned as
                // written.
                if (value < 0)
                {
                    value = 0;
                }
                else if (value > 23)
                {
                    value = 23;
                }
                this.Settings[SettingKeys.UpdateCheckHour] = value.ToString(CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Gets or sets whether the application distributes/receives licensing through the email group.
        /// </summary>
        public Boolean UseEmailForLicensing
        {
            get
            {
                Boolean result = false;
                Boolean.TryParse(this.Settings[SettingKeys.UseEmailForLicensing], out result);
                return result;
            }
            set
            {
                this.Settings[SettingKeys.UseEmailForLicensing] = value.ToString();
            }
        }

        /// <summary>
        /// Gets or sets the name of the email group that the program should use to distribute/receive license updates.
        /// </summary>
        public String LicenseEmailGroupName
        {
            get { return this.Settings[SettingKeys.LicenseEmailGroupName]; }
            set { this.Settings[SettingKeys.LicenseEmailGroupName] = value; }
        }

        public Boolean IsUsingGpsiNotification
        {
            get
            {
                Boolean result = false;
                Boolean.TryParse(this.Settings[SettingKeys.IsUsingGpsiNotifications], out result);
                return result;
            }
            set
            {
                this.Settings[SettingKeys.IsUsingGpsiNotifications] = value.ToString();
            }
        }

        public Int32 GpsiServerID
        {
            get
            {
                Int32 result;
                // This overload parses with the current culture, and the setter writes with the
                // current culture. Other integer settings in this class use the invariant culture.
                Int32.TryParse(this.Settings["GpsiServerID"], out result);
                return result;
            }
            set
            {
                this.Settings["GpsiServerID"] = value.ToString();
            }
        }

        public Int32 GpsiSiteId
        {
            get
            {
                Int32 result = 0;
                Int32.TryParse(this.Settings[SettingKeys.GpsiSiteId], NumberStyles.Integer, CultureInfo.InvariantCulture, out result);
                return result;
            }
            set
            {
                this.Settings[SettingKeys.GpsiSiteId] = value.ToString(CultureInfo.InvariantCulture);
            }
        }

        public String GpsiUserName
        {
            get { return this.Settings[SettingKeys.GpsiUserName]; }
            set { this.Settings[SettingKeys.GpsiUserName] = value; }
        }

        public String GpsiPassword
        {
            get { return this.Settings[SettingKeys.GpsiPassword]; }
            set { this.Settings[SettingKeys.GpsiPassword] = value; }
        }

        public Boolean IsUsingXmlToFtp
        {
            get
            {
                Boolean result = false;
                Boolean.TryParse(this.Settings[SettingKeys.IsUsingXmlToFtp], out result);
                return result;
            }
            set
            {
                this.Settings[SettingKeys.IsUsingXmlToFtp] = value.ToString();
            }
        }

        public String FtpServerAddress
        {
            get { return this.Settings[SettingKeys.FtpServerAddress]; }
            set { this.Settings[SettingKeys.FtpServerAddress] = value; }
        }

        public Int32 FtpServerPort
        {
            get
            {
                // Because TryParse overwrites result, a failed parse returns 0. An unset key still
                // reads as 21, because the constructor seeded "21".
                Int32 result = 21;
                Int32.TryParse(this.Settings[SettingKeys.FtpServerPort], NumberStyles.Integer, CultureInfo.InvariantCulture, out result);
                return result;
            }
            set { this.Settings[SettingKeys.FtpServerPort] = value.ToString(CultureInfo.InvariantCulture); }
        }

        public String FtpServerUsername
        {
            get { return this.Settings[SettingKeys.FtpServerUserName]; }
            set { this.Settings[SettingKeys.FtpServerUserName] = value; }
        }

        public String FtpServerPassword
        {
            get { return this.Settings[SettingKeys.FtpServerPassword]; }
            set { this.Settings[SettingKeys.FtpServerPassword] = value; }
        }

        public List<String> FtpSensorList
        {
            get
            {
                // Entries are separated by semicolons. Any entry that UnitReadout.IsUniqueIDValid
                // rejects is silently dropped, so the empty default yields an empty list.
                return this.Settings[SettingKeys.FtpSensorList].Split(';').Where(s => UnitReadout.IsUniqueIDValid(s)).ToList();
            }
            // The setter stores entries without validating them. Entries the getter's filter
            // rejects are kept in the file but never returned when the property is read.
            set { this.Settings[SettingKeys.FtpSensorList] = String.Join(";", value.ToArray()); }
        }

        public Int32 FtpUploadInterval
        {
            get
            {
                // As with FtpServerPort, a failed parse leaves result at 0 rather than this
                // initial 5. The seeded string "0" also reads as 0.
                Int32 result = 5;
                Int32.TryParse(this.Settings[SettingKeys.FtpUploadInterval], NumberStyles.Integer, CultureInfo.InvariantCulture, out result);
                return result;
            }
            set { this.Settings[SettingKeys.FtpUploadInterval] = value.ToString(CultureInfo.InvariantCulture); }
        }

        public Boolean IsUsingAlertSounds
        {
            get
            {
                Boolean result = false;
                Boolean.TryParse(this.Settings[SettingKeys.IsUsingAlertSounds], out result);
                return result;
            }
            set
            {
                this.Settings[SettingKeys.IsUsingAlertSounds] = value.ToString();
            }
        }

        public Boolean LicenseAutoRenewal
        {
            get
            {
                Boolean result;
                Boolean.TryParse(this.Settings[SettingKeys.LicenseAutoRenewal], out result);
                return result;
            }
            set { this.Settings[SettingKeys.LicenseAutoRenewal] = value.ToString(); }
        }

        public String LicenseAutoRenewalAccountId
        {
            get { return this.Settings[SettingKeys.LicenseAutoRenewalAccountId]; }
            set { this.Settings[SettingKeys.LicenseAutoRenewalAccountId] = value; }
        }

        /// <summary>
        /// Gets or sets the sound and its parameters that normal levels alert has and will play.
        /// </summary>
        public AlertSound AllClearSoundParams
        {
            get
            {
                // The value must split into at least four fields, or indexing throws
                // IndexOutOfRangeException. A file path that contains a comma shifts the later
                // fields and makes the parses below fail.
                String[] parts = this.Settings[SettingKeys.AllClearSoundParams].Split(',');

                AlertSound result = new AlertSound();
                result.Alert = LightningAlert.AllClear;
                // Boolean.Parse and Int32.Parse throw FormatException on bad text. Unlike the
                // other getters, a malformed stored value surfaces as an exception to the caller.
                result.IsEnabled = Boolean.Parse(parts[0]);
                result.SoundFileUri = null;

                // An empty path field leaves SoundFileUri null, which is how "no sound file"
                // round-trips through the setter.
                if (String.IsNullOrEmpty(parts[1]) == false)
                {
                    // Path.GetFullPath makes a relative name absolute, so the Uri constructor with
                    // UriKind.Absolute accepts it. For example, "redalert.wav" becomes a file Uri
                    // under the current directory.
                    result.SoundFileUri = new Uri(Path.GetFullPath(parts[1]), UriKind.Absolute);
                }

                result.RepeatIndefinitely = Boolean.Parse(parts[2]);
                // Int32.Parse here uses the current culture, and the setter's
                // RepeatCount.ToString() also uses the current culture.
                result.RepeatCount = Int32.Parse(parts[3]);

                return result;
            }
            set
            {
                String boolText = value.IsEnabled.ToString();
                // LocalPath writes the absolute file path. After one save, a relative default such
                // as "warning.wav" is stored as its full path.
                String fileText = (value.SoundFileUri == null) ? String.Empty : value.SoundFileUri.LocalPath;
                String infBoolText = value.RepeatIndefinitely.ToString();
                String restartText = value.RepeatCount.ToString();

                // The field order must match the getter's indexes 0 to 3: enabled, path,
                // repeat-indefinitely, count.
                String result = String.Join(",", new String[] { boolText, fileText, infBoolText, restartText });

                this.Settings[SettingKeys.AllClearSoundParams] = result;
            }
        }

        /// <summary>
        /// Gets or sets the sound and its parameters that warnings alert has and will play.
        /// </summary>
        public AlertSound WarningSoundParams
        {
            get
            {
                // This getter parses the same four fields the same way as AllClearSoundParams.
                // Only the key and the LightningAlert value it stamps on the result differ.
                String[] parts = this.Settings[SettingKeys.WarningSoundParams].Split(',');

                AlertSound result = new AlertSound();
                result.Alert = LightningAlert.Warning;
                result.IsEnabled = Boolean.Parse(parts[0]);
                result.SoundFileUri = null;

                if (String.IsNullOrEmpty(parts[1]) == false)
                {
                    result.SoundFileUri = new Uri(Path.GetFullPath(parts[1]), UriKind.Absolute);
                }

                result.RepeatIndefinitely = Boolean.Parse(parts[2]);
                result.RepeatCount = Int32.Parse(parts[3]);

                return result;
            }
            set
            {
                String boolText = value.IsEnabled.ToString();
                String fileText = (value.SoundFileUri == null) ? String.Empty : value.SoundFileUri.LocalPath;
                String infBoolText = value.RepeatIndefinitely.ToString();
                String restartText = value.RepeatCount.ToString();

                String result = String.Join(",", new String[] { boolText, fileText, infBoolText, restartText });

                this.Settings[SettingKeys.WarningSoundParams] = result;
            }
        }

        /// <summary>
        /// Gets or sets the sound and parameters that red alert will play.
        /// </summary>
        public AlertSound RedAlertSoundParams
        {
            get
            {
                // This getter parses the same four fields as the other two alert-sound getters,
                // tagged with LightningAlert.RedAlert.
                String[] parts = this.Settings[SettingKeys.RedAlertSoundParams].Split(',');

                AlertSound result = new AlertSound();
                result.Alert = LightningAlert.RedAlert;
                result.IsEnabled = Boolean.Parse(parts[0]);
                result.SoundFileUri = null;

                if (String.IsNullOrEmpty(parts[1]) == false)
                {
                    result.SoundFileUri = new Uri(Path.GetFullPath(parts[1]), UriKind.Absolute);
                }

                result.RepeatIndefinitely = Boolean.Parse(parts[2]);
                result.RepeatCount = Int32.Parse(parts[3]);

                return result;
            }
            set
            {
                String boolText = value.IsEnabled.ToString();
                String fileText = (value.SoundFileUri == null) ? String.Empty : value.SoundFileUri.LocalPath;
                String infBoolText = value.RepeatIndefinitely.ToString();
                String restartText = value.RepeatCount.ToString();

                String result = String.Join(",", new String[] { boolText, fileText, infBoolText, restartText });

                this.Settings[SettingKeys.RedAlertSoundParams] = result;
            }
        }

        public String SensorSortProperty
        {
            get { return this.Settings[SettingKeys.SensorSortProperty]; }
            set { this.Settings[SettingKeys.SensorSortProperty] = value; }
        }

        public String SensorSortDirection
        {
            get { return this.Settings[SettingKeys.SensorSortDirection]; }
            set { this.Settings[SettingKeys.SensorSortDirection] = value; }
        }

        /// <summary>
        /// Gets or sets a boolean that indicates whether or not recipients of alert emails should be hidden from the recipients of the same email.
        /// </summary>
        public Boolean HideEmailRecipients
        {
            get
            {
                Boolean result;
                Boolean.TryParse(this.Settings[SettingKeys.HideEmailRecipients], out result);
                return result;
            }
            set { this.Settings[SettingKeys.HideEmailRecipients] = value.ToString(); }
        }

        public SoundTimeAllowance SoundTimeAllowance
        {
            get
            {
                // At least three comma-separated fields are required, or indexing throws.
                String[] parts = this.Settings["SoundTimeAllowance"].Split(',');
                SoundTimeAllowance result = new SoundTimeAllowance();
                result.StartHour = Int32.Parse(parts[0]);
                result.EndHour = Int32.Parse(parts[1]);

                // The third field must hold at least seven characters, or parts[2][i] throws.
                // Character i maps to (DayOfWeek)i, with Sunday as 0. For example, "8,20,0111110"
                // gives hours 8 to 20 on Monday through Friday.
                for (Int32 i = 0; i < 7; i++)
                {
                    // Any character other than '1' leaves that day out, rather than throwing.
                    if (parts[2][i] == '1')
                    {
                        result.Days.Add((DayOfWeek)i);
                    }
                }

                return result;
            }
            set
            {
                string startHourString = value.StartHour.ToString();
                string endHourString = value.EndHour.ToString();
                // Each day starts as '0', and the checks below set the flag at the index equal to
                // that day's DayOfWeek value. This keeps the order the getter expects.
                char[] daysArray = "0000000".ToCharArray();
                if (value.Days.Contains(System.DayOfWeek.Sunday))
                {
                    daysArray[0] = '1';
                }
                if (value.Days.Contains(System.DayOfWeek.Monday))
                {
                    daysArray[1] = '1';
                }
                if (value.Days.Contains(System.DayOfWeek.Tuesday))
                {
                    daysArray[2] = '1';
                }
                if (value.Days.Contains(System.DayOfWeek.Wednesday))
                {
                    daysArray[3] = '1';
                }
                if (value.Days.Contains(System.DayOfWeek.Thursday))
                {
                    daysArray[4] = '1';
                }
                if (value.Days.Contains(System.DayOfWeek.Friday))
                {
                    daysArray[5] = '1';
                }
                if (value.Days.Contains(System.DayOfWeek.Saturday))
                {
                    daysArray[6] = '1';
                }
                string daysString = new string(daysArray);

                // Hours are written with the current culture's ToString, and the getter reads them
                // back with Int32.Parse in the current culture.
                this.Settings["SoundTimeAllowance"] = String.Join(",", new string[]{startHourString, endHourString, daysString });
            }
        }

        public string GpsiUniqueID
        {
            get { return this.Settings["GpsiUniqueID"]; }
            set { this.Settings["GpsiUniqueID"] = value; }
        }

        public Boolean IsUsingEzGoNotification
        {
            get 
            {
                Boolean result;
                Boolean.TryParse(this.Settings["IsUsingEzGoNotification"], out result);
                return result;
            }
            set { this.Settings["IsUsingEzGoNotification"] = value.ToString(); }
        }

        public Int32 EzGoSiteID
        {
            get
            {
                Int32 result;
                // An unset or unparsable value reads as 0, since TryParse sets result to 0 on
                // failure.
                Int32.TryParse(this.Settings["EzGoSiteID"], NumberStyles.Integer, CultureInfo.InvariantCulture, out result);
                return result;
            }
            set { this.Settings["EzGoSiteID"] = value.ToString(CultureInfo.InvariantCulture); }
        }

        public String EzGoUserName
        {
            get { return this.Settings["EzGoUserName"]; }
            set { this.Settings["EzGoUserName"] = value; }
        }

        public String EzGoPassword
        {
            get { return this.Settings["EzGoPassword"]; }
            set { this.Settings["EzGoPassword"] = value; }
        }

        public String EzGoUniqueID
        {
            get { return this.Settings["EzGoUniqueID"]; }
            set { this.Settings["EzGoUniqueID"] = value;  }
        }

        public Boolean SendEmailsAsHtml
        {
            get 
            {
                Boolean result;
                Boolean.TryParse(this.Settings["SendEmailsAsHtml"], out result);
                return result;
            }
            set { this.Settings["SendEmailsAsHtml"] = value.ToString(); }
        }
        #endregion

        #endregion

        #region Static Properties
        /// <summary>
        /// Gets or sets the default, application instance of BeltaBexConfiguration.
        /// </summary>
        public static BeltaBexConfiguration Default { get; private set; }
        #endregion

        #endregion

        #region Enumerated Types
        /// <summary>
        /// Maps each typed setting to its key string in the ini file. Renaming a constant's value
        /// orphans the value stored under the old key, and the setting reads its seeded default
        /// instead.
        /// </summary>
        private static class SettingKeys
        {
            public const String LockSensitiveOperations = "[LOCKSENSITIVEOPS]";
            public const String MainPassword = "[MAINPASSWORD]";
            public const String ArchiveFolderPath = "[ARCHIVEFOLDERPATH]";
            public const String DataReceiveMethod = "[DATARECEIVEMETHOD]";
            public const String SerialPort = "[SERIALPORT]";
            public const String UdpAddress = "[UDPADDRESS]";
            public const String ForwardData = "[FORWARDDATA]";
            public const String ForwardAddresses = "[FORDWARDADDRESSES]";
            public const String ReportToLanleDor = "[REPORTTOLANLEDOR]";
            public const String ReportServerIndex = "[REPORTSERVERINDEX]";
            public const String ClientConnectionsAddress = "[CLIENTCONNECTIONSADDRESS]";
            public const String UseEmailNotification = "[USEEMAILNOTIFICATION]";
            public const String MailServerAddress = "[MAILSERVERADDRESS]";
            public const String MailServerPort = "[MAILSERVERPORT]";
            public const String MailServerUserName = "[MAILSERVERUSERNAME]";
            public const String MailServerPassword = "[MAILSERVERPASSWORD]";
            public const String MailServerUseSsl = "[MAILSERVERUSESSL]";
            public const String MailServerSendAs = "[MAILSERVERSENDAS]";
            public const String UpdateCheckOption = "[UPDATECHECKOPTION]";
            public const String UpdateCheckHour = "[UPDATECHECKHOUR]";
            public const String UseEmailForLicensing = "[USEEMAILFORLICENSING]";
            public const String LicenseEmailGroupName = "[LICENSEEMAILGROUPNAME]";
            public const String IsUsingGpsiNotifications = "[ISUSINGGPSINOTIFICATIONS]";
            public const String GpsiSiteId = "[GPSISITEID]";
            public const String GpsiUserName = "[GPSIUSERNAME]";
            public const String GpsiPassword = "[GPSIPASSWORD]";
            public const String IsUsingXmlToFtp = "[ISUSINGXMLTOFTP]";
            public const String FtpServerAddress = "[FTPSERVERADDRESS]";
            public const String FtpServerPort = "[FTPSERVERPORT]";
            public const String FtpServerUserName = "[FTPSERVERUSERNAME]";
            public const String FtpServerPassword = "[FTPSERVERPASSWORD]";
            public const String FtpSensorList = "[FTPSENSORLIST]";
            public const String FtpUploadInterval = "[FTPUPLOADINTERVAL]";
            public const String IsUsingAlertSounds = "[ISUSINGALERTSOUNDS]";
            public const String LicenseAutoRenewal = "[LICENSEAUTORENEWAL]";
            public const String LicenseAutoRenewalAccountId = "[LICENSEAUTORENEWALACCOUNTID]";
            public const String StoreArchivesInRootFolder = "[STOREARCHIVESINROOTFOLDER]";
            public const String AllClearSoundParams = "[ALLCLEARSOUNDPARAMS]";
            public const String WarningSoundParams = "[WARNINGSOUNDPARAMS]";
            public const String RedAlertSoundParams = "[REDALERTSOUNDPARAMS]";
            public const String SensorSortProperty = "[SENSORSORTPROPERTY]";
            public const String SensorSortDirection = "[SENSORSORTDIRECTION]";
            public const String HideEmailRecipients = "[HIDEEMAILRECIPIENTS]";
        }
        #endregion
    }
}
