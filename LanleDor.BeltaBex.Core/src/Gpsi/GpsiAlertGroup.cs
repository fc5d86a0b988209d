/*
 * Tells a GPSI site the group's required lightning alert with a bodyless PUT whose URL ends in the
 * site ID and True for RedAlert or False for AllClear. The site confirms by returning XML whose
 * first element named string holds a status. Once that element is found, the alert is recorded as
 * notified, and a status other than ok is also reported. Timed-out requests are repeated
 * immediately, up to five attempts. Empty or unconfirmed responses and other web errors are
 * reported and end the call.
 */
using System;
using System.Net;
using System.Xml;
using Diagnostics = LanleDor.Diagnostics;
using Sensors = LanleDor.Sensors;

namespace LanleDor.BeltaBex.Core.Gpsi
{
    /// <summary>
    /// Represents the group of GPSI reflector sites that are being managed by BeltaBex.
    /// </summary>
    public class GpsiAlertGroup : AlertGroup
    {
        /// <summary>
        /// Root of the site's API, set once by the constructor together with the site ID and
        /// credentials.
        /// </summary>
        private readonly string baseUrl;
        private readonly int siteID;
        private readonly ICredentials credentials;

        #region Constructors

        /// <summary>
        /// Only baseUrl is checked: null, empty or whitespace throws ArgumentNullException, while
        /// siteID and credentials are taken as given.
        /// </summary>
        public GpsiAlertGroup(string baseUrl, string groupName, int siteID, ICredentials credentials)
            : base(groupName)
        {
            if (string.IsNullOrWhiteSpace(baseUrl))
            {
                throw new ArgumentNullException("baseUrl");
            }

            this.baseUrl = baseUrl;
            this.siteID = siteID;
            this.credentials = credentials;
        }

        #endregion

        #region Methods

        protected override void EnsureNotifications()
        {
            if (RequiredLightningAlertNotification != null)
            {
                // Stays null for alert values other than RedAlert and AllClear, so no request is
                // made for them.
                bool? alerting = null;

                switch (RequiredLightningAlertNotification)
                {
                    case Sensors.LightningAlert.RedAlert:
                        alerting = true;
                        break;
                    case Sensors.LightningAlert.AllClear:
                        alerting = false;
                        break;
                }

                if (alerting != null)
                {
                    bool tryAgain = true;
                    int consecutiveTimeouts = 0;
                    // A bool formats as True or False, so site 7 with a red alert gives
                    // {baseUrl}/Course/SetWeatherAlert/7/True, with baseUrl joined by a single
                    // slash.
                    string url = string.Format("{0}/Course/SetWeatherAlert/{1}/{2}", baseUrl, siteID, alerting.Value);

                    do
                    {
                        // Built anew on each pass, since an HttpWebRequest can be sent only once;
                        // the ten-second timeout applies to each attempt.
                        HttpWebRequest httpPut = (HttpWebRequest)WebRequest.Create(url);
                        // Declares an empty body, since GetRequestStream is never called for this
                        // PUT.
                        httpPut.ContentLength = 0;
                        httpPut.Credentials = credentials;
                        httpPut.Method = "PUT";
                        httpPut.Timeout = 10000;
                        
                        try
                        {
                            using (HttpWebResponse httpResponse = (HttpWebResponse)httpPut.GetResponse())
                            {
                                // An empty response, like one without the confirmation, is
                                // reported and not retried, leaving the alert unnotified.
                                if (httpResponse.ContentLength > 0)
                                {
                                    // Reached only for a positive declared Content-Length.
                                    // HttpWebResponse reports -1 when no length is sent, and that
                                    // case takes the empty-response branch below.
                                    using (System.IO.Stream responseStream = httpResponse.GetResponseStream())
                                    {
                                        if (responseStream != null)
                                        {
                                            using (XmlTextReader xmlReader = new XmlTextReader(responseStream))
                                            {
                                                // Moves ahead to the first element whose name is
                                                // exactly string, at any depth; false means the
                                                // document ended without one.
                                                if (xmlReader.ReadToFollowing("string"))
                                                {
                                                    // ReadString returns the element's text content, for
                                                    // example ok.
                                                    string response = xmlReader.ReadString();
                                                    // The comparison is exact and case-sensitive, so Ok
                                                    // or text with surrounding whitespace is reported as
                                                    // a problem.
                                                    if (response != "ok")
                                                    {
                                                        Diagnostics.ErrorReporting.Report(new ArgumentException(string.Format("The response from GPSI site '{0}' indicates a problem.", response)));
                                                    }

                                                    // Even if the site reports an unknown response status but we received a confirmation the request had been handled, we want to consider the request as having been notified.
                                                    LastLightningAlertNotified = RequiredLightningAlertNotification.Value;

                                                    tryAgain = false;
                                                }
                                                else
                                                {
                                                    Diagnostics.ErrorReporting.Report(new ArgumentException(string.Format("The response stream from GPSI site '{0}' did not contain 'string' confirmation element.", url)));
                                                    tryAgain = false;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            Diagnostics.ErrorReporting.Report(new NullReferenceException(string.Format("The response stream from GPSI site '{0}' was null.", url)));
                                            tryAgain = false;
                                        }
                                    }
                                }
                                else
                                {
                                    Diagnostics.ErrorReporting.Report(new ArgumentException(string.Format("The response from GPSI site '{0}' was empty.", url)));
                                    tryAgain = false;
                                }
                            }
                        }
                        catch (WebException webException)
                        {
                            // An error status's response is released; timeouts have none.
                            webException.Response?.Dispose();
                            // Timeouts are recognised by the exception's status, whatever its
                            // message says.
                            if (webException.Status == WebExceptionStatus.Timeout)
                            {
                                // Four timeouts lead to a fifth PUT; the fifth timeout ends the
                                // loop and is reported, so at most five requests are sent per
                                // call.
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
        }

        #endregion
    }
}
