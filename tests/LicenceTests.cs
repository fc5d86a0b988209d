using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using LanleDor.BeltaBex.Core.Net;
using LanleDor.IO.Licensing;
using Sites;
using Xunit;

namespace LanleDor.Tests
{
    public class LicenceTests
    {
        public static int FreePort()
        {
            var listener = new TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            int port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        [Fact]
        public void WithNoKeyFileTheDefaultKeyIsWrittenAndGivesTheDefaultLicence()
        {
            string path = Path.Combine(Directory.CreateTempSubdirectory("licence").FullName, "license.key");

            var license = new ProductLicense(path);

            // The missing key file is created holding the default key, written as UTF-16.
            Assert.Equal(ProductLicense.DefaultKey, File.ReadAllText(path, Encoding.Unicode));
            Assert.True(license.IsLoaded);
            Assert.Equal(1, license.SensorsAllowed);
            Assert.False(license.IsXmlAllowed || license.IsWebClientsAllowed || license.IsAudioAlertsAllowed || license.IsXmlToFtpAllowed);
            Assert.False(license.IsExpired);
            Assert.False(license.IsAtWarningInterval);
            // A second licence on the same path reads back the key the first one wrote.
            Assert.Equal(ProductLicense.DefaultKey, new ProductLicense(path).Key);
        }

        [Fact]
        public void TheMonitorChecksOnStartAndTheRefusedRenewalLeavesTheLicence()
        {
            string path = Path.Combine(Directory.CreateTempSubdirectory("licence").FullName, "license.key");
            using var server = new SitesStandIn(FreePort());
            ProductLicense checkedLicense = null;
            LicenseEventHandler onCheck = (s, e) => checkedLicense = e.License;
            ProductLicenseMonitor.LicenseCheckPerformed += onCheck;
            try
            {
                ProductLicenseMonitor.License = new ProductLicense(path);
                ProductLicenseMonitor.AutoRenew = true;
                ProductLicenseMonitor.AutoRenewalAccountID = Guid.NewGuid().ToString();
                ProductLicenseMonitor.LicenseService = new LicenseService(new Uri(server.BaseAddress + "/license"));
                // The assertion right after shows the check has already run by the time
                // Start(true) returns.
                ProductLicenseMonitor.Start(true);

                Assert.Same(ProductLicenseMonitor.License, checkedLicense);

                Assert.False(ProductLicenseMonitor.RenewLicense());
                // The renewal request carries the account ID as the publicKey query value; the
                // refused reply leaves both the loaded key and the file on disk unchanged.
                Assert.StartsWith("GET /license?publicKey=" + ProductLicenseMonitor.AutoRenewalAccountID, server.Requests.Take());
                Assert.Equal(ProductLicense.DefaultKey, ProductLicenseMonitor.License.Key);
                Assert.Equal(ProductLicense.DefaultKey, File.ReadAllText(path, Encoding.Unicode));
            }
            finally
            {
                // Stopping and unsubscribing undo the static setup even when an assertion fails,
                // so later tests see no handler or running monitor from here.
                ProductLicenseMonitor.Stop();
                ProductLicenseMonitor.LicenseCheckPerformed -= onCheck;
            }
        }
    }
}
