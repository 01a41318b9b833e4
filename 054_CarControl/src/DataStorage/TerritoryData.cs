using System.Collections.Generic;
using System.Linq;

namespace CarControl.DataStorage
{
    /// <summary>
    /// Represents the territory data.
    /// </summary>
    public sealed class TerritoryData
    {
        /// <summary>
        /// The territory name.
        /// </summary>
        [Dalledor.NotNull]
        public string Name { get; }

        /// <summary>
        /// The territory description.
        /// </summary>
        [Dalledor.CanBeNull]
        public string Description { get; }

        /// <summary>
        /// The territory comment.
        /// </summary>
        [Dalledor.CanBeNull]
        public string Comment { get; }

        /// <summary>
        /// The territory places data.
        /// </summary>
        [Dalledor.CanBeNull]
        public IReadOnlyList<TerritoryPlaceData> PlacesData { get; }

        /// <summary>
        /// The allocated place data from <see cref="TerritoryPlaceData"/>.
        /// </summary>
        [Dalledor.CanBeNull]
        public IReadOnlyList<AllocatedTerritoryPlaceData> AllocatedPlaceDatas { get; }

        /// <summary>
        /// The territory entry points data.
        /// </summary>
        [Dalledor.CanBeNull]
        public IReadOnlyList<TerritoryEntryPointData> EntryPointsData { get; }

        /// <summary>
        /// Creates a new instance of <see cref="TerritoryData"/> with the specified parameters.
        /// </summary>
        /// <param name="name">The territory name.</param>
        /// <param name="description">The territory description.</param>
        /// <param name="comment">The territory comment.</param>
        /// <param name="placesData">The territory places data.</param>
        /// <param name="entryPointsData">The territory entry points data.</param>
        /// <param name="allocatedPlaceData">The allocated place data set for the supplied <paramref name="placesData"/> collection.</param>
        public TerritoryData(
            string name,
            string description = null,
            string comment = null,
            IReadOnlyList<TerritoryPlaceData> placesData = null,
            IReadOnlyList<TerritoryEntryPointData> entryPointsData = null,
            IReadOnlyList<AllocatedTerritoryPlaceData> allocatedPlaceData = null)
        {
            // Only the name is required; the collections are stored as given and may be null.
            Dalledor.Verify.Argument.IsNotNull(name, nameof(name));
            Name = name;
            Description = description;
            Comment = comment;
            PlacesData = placesData;
            EntryPointsData = entryPointsData;
            AllocatedPlaceDatas = allocatedPlaceData;
        }
    }
}
