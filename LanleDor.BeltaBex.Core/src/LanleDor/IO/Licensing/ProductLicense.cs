/*
 * Reads a product license key from a file, takes expiry and feature flags from fixed character
 * positions in the key, and checks the license on a timer. ProductLicense creates the file with
 * DefaultKey when it is missing and reads it otherwise, then Load parses the key through FromKey;
 * ChangeKey writes the file and then reloads. ProductLicenseMonitor holds one static License that
 * must be set before Start, and each hourly tick runs PerformLicenseCheck. That check tries
 * auto-renewal when expiry or a warning day is reached and raises the expiry event at most once
 * per process and each warning day at most once.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace LanleDor.IO.Licensing
{
    /// <summary>
    /// Represents the argument data associated with a License event.
    /// </summary>
    public sealed class LicenseEventArgs : EventArgs
    {
        private ProductLicense license;

        public LicenseEventArgs(ProductLicense license)
        {
            this.license = license;
        }

        /// <summary>
        /// A reference to the associated ProductLicense.
        /// </summary>
        public ProductLicense License
        {
            get { return license; }
        }
    }

    public sealed class ProductLicense
    {
        /// <summary>
        /// Written to a new license file and treated the same as a null or empty key by FromKey.
        /// </summary>
        public const string DefaultKey = "0000-0000-0000-0000";
        /// <summary>
        /// Lets only one FromKey parse change the license properties at a time.
        /// </summary>
        private readonly object Synchronizer = new object();

        /// <summary>
        /// Accepts exactly four groups of four uppercase hex digits joined by hyphens; lowercase
        /// fails, and neither Load nor ChangeKey calls this.
        /// </summary>
        public static bool IsKeyValid(string key)
        {
            string pattern = @"^[A-F0-9]{4}-[A-F0-9]{4}-[A-F0-9]{4}-[A-F0-9]{4}$";
            return Regex.IsMatch(key, pattern);
        }
        
        public string Key { get; private set; }
        public bool IsLoaded { get; private set; }
        public bool IsExpired
        {
            get 
            {
                // An indefinite license never expires; otherwise zero days left counts as expired.
                if (this.IsIndefinite)
                    return false;

                return GetDaysUntilExpire() <= 0;
            }
        }
        public bool IsIndefinite { get; private set; }
        
        public bool IsAtWarningInterval
        {
            get
            {
                if (this.IsIndefinite)
                    return false;

                var daysLeft = this.GetDaysUntilExpire();
                using (var reader = new StringReader(LanleDor.BeltaBex.Core.Properties.Resources.licensewarnings))
                {
                    while (reader.Peek() != -1)
                    {
                        var warningInterval = int.Parse(reader.ReadLine(), CultureInfo.InvariantCulture);
                        if (warningInterval == daysLeft)
                            return true;
                    }
                }

                return false;
            }
        }
        public DateTime ExpirationDate { get; private set; }

        public short SensorsAllowed { get; private set; }
        public bool IsXmlAllowed { get; private set; }
        public bool IsWebClientsAllowed { get; private set; }
        public bool IsAudioAlertsAllowed { get; private set; }
        public bool IsXmlToFtpAllowed { get; private set; }

        public string LicenseFilePath { get; private set; }

        public ProductLicense(string licenseFilePath)
        {
            string licenseKey = DefaultKey;
            LicenseFilePath = licenseFilePath;

            // -- Check current license.
            if (!File.Exists(LicenseFilePath))
            {
                // A missing file gets DefaultKey written in UTF-16, the same encoding used when
                // the file is read back.
                try
                {
                    File.WriteAllText(LicenseFilePath, licenseKey, Encoding.Unicode);
                }
                catch (UnauthorizedAccessException ex)
                {
                    // Only access errors are rewrapped with the path; other I/O exceptions
                    // propagate unchanged.
                    throw new UnauthorizedAccessException(string.Format("Cannot create default license. User is not authorized to access the file at '{0}'.", LicenseFilePath), ex);
                }
            }
            else
            {
                try
                {
                    licenseKey = File.ReadAllText(LicenseFilePath, Encoding.Unicode);
                } 
                catch (UnauthorizedAccessException ex)
                {
                    throw new UnauthorizedAccessException(string.Format("Cannot read license. User is not authorized to access the file at '{0}'.", LicenseFilePath), ex);
                } 
            }

            // -- Attempt to load the license.
            this.Load(licenseKey);
        }

        /// <summary>
        /// Loads the specified 16 character hexadecimal BeltaBex license key.
        /// </summary>
        /// <param name="key">The 16 character BeltaBex license key.</param>
        public void Load(string key)
        {
            // IsLoaded stays false when FromKey throws, for example on a key too short to index,
            // while Key already holds the new value; ChangeKey has already saved the key to disk
            // before calling this.
            this.IsLoaded = false;
            this.Key = key;
            this.FromKey(key);
            this.IsLoaded = true;
        }

        /// <summary>
        /// Change the key for the current ProductLicense.
        /// </summary>
        /// <param name="newKey">The new value of the key.</param>
        public void ChangeKey(string newKey)
        {
            // -- Set the new license key (overwrite current).
            File.WriteAllText(LicenseFilePath, newKey, Encoding.Unicode);

            // -- Load the current license.
            this.Load(newKey);
        }

        /// <summary>
        /// Parses key setting license properties
        /// </summary>
        /// <param name="key">16 character hexadecimal key</param>
        private void FromKey(string key)
        {
            // Both a null or empty key and DefaultKey produce the default license.
            lock (this.Synchronizer)
            {
                if (string.IsNullOrEmpty(key) || key.Equals(ProductLicense.DefaultKey))
                {
                    this.SetLicenseToDefault();
                    return;
                }

                this.IsIndefinite = IsKeyIndefinite(key);
                if (!this.IsIndefinite)
                {
                    var year = this.GetExpirationYearFromKey(key);
                    var month = this.GetExpirationMonthFromKey(key);
                    var day = this.GetExpirationDayFromKey(key);

                    try
                    {
                        // Date parts the DateTime constructor rejects, such as month 0 or day 31
                        // in a 30-day month, are reported, and SetLicenseToDefault then marks the
                        // license indefinite.
                        this.ExpirationDate = new DateTime(year, month, day);
                    }
                    catch (ArgumentOutOfRangeException ex)
                    {
                        LanleDor.Diagnostics.ErrorReporting.Report(ex);
                        this.SetLicenseToDefault();
                    }
                }

                // -- Check if the license is valid.
                if (this.IsExpired)
                {
                    // An expired license is limited to one sensor with every optional feature off.
                    this.SensorsAllowed = 1;
                    this.IsXmlAllowed = false;
                    this.IsWebClientsAllowed = false;
                    this.IsAudioAlertsAllowed = false;
                    this.IsXmlToFtpAllowed = false;
                }
                else
                {
                    // A license that is not expired takes its sensor count and feature flags from
                    // the key.
                    this.SensorsAllowed = this.GetNumberOfSensorsAllowed(key);
                    this.IsXmlAllowed = this.GetIsXmlAllowed(key);
                    this.IsWebClientsAllowed = this.GetIsWebClientsAllowed(key);
                    this.IsAudioAlertsAllowed = this.GetIsAudioAlertsAllowed(key);
                    this.IsXmlToFtpAllowed = this.GetIsXmlToFtpAllowed(key);
                }
            }
        }

        private void SetLicenseToDefault()
        {
            // ExpirationDate is left as it was; marking the license indefinite is what stops it
            // from counting as expired.
            this.IsIndefinite = true;
            this.SensorsAllowed = 1;
            this.IsXmlAllowed = false;
            this.IsWebClientsAllowed = false;
            this.IsAudioAlertsAllowed = false;
            this.IsXmlToFtpAllowed = false;
        }

        /// <summary>
        /// Returns the number of days until expiration.
        /// </summary>
        /// <returns>The number of days until expiration.</returns>
        public int GetDaysUntilExpire()
        {
            // Returns 0 for an indefinite or past expiry; otherwise whole days left plus one, so
            // 2.5 days left gives 2 + 1 = 3.
            if (this.IsIndefinite || !(this.ExpirationDate > DateTime.Now))
                return 0;

            return this.ExpirationDate.Subtract(DateTime.Now).Days + 1;
        }
        
        //
        // -- Key decoding logic
        //
        private bool IsKeyIndefinite(string key)
        {
            // A leading 'A' makes the license indefinite, and the date characters are then
            // ignored.
            return key[0] == 'A';
        }

        private short GetExpirationYearFromKey(string key)
        {
            Int32 value = 0;
            var byteBuilder = new StringBuilder(3);
            // The characters at indexes 6, 3 and 8 are read together as one hex number; a failed
            // parse or zero gives 2000.
            byteBuilder.Append(key[6]);
            byteBuilder.Append(key[3]);
            byteBuilder.Append(key[8]);
            Int32.TryParse(byteBuilder.ToString(), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value);
            return (Int16)(value > 0 ? value : 2000);
        }

        private byte GetExpirationMonthFromKey(string key)
        {
            var value = 0;
            // A single hex character at index 18; a non-hex character gives 12, while a value of 0
            // or above 12 passes through and fails in the DateTime constructor.
            if (Int32.TryParse(key[18].ToString(), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value))
                return (byte)value;
            else
                return 12;
        }

        private byte GetExpirationDayFromKey(string key)
        {
            var value = (byte)0;
            var byteBuilder = new StringBuilder(2);
            // The characters at indexes 11 and 2 form a hex byte; zero or a failed parse gives 31.
            byteBuilder.Append(key[11]);
            byteBuilder.Append(key[2]);
            if (Byte.TryParse(byteBuilder.ToString(), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value))
                return value > 0 ? value : (byte)31;
            else
                return 31;
        }

        private short GetNumberOfSensorsAllowed(string key)
        {
            try
            {
                short value = 0;
                var chars = new StringBuilder(3);
                // The characters at indexes 15, 1 and 7 are read as hex, and a failed parse leaves
                // 0; an index outside the key is caught and also returns 0.
                chars.Append(key[15]);
                chars.Append(key[1]);
                chars.Append(key[7]);
                Int16.TryParse(chars.ToString(), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value);
                return value;
            }
            catch { return 0; }
        }

        private bool GetIsXmlAllowed(string key)
        {
            // Each feature flag is on only when the character at its fixed index equals one
            // specific uppercase letter.
            return key[10] == 'D';
        }

        private bool GetIsWebClientsAllowed(string key)
        {
            return key[16] == 'B';
        }

        private bool GetIsAudioAlertsAllowed(string key)
        {
            return key[5] == 'C';
        }

        private bool GetIsXmlToFtpAllowed(string key)
        {
            return key[17] == 'E';
        }
    }

    /// <summary>
    /// Static, so its timer, License, notification history and events are shared by the whole
    /// process.
    /// </summary>
    public static class ProductLicenseMonitor
    {
        public static event LicenseEventHandler LicenseExpired;
        public static event LicenseEventHandler LicenseAtWarningInterval;
        public static event LicenseEventHandler LicenseCheckPerformed;
        public static event LicenseEventHandler LicenseAutoRenewed;

        /// <summary>
        /// One hour in milliseconds, the unit System.Timers.Timer uses.
        /// </summary>
        private const double DefaultCheckInterval = 1000.0 * 60.0 * 60.0;      // every hour.
        private static System.Timers.Timer licenseCheckTimer;
        /// <summary>
        /// Days-left values already announced; nothing in this class clears it, so each warning day
        /// is raised once.
        /// </summary>
        private static List<int> intervalsUserNotifiedOf;
        /// <summary>
        /// Set when the expiry event is raised and never reset here, so expiry is announced once
        /// per process.
        /// </summary>
        private static bool isUserWarnedOfExpiration;

        static ProductLicenseMonitor()
        {
            ProductLicenseMonitor.licenseCheckTimer = new System.Timers.Timer();
            ProductLicenseMonitor.intervalsUserNotifiedOf = new List<int>();
            ProductLicenseMonitor.isUserWarnedOfExpiration = false;

            // The handler is attached and the interval is set here, but the timer only runs after
            // Start.
            ProductLicenseMonitor.licenseCheckTimer.Elapsed += new System.Timers.ElapsedEventHandler(licenseCheckTimer_Elapsed);
            ProductLicenseMonitor.Interval = DefaultCheckInterval;
        }

        private static void licenseCheckTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Errors from a tick are reported here rather than rethrown, so a failed check does
            // not stop later ticks.
            try        
            {
                ProductLicenseMonitor.PerformLicenseCheck();     
            }
            catch (Exception ex)
            {
                LanleDor.Diagnostics.ErrorReporting.GetResponse(ex, false, true, "Other", "Normal");
            }
        }
        
        public static void PerformLicenseCheck()
        {
            // Locks the License instance, so a null License throws, and concurrent manual and
            // timer checks run one at a time.
            lock (ProductLicenseMonitor.License)
            {
                // -- Check for expiration.
                if (ProductLicenseMonitor.RequiresLicenseExpirationNotification)
                {
                    // -- Check for Auto-Renew.
                    if (ProductLicenseMonitor.IsAutoRenewAvailable)
                    {
                        // -- Attempt to renew the license
                        if (ProductLicenseMonitor.RenewLicense())
                        {
                            // A successful renewal raises only AutoRenewed; the expiry and warning
                            // notifications are skipped for this check.
                            ProductLicenseMonitor.OnLicenseAutoRenewed(new LicenseEventArgs(ProductLicenseMonitor.License));
                        }
                        else
                        {
                            ProductLicenseMonitor.RaiseLicenseExpirationNotification();
                        }
                    }
                    else
                    {
                        ProductLicenseMonitor.RaiseLicenseExpirationNotification();
                    }
                }
                else
                {
                    // CheckPerformed is raised only when neither expiry nor a warning day applies.
                    OnLicenseCheckPerformed(new LicenseEventArgs(ProductLicenseMonitor.License));
                }
            }
        }

        public static bool RenewLicense()
        {
            var renewed = false;
            if (ProductLicenseMonitor.LicenseService != null)
            {
                // AutoRenewalAccountID must be in GUID format, otherwise the Guid constructor
                // throws; service errors propagate to the caller.
                var newKey = ProductLicenseMonitor.LicenseService.GetLicenseKey(new Guid(ProductLicenseMonitor.AutoRenewalAccountID));

                // A key that is empty or equal to the current one is not treated as a renewal, and
                // the new key is saved without format validation.
                if (!string.IsNullOrEmpty(newKey) && newKey != ProductLicenseMonitor.License.Key)
                {
                    ProductLicenseMonitor.License.ChangeKey(newKey);
                    renewed = true;
                }
            }

            return renewed;
        }

        private static void RaiseLicenseExpirationNotification()
        {
            // When the license is already expired and warned, the warning branch can still run on
            // a matching day count.
            if (ProductLicenseMonitor.License.IsExpired && !ProductLicenseMonitor.isUserWarnedOfExpiration)
            {
                ProductLicenseMonitor.isUserWarnedOfExpiration = true;
                ProductLicenseMonitor.OnLicenseExpired(new LicenseEventArgs(ProductLicenseMonitor.License));
            }
            else if (ProductLicenseMonitor.License.IsAtWarningInterval)
            {
                var daysLeft = ProductLicenseMonitor.License.GetDaysUntilExpire();
                if (!ProductLicenseMonitor.intervalsUserNotifiedOf.Contains(daysLeft))
                {
                    ProductLicenseMonitor.intervalsUserNotifiedOf.Add(daysLeft);
                    ProductLicenseMonitor.OnLicenseAtWarningInterval(new LicenseEventArgs(ProductLicenseMonitor.License));
                }
            }
        }

        public static double Interval
        {
            // Milliseconds; changing it also affects a running timer.
            get { return ProductLicenseMonitor.licenseCheckTimer.Interval; }
            set { ProductLicenseMonitor.licenseCheckTimer.Interval = value; }
        }

        public static ProductLicense License { get; set; }

        private static bool RequiresLicenseExpirationNotification
        {
            get
            {
                return (ProductLicenseMonitor.License.IsExpired || ProductLicenseMonitor.License.IsAtWarningInterval);
            }
        }

        public static bool AutoRenew { get; set; }
        public static string AutoRenewalAccountID { get; set; }
        private static bool IsAutoRenewAvailable
        {
            get
            {
                return ProductLicenseMonitor.AutoRenew && !string.IsNullOrEmpty(ProductLicenseMonitor.AutoRenewalAccountID);
            }
        }

        public static LanleDor.BeltaBex.Core.Net.ILicenseService LicenseService { get; set; }

        public static void Start()
        {
            ProductLicenseMonitor.Start(false);
        }

        public static void Start(bool performCheck)
        {
            if (License != null)
            {
                // With performCheck set, the first check runs on the calling thread before the
                // timer starts.
                if (performCheck)
                    ProductLicenseMonitor.PerformLicenseCheck();
                ProductLicenseMonitor.licenseCheckTimer.Start();
            }
            else
                throw new ArgumentNullException("The ProductLicense cannot be null.");
        }
        
        public static void Stop()
        {
            ProductLicenseMonitor.licenseCheckTimer.Stop();
        }

        private static void OnLicenseExpired(LicenseEventArgs e)
        {
            // Static events have no instance, so handlers receive a null sender and the license in
            // the event args.
            if (LicenseExpired != null)
                LicenseExpired(null, e);
        }
        private static void OnLicenseAtWarningInterval(LicenseEventArgs e)
        {
            if (LicenseAtWarningInterval != null)
                LicenseAtWarningInterval(null, e);
        }
        private static void OnLicenseCheckPerformed(LicenseEventArgs e)
        {
            if (LicenseCheckPerformed != null)
                LicenseCheckPerformed(null, e);
        }
        private static void OnLicenseAutoRenewed(LicenseEventArgs e)
        {
            if (LicenseAutoRenewed != null)
                LicenseAutoRenewed(null, e);
        }
    }
}
