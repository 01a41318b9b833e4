using Dalledor;

namespace CarControl.DataStorage
{
    /// <summary>
    /// Represents the <see cref="TerritoryEntryPointInfo"/> filter.
    /// </summary>
    public sealed class TerritoryEntryPointFilter : IFilter
    {
        /// <summary>
        /// The entry point unique identifier.
        /// </summary>
        [CanBeNull]
        public long? Id { get; }

        /// <summary>
        /// The filtering server identifier.
        /// </summary>
        [CanBeNull]
        public long? ServerId { get; }

        /// <summary>
        /// The filtering <see cref="ITerritory"/> identifier.
        /// </summary>
        [CanBeNull]
        public long? TerritoryId { get; }

        /// <summary>
        /// The territory order identifier.
        /// </summary>
        [CanBeNull]
        public int? OrderId { get; }

        /// <summary>
        /// Creates a new instance of <see cref="TerritoryEntryPointFilter"/> with the specified parameters.
        /// </summary>
        /// <param name="id">The filtering entry point unique identifier. Can be <c>null</c>.</param>
        /// <param name="serverId">The filtering server identifier. Can be <c>null</c>.</param>
        /// <param name="territoryId">The filtering territory identifier. Can be <c>null</c>.</param>
        /// <param name="orderId">The territory order identifier. Can be <c>null</c>.</param>
        public TerritoryEntryPointFilter(long? id = null, long? serverId = null, long? territoryId = null, int? orderId = null)
        {
            // Null criteria are not applied.
            Id = id;
            ServerId = serverId;
            TerritoryId = territoryId;
            OrderId = orderId;
        }
    }
}
