/*
 * Fetches a license key over HTTP by resolving a publicKey query against the base URI and
 * downloading the response as a string. Surrounding double quotes are trimmed, and an empty
 * response gives null.
 */
using System;

namespace LanleDor.BeltaBex.Core.Net
{
    public class LicenseService : ILicenseService
    {
        public LicenseService(Uri baseServiceUri)
        {
            this.BaseServiceUri = baseServiceUri ?? throw new ArgumentNullException("baseServiceUri");
        }

        public Uri BaseServiceUri { get; private set; }

        public string GetLicenseKey(Guid publicKey)
        {
            // Resolving a query-only relative URI keeps the base path and replaces any query on
            // it; the GUID is written in its default hyphenated form.
            var licenseServiceUri = new Uri(this.BaseServiceUri, "?publicKey=" + publicKey.ToString());

            using (var client = new System.Net.WebClient())
            {
                // WebClient throws WebException on HTTP or network failure, and the exception is
                // not caught here.
                var key = client.DownloadString(licenseServiceUri)?.Trim(new[] { '\"' });
                return string.IsNullOrEmpty(key) ? null : key;
            }
        }
    }
}
