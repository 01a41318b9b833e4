/*
 * Names the fields of an allocated territory place entry.
 */
namespace CarControl.DataStorage
{
    public enum AllocatedTerritoryPlaceEntryField
    {
        Id,
        DatabaseId,
        TerritoryPlaceId,
        PlacesCount
    }
}
