namespace LanleDor.UI.Configuration
{
    /// <summary>
    /// Provides a wrapper for retrieving configuration values so that their name only appears in one place (reduce risk of typographic/spelling error)
    /// </summary>
    static class AppConfiguration
    {
        /// <summary>
        /// The test fail codes document URL. Null if it is not found in the configuration.
        /// </summary>
        public static string TestFailCodesDocumentURL
        {
            get
            {
                // Read from appSettings on every access; nothing is cached here. The key must
                // match the config entry exactly.
                return System.Configuration.ConfigurationManager.AppSettings["TestFailCodesDocumentURL"];
            }
        }
    }
}
