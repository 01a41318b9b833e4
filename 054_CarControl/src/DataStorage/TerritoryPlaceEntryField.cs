/*
 * Names the fields of a territory place entry, including vehicle type, territory and places count.
 */
namespace CarControl.DataStorage
{
    public enum TerritoryPlaceEntryField
    {
        Id,
        VehicleTypeId,
        TerritoryId,
        PlacesCount,
        Description,
        Comment
    }
}
