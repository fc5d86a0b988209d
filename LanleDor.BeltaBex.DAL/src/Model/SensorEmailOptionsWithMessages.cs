using LanleDor.BeltaBex.DAL.Repositories;

namespace LanleDor.BeltaBex.DAL.Model
{
    /// <summary>
    /// Per-sensor options that also name the on-alert and off-alert messages.
    /// </summary>
    public class SensorEmailOptionsWithMessages : SensorEmailOptions
    {
        private EmailMessage onAlertEmailMessage = null;
        private EmailMessage offAlertEmailMessage = null;
        
        #region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        public SensorEmailOptionsWithMessages()
        {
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
        #endregion
    }
}
