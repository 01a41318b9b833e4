using System;

namespace CarControl.DataStorage
{
    /// <summary>
    /// Server filters.
    /// </summary>
    public sealed class ServersFilter : IFilter
    {
        /// <summary>
        /// Server number in the data source.
        /// </summary>
        public int? Id { get; }

        /// <summary>
        /// Human-readable server name.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Unique server identifier.
        /// </summary>
        public Guid? Guid { get; }

        /// <summary>
        /// HasPort null means "ignore ports"; true or false selects servers with or without a port.
        /// </summary>
        public bool? HasPort { get; }

        /// <summary>
        /// Create a new instance of the <see cref="ServersFilter"/> class.
        /// </summary>
        /// <param name="id">Server number in the data source.</param>
        /// <param name="guid">Unique server identifier.</param>
        /// <param name="name">Human-readable server name.</param>
        public ServersFilter(
            int? id = null,
            Guid? guid = null,
            string name = null,
            bool? hasPort = null)
        {
            // All criteria are optional and null means "do not filter by this".
            Name = name;
            Id = id;
            Guid = guid;
            HasPort = hasPort;
        }
    }
}
