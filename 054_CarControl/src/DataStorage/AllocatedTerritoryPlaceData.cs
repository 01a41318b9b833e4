/*
 * Holds a block of places allocated in one database, referring either to an existing territory
 * place by id or to a full TerritoryPlaceData. Each constructor fills exactly one of those two.
 */
using Dalledor;

namespace CarControl.DataStorage
{
    public class AllocatedTerritoryPlaceData
    {
        public long? TerritoryPlaceId { get; }

        public int PlacesCount { get; }

        public int PlacesOffset { get; }

        public long DatabaseId { get; }
        public TerritoryPlaceData PlaceData { get; }

        /// <summary>
        /// Refers to an existing place by id, so PlaceData stays null.
        /// </summary>
        public AllocatedTerritoryPlaceData(long databaseId, long territoryPlaceId, int placesCount, int placesOffset)
        {
            DatabaseId = databaseId;
            TerritoryPlaceId = territoryPlaceId;
            PlacesCount = placesCount;
            PlacesOffset = placesOffset;
        }

        /// <summary>
        /// Carries the place description itself; TerritoryPlaceId stays null, and placeData must
        /// not be null.
        /// </summary>
        public AllocatedTerritoryPlaceData(long databaseId, int placesCount, int placesOffset, TerritoryPlaceData placeData)
        {
            Verify.Argument.IsNotNull(placeData, nameof(placeData));

            DatabaseId = databaseId;
            PlacesCount = placesCount;
            PlacesOffset = placesOffset;
            PlaceData = placeData;
        }
    }
}
