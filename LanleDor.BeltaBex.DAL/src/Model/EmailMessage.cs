using LanleDor.BeltaBex.DAL.Repositories;
using System.Collections.Generic;

namespace LanleDor.BeltaBex.DAL.Model
{
    /// <summary>
    /// A named message body and subject; the options that use it are found by a lazy scan.
    /// </summary>
    public class EmailMessage
    {
        private List<EmailSensorGroupEmailOptions> emailSensorGroupEmailOptions = null;

        #region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        public EmailMessage()
        {
            // Fields start empty rather than null so name comparisons elsewhere do not fail on a
            // new object.
            this.MessageName = string.Empty;
            this.Message = string.Empty;
            this.Subject = string.Empty;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the message name
        /// </summary>
        public string MessageName { get; set; }

        /// <summary>
        /// Gets the body of the email message
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to use custom subject or not
        /// </summary>
        public bool UseCustomSubject { get; set; }

        /// <summary>
        /// Gets the subject of the email message
        /// </summary>
        public string Subject { get; set; }

        /// <summary>
        /// Gets the email option that are associated with this message
        /// </summary>
        public List<EmailSensorGroupEmailOptions> EmailSensorGroupEmailOptions
        {
            get
            {
                // Cached after first load; changing MessageName later does not refresh the list.
                if ( this.emailSensorGroupEmailOptions == null )
                {
                    var messageOptionsRepository = new EmailSensorGroupEmailMessageRepository();
                    this.emailSensorGroupEmailOptions = messageOptionsRepository.GetOptionsUsingMessage( this.MessageName );
                }

                return this.emailSensorGroupEmailOptions;
            }
            set
            {
                this.emailSensorGroupEmailOptions = value;
            }
        }

        #endregion
    }
}
