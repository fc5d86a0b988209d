using System;
using System.Collections.ObjectModel;

using LanleDor.Net;

namespace LanleDor.BeltaBex.Core.Communications
{
    /// <summary>
    /// Represents a channel access policy based on password and the requesting environment of the remote client.
    /// </summary>
    public sealed class RemoteChannelAccessPolicy : PasswordChannelAccessPolicy
    {
        #region Fields
        /// <summary>
        /// By default only Android and Windows clients are accepted. Access goes through the
        /// collection returned by EnvironmentsToAccept, so callers can change this list after
        /// construction.
        /// </summary>
        private Collection<ClientEnvironment> environmentsToAccept = new Collection<ClientEnvironment>() 
        { 
            ClientEnvironment.Android, 
            ClientEnvironment.Windows 
        };
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of RemoteChannelAccessPolicy.
        /// </summary>
        /// <param name="password">The password required to pass the authentication process.</param>
        public RemoteChannelAccessPolicy(String password)
            : base(password) { }

        /// <summary>
        /// Initializes a new instance of RemoteChannelAccessPolicy.
        /// </summary>
        /// <param name="password">The password required to pass the authentication process.</param>
        /// <param name="environmentsToAccept">An array of client environments that are being accepted.</param>
        public RemoteChannelAccessPolicy(String password, ClientEnvironment[] environmentsToAccept)
            : base(password)
        {
            // The collection wraps the given array without copying it, so later changes to the
            // array show up in the accepted list. A null array throws ArgumentNullException.
            this.environmentsToAccept = new Collection<ClientEnvironment>(environmentsToAccept);
        }
        #endregion

        #region Methods
        #region Instance Methods
        /// <summary>
        /// Validates the credentials received from the remote client.
        /// </summary>
        /// <param name="credentialsPacket">The received credentials packet.</param>
        /// <returns>A channel accept result detailing if the channel is accepted.</returns>
        public override ChannelAcceptResult ValidateCredentials(Packet credentialsPacket)
        {
            // Run base password check first.

            ChannelAcceptResult result = base.ValidateCredentials(credentialsPacket);

            // The environment check only runs once the password check has passed, so a password
            // failure keeps the base class's result and message.
            if (result.IsAccepted)
            {
                // Now check the environment string.

                if (credentialsPacket.Contents.Length == 2)
                {
                    // The packet must hold exactly two tokens, with the environment name at index
                    // 1. A packet with any extra token is rejected even if the password is
                    // correct.
                    ClientEnvironment environmentInPacket;
                    if (Enumeration.TryParse<ClientEnvironment>(credentialsPacket.Contents[1], out environmentInPacket))
                    {
                        if (IsEnvironmentValid(environmentInPacket))
                        {
                            result = new ChannelAcceptResult(true, "Credentials accepted.");
                        }
                        else
                        {
                            result = new ChannelAcceptResult(false, "The operating enviroment is not being accepted at this time.");
                        }
                    }
                    else
                    {
                        result = new ChannelAcceptResult(false, "The credentials packet did not specify a client environment.");
                    }
                }
                else
                {
                    result = new ChannelAcceptResult(false, "The credentials packet did not contain the correct number of tokens.");
                }
            }

            return result;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Membership uses the collection's default equality, so the environment must match
        /// exactly.
        /// </summary>
        private Boolean IsEnvironmentValid(ClientEnvironment environment)
        {
            return environmentsToAccept.Contains(environment);
        }
        #endregion
        #endregion

        #region Properties
        #region Instance Properties
        /// <summary>
        /// Gets the client environments that are allowed to connected to this server.
        /// </summary>
        public Collection<ClientEnvironment> EnvironmentsToAccept
        {
            get { return environmentsToAccept; }
        }
        #endregion
        #endregion
    }
}
