/*
 * Groups string constants that name the part of the system an error came from. They suit the
 * component argument of IErrorResponder.GetResponse.
 */
namespace LanleDor.Diagnostics {
    public static class ErrorComponent {
        public const string Other = "Other";
        public const string UI = "UI";
        public const string EmailNotifications = "Email Notifications";
        public const string Database = "Database";
        public const string Archiving = "Archiving";
        public const string Xml = "Xml";
        public const string DataReception = "Data Reception";
        public const string DataTransmission = "Data Transmission";
    }
}
