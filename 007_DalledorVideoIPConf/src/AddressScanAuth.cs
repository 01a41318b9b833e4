using System.Net.NetworkInformation;
using Dalledor;

namespace Dalledor.Video.IPConf
{
    /// <summary>
    /// Authentication credentials used to scan IP addresses.
    /// </summary>
    public sealed class AddressScanAuth
    {
        /// <summary>
        /// Gets the user name.
        /// </summary>
        public string UserName { get; }

        /// <summary>
        /// Gets the password.
        /// </summary>
        public string Password { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="AddressScanAuth" /> class.
        /// </summary>
        /// <param name="userName">Thw user name.</param>
        /// <param name="password">The password.</param>
        public AddressScanAuth(string userName, string password)
        {
            // No check is made on either value, so null or empty credentials are kept as given.
            UserName = userName;
            Password = password;
        }
    }
}
