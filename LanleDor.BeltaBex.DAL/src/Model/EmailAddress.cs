using LanleDor.BeltaBex.DAL.Repositories;
using System.Collections.Generic;

namespace LanleDor.BeltaBex.DAL.Model
{
    /// <summary>
    /// Holds one e-mail address; its group list is loaded lazily on first read.
    /// </summary>
    public class EmailAddress
    {
        private List<EmailAddressGroup> emailAddressGroups = null;

        #region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        public EmailAddress()
        {
            // Strings start empty rather than null so lookups and comparisons on them do not fail
            // on a fresh object.
            this.AddressString = string.Empty;
            this.FirstName = string.Empty;
            this.LastName = string.Empty;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the email account
        /// </summary>
        public string AddressString { get; set; }

        /// <summary>
        /// Gets the email recipients first name
        /// </summary>
        public string FirstName { get; set; }

        /// <summary>
        /// Gets the email recipients last name
        /// </summary>
        public string LastName { get; set; }

        /// <summary>
        /// Get the address groups that use this address
        /// </summary>
        public List<EmailAddressGroup> EmailAddressGroups
        {
            get
            {
                // Loaded once and cached; later changes to AddressString do not reload the list
                // unless the setter resets it to null.
                if ( this.emailAddressGroups == null )
                {
                    var addressGroupAddressesRepository = new EmailAddressGroupAddressesRepository();
                    this.emailAddressGroups = addressGroupAddressesRepository.GetGroupsUsingAddress( this.AddressString );                    
                }

                return this.emailAddressGroups;
            }
            set
            {
                this.emailAddressGroups = value;
            }
        }

        #endregion // Public Properties
    }
}
