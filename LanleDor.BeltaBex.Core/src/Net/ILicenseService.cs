using System;

namespace LanleDor.BeltaBex.Core.Net
{
    /// <summary>
    /// Represents the operations for registration lookups against the LanleDor Remote Registration Service.
    /// </summary>
    public interface ILicenseService
    {
        /// <summary>
        /// Looks up the license key that is registered under the given public key.
        /// </summary>
        string GetLicenseKey(Guid publicKey);
    }
}
