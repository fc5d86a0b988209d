using LanleDor.BeltaBex.DAL.Repositories;

namespace LanleDor.BeltaBex.DAL.Model
{
    /// <summary>
    /// Options for one alert level of a sensor group, naming the on-alert and off-alert messages to
    /// send.
    /// </summary>
    public class EmailSensorGroupEmailOptions : EmailOptions
    {
        private EmailSensorGroup emailSensorGroup = null;
        private EmailMessage onAlertEmailMessage = null;
        private EmailMessage offAlertEmailMessage = null;

        #region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        public EmailSensorGroupEmailOptions()
        {
            // All names start empty so the Equals checks in the getters work on a new object.
            this.EmailAddressGroupName = string.Empty;
            this.EmailSensorGroupName = string.Empty;
            this.OnAlertEmailMessageName = string.Empty;
            this.OffAlertEmailMessageName = string.Empty;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the name of the email message to send when an alert begins
        /// </summary>
        public string OnAlertEmailMessageName { get; set; }

        /// <summary>
        /// Gets the email message to send when an alert begins
        /// </summary>
        public EmailMessage OnAlertEmailMessage
        {
            get
            {
                // if we havn't fetched the message or our copy of the message doesn't mathch the name returned by the database, fetch the message and store a copy
                if ( ( this.onAlertEmailMessage == null ) || ( !this.onAlertEmailMessage.MessageName.Equals( this.OnAlertEmailMessageName ) ) )
                {
                    var emailMessageRepository = new EmailMessageRepository();
                    this.onAlertEmailMessage = emailMessageRepository.GetMessage( this.OnAlertEmailMessageName );
                }

                return this.onAlertEmailMessage;
            }
            set
            {
                this.onAlertEmailMessage = value;
            }
        }

        /// <summary>
        /// Gets the name of the email message to send when an alert ends
        /// </summary>
        public string OffAlertEmailMessageName { get; set; }

        /// <summary>
        /// Gets the email message to send when an alert ends
        /// </summary>
        public EmailMessage OffAlertEmailMessage
        {
            get
            {
                // if we havn't fetched the message or our copy of the message doesn't mathch the name returned by the database, fetch the message and store a copy
                if ( ( this.offAlertEmailMessage == null ) || ( !this.offAlertEmailMessage.MessageName.Equals( this.OffAlertEmailMessageName ) ) )
                {
                    var emailMessageRepository = new EmailMessageRepository();
                    this.offAlertEmailMessage = emailMessageRepository.GetMessage( this.OffAlertEmailMessageName );
                }

                return this.offAlertEmailMessage;
            }
            set
            {
                this.offAlertEmailMessage = value;
            }
        }

        /// <summary>
        /// Gets the name of the email sensor group that these options apply to
        /// </summary>
        public string EmailSensorGroupName { get; set; }

        /// <summary>
        /// Gets the email sensor group
        /// </summary>
        public EmailSensorGroup EmailSensorGroup
        {
            get
            {
                // if we havn't fetched the seensor group or our copy of the sensor group doesn't mathch the unique ID returned by the database, fetch the sensor group and store a copy
                if ( ( this.emailSensorGroup == null ) || ( !this.emailSensorGroup.GroupName.Equals( this.EmailSensorGroupName ) ) )
                {
                    var sensorGroupRepository = new EmailSensorGroupRepository();
                    this.emailSensorGroup = sensorGroupRepository.GetGroup( this.EmailSensorGroupName );
                }

                return this.emailSensorGroup;
            }
            set
            {
                this.emailSensorGroup = value;
            }
        }
        
        #endregion
    }
}
