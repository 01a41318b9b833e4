using System.Diagnostics.CodeAnalysis;
using Dalledor;

namespace CarControl.DataStorage
{
    /// <summary>
    /// Provides read-only metadata server.
    /// </summary>
    public sealed class ServerMetadataData
    {
        #region Ctor

        /// <summary>
        /// Creates new instance of the <see cref="ServerMetadataData"/> class.
        /// </summary>
        /// <param name="displayName">Human-readable name of the server.</param>
        /// <param name="hostName">Host name server.</param>
        /// <param name="description">Server alias.</param>
        /// <param name="ipAddress">IP address.</param>
        public ServerMetadataData(
            [NotNull] string displayName,
            [NotNull] string hostName,
            string description,
            [NotNull] string ipAddress)
        {
            // DisplayName and IPAddress only have to be non-empty, while HostName must also
            // contain a non-whitespace character.
            Verify.Argument.IsNeitherNullNorEmpty(displayName, nameof(displayName));
            Verify.Argument.IsNeitherNullNorWhitespace(hostName, nameof(hostName));
            Verify.Argument.IsNeitherNullNorEmpty(ipAddress, nameof(ipAddress));

            DisplayName = displayName;
            HostName = hostName;
            // A null description becomes an empty string, so Description is never null.
            Description = description ?? string.Empty;
            IPAddress = ipAddress;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Human-readable name of the server.
        /// </summary>
        public string DisplayName { get; }

        /// <summary>
        /// Host name server.
        /// </summary>
        public string HostName { get; }

        /// <summary>
        /// Server alias.
        /// </summary>
        public string Description { get; }

        /// <summary>
        /// IP address.
        /// </summary>
        public string IPAddress { get; }

        #endregion
    }
}
