using System;

using Dalledor;

namespace CarControl.DataStorage
{
    /// <summary>
    /// Provides basic server data.
    /// </summary>
    public sealed class ServerData
    {
        #region Ctor

        /// <summary>
        /// Creates new instance <see cref="ServerData"/> class.
        /// </summary>
        /// <param name="name">Human-readable name of the server.</param>
        /// <param name="guid">Unique identifier server.</param>
        /// <param name="metadata">Server metadata.</param>
        public ServerData(string name, Guid guid, ServerMetadataData metadata)
        {
            // Metadata is checked first, so a call with both arguments bad reports metadata.
            Verify.Argument.IsNotNull(metadata, nameof(metadata));
            // The name only has to be non-empty; a whitespace-only name passes, unlike the token
            // and database names.
            Verify.Argument.IsNeitherNullNorEmpty(name, nameof(name));

            Name = name;
            Guid = guid;
            Metadata = metadata;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Human-readable name of the server.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Unique identifier server.
        /// </summary>
        public Guid Guid { get; }

        /// <summary>
        /// Server metadata.
        /// </summary>
        public ServerMetadataData Metadata { get; }

        #endregion
    }
}
