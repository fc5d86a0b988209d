/*
 * Gives an email address group, identified by GroupName, lazy-loaded access to its member
 * addresses and to the email sensor group options that send to it. Each collection is queried from
 * its repository on first read and then cached on this instance, so later reads reuse that list.
 * Callers can preload either collection through its setter to avoid the query.
 */
using LanleDor.BeltaBex.DAL.Repositories;
using System.Collections.Generic;

namespace LanleDor.BeltaBex.DAL.Model
{
    public class EmailAddressGroup
    {
        private List<EmailAddress> emailAddresses = null;
        private List<EmailSensorGroupEmailOptions> emailSensorGroupEmailOptions = null;

        #region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        public EmailAddressGroup()
        {
            this.GroupName = string.Empty;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the name of the email group
        /// </summary>
        public string GroupName { get; set; }

        /// <summary>
        /// Gets a list of email addresses that are associated with this group
        /// </summary>
        public List<EmailAddress> EmailAddresses
        {
            get
            {
                // Only a null field triggers the query, so the cached list stays after GroupName
                // changes. Assigning null through the setter forces a fresh lookup on the next
                // read.
                if ( this.emailAddresses == null )
                {
                    var addressGroupAddressesRepository = new EmailAddressGroupAddressesRepository();
                    this.emailAddresses = addressGroupAddressesRepository.GetAddressesInGroup( this.GroupName );
                }

                return this.emailAddresses;
            }
            set
            {
                this.emailAddresses = value;
            }
        }

        /// <summary>
        /// Gets the email message options that use this address group
        /// </summary>
        public List<EmailSensorGroupEmailOptions> EmailSensorGroupEmailOptions
        {
            get
            {
                // Loaded once and cached for the same reason as EmailAddresses, keyed by the
                // GroupName at the time of the first read.
                if ( this.emailSensorGroupEmailOptions == null )
                {
                    var groupAddressOptionsRepository = new EmailSensorGroupEmailAddressGroupRepository();
                    // GetOptionsUsingAddressGroup sleeps 5000 ms, then walks every sensor group
                    // and reads all three of its option properties. The first read of this
                    // property therefore blocks for several seconds.
                    this.emailSensorGroupEmailOptions = groupAddressOptionsRepository.GetOptionsUsingAddressGroup( this.GroupName );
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
