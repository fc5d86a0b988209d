/*
 * Pushes the group's required lightning alert to the E-Z-GO API as a JSON POST, and records it as
 * notified when the API answers with status OK. EnsureNotifications maps RedAlert or AllClear to a
 * status word. It builds a body holding the site ID, that word and the start time of the latest
 * red alert, then posts it with the group's credentials to the endpoint read from the application
 * settings. Timed-out posts are sent again at once, up to five attempts; any other failure is
 * reported and ends the call.
 */
using System;
using System.Configuration;
using System.IO;
using System.Net;
using Diagnostics = LanleDor.Diagnostics;
using Sensors = LanleDor.Sensors;

namespace LanleDor.BeltaBex.Core.EzGo
{
    /// <summary>
    /// Represents the group of E-Z-GO reflector sites that are being managed by BeltaBex.
    /// </summary>
    public class EzGoAlertGroup : AlertGroup
    {
        /// <summary>
        /// Start time sent in every post. It is replaced with the current UTC time whenever a red
        /// alert is posted, so an all-clear carries the time of this instance's latest red alert,
        /// or the construction time if none was posted.
        /// </summary>
        private DateTime timestamp = DateTime.Now;

        #region Constructors

        public EzGoAlertGroup(string groupName, int siteID, ICredentials credentials)
            : base(groupName)
        {
            SiteID = siteID;
            Credentials = credentials;
        }

        #endregion

        #region Methods

        protected override void EnsureNotifications()
        {
            if (RequiredLightningAlertNotification != null)
            {
                // Stays empty for alert values other than RedAlert and AllClear, which makes the
                // method return without posting.
                string alert = string.Empty;

                switch (RequiredLightningAlertNotification)
                {
                    case Sensors.LightningAlert.RedAlert:
                        alert = @"redalert";
                        break;
                    case Sensors.LightningAlert.AllClear:
                        alert = @"allclear";
                        break;
                }

                if (string.IsNullOrEmpty(alert))
                {
                    return;
                }

                bool tryAgain = true;
                int consecutiveTimeouts = 0;
                // Read once per call, so every retry in the loop posts to the same address.
                string url = ConfigurationManager.AppSettings["EzGoApiEndpoint"];

                do
                {
                    // A fresh request is built on every pass because an HttpWebRequest can be sent
                    // only once; the timeout is in milliseconds, so each attempt waits up to ten
                    // seconds.
                    HttpWebRequest postJson = (HttpWebRequest)WebRequest.Create(url);
                    postJson.Credentials = Credentials;
                    postJson.Method = @"POST";
                    postJson.Timeout = 10000;
                    postJson.ContentType = @"application/json";

                    // Set inside the loop, so a red alert retried after a timeout carries the time
                    // of the latest attempt.
                    if (alert == @"redalert")
                    {
                        this.timestamp = DateTime.Now.ToUniversalTime();
                    }

                    try
                    {
                        using (Stream requestStream = postJson.GetRequestStream())
                        {
                            // Disposing the writer flushes and closes the request stream, so the
                            // body is complete before GetResponse is called.
                            using (StreamWriter writer = new StreamWriter(requestStream))
                            {
                                // Example: site 42 with a red alert gives
                                // {"site_id":42,"status":"redalert","alert_start_utc":"...Z"} with
                                // milliseconds in the time. No escaping is needed because the site
                                // ID is an int and the status is one of two fixed words.
                                string content =
                                    @"{" +
                                    string.Format(@"""site_id"":{0},", SiteID) +
                                    @"""status"":""" + alert + @"""," +
                                    string.Format(@"""alert_start_utc"":""{0:yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'fff'Z'}""", this.timestamp) +
                                    @"}";
                                writer.Write(content);
                            }
                        }

                        using (HttpWebResponse jsonResponse = (HttpWebResponse)postJson.GetResponse())
                        {
                            // A non-200 success status is reported and not retried, leaving the
                            // alert unnotified; only timeouts are retried.
                            if (jsonResponse.StatusCode == HttpStatusCode.OK)
                            {
                                LastLightningAlertNotified = RequiredLightningAlertNotification.Value;

                                tryAgain = false;
                            }
                            else
                            {
                                Diagnostics.ErrorReporting.Report(new Exception(string.Format("Unable to send E-Z-GO alert. Received response status of '{0}'.", jsonResponse.StatusCode)));
                                tryAgain = false;
                            }
                        }
                    }
                    catch (WebException webException)
                    {
                        // An error status's response is released; timeouts have none.
                        webException.Response?.Dispose();
                        // Same timeout handling as the GPSI group: recognised by the exception's
                        // status, with at most five consecutive timeouts.
                        if (webException.Status == WebExceptionStatus.Timeout)
                        {
                            // The counter is never reset, since any other outcome ends the loop.
                            // Four timeouts lead to a fifth post; the fifth timeout stops the loop
                            // and is reported, so at most five posts are made.
                            if (++consecutiveTimeouts >= 5)
                            {
                                tryAgain = false;
                                Diagnostics.ErrorReporting.Report(webException);
                            }
                        }
                        else
                        {
                            Diagnostics.ErrorReporting.Report(webException);
                            tryAgain = false;
                        }
                    }
                } while (tryAgain);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the site ID registered with E-Z-GO.
        /// </summary>
        public int SiteID { get; set; }

        /// <summary>
        /// Gets the LanleDor system credentials.
        /// </summary>
        public ICredentials Credentials { get; set; }

        #endregion
    }
}
