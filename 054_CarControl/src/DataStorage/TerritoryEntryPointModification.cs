using Dalledor;

namespace CarControl.DataStorage
{
    /// <summary>
    /// Represents a modification descriptor for <see cref="TerritoryEntryPointInfo"/>.
    /// </summary>
    public sealed class TerritoryEntryPointModification
    {
        /// <summary>
        /// The new server identifier. Can be <c>null</c>.
        /// </summary>
        [CanBeNull]
        public long? NewServerId { get; set; }

        /// <summary>
        /// The new territory identifier. Can be <c>null</c>.
        /// </summary>
        [CanBeNull]
        public long? NewTerritoryId { get; set; }

        /// <summary>
        /// The new territory order identifier. Can be <c>null</c>.
        /// </summary>
        [CanBeNull]
        public int? NewOrderId { get; set; }
    }
}
