using LanleDor.BeltaBex.DAL.Repositories;

namespace LanleDor.BeltaBex.DAL.Model
{
    /// <summary>
    /// Base options naming one address group; the group object is resolved from that name on
    /// demand.
    /// </summary>
    public class EmailOptions
    {
        private EmailAddressGroup emailAddressGroup = null;

        #region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        public EmailOptions()
        {
            this.EmailAddressGroupName = string.Empty;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Set to true to enable
        /// </summary>
        public bool IsEnabled { get; set; }

        /// <summary>
        /// The name of the email address group that these options apply to
        /// </summary>
        public string EmailAddressGroupName { get; set; }

        /// <summary>
        /// The email address group
        /// </summary>
        public EmailAddressGroup EmailAddressGroup
        {
            get
            {
                // if we havn't fetched the group or our copy of the group doesn't mathch the name returned by the database, fetch the group and store a copy
                if ( ( this.emailAddressGroup == null ) || ( !this.emailAddressGroup.GroupName.Equals( this.EmailAddressGroupName ) ) )
                {
                    var addressGroupRepository = new EmailAddressGroupRepository();
                    // The result can be null when no group has this name, and a null result is
                    // fetched again on every read.
                    this.emailAddressGroup = addressGroupRepository.GetGroup( this.EmailAddressGroupName );
                }

                return this.emailAddressGroup;
            }
            set
            {
                this.emailAddressGroup = value;
            }
        }

        #endregion Public Properties
    }
}
