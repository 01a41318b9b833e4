/*
 * Links a vehicle database to a territory place with a places count and offset, giving each linked
 * item both as an id and as an object.
 */
namespace CarControl.DataStorage
{
    public interface IAllocatedTerritoryPlace : IIdentifiable<long>
    {
        int PlacesCount { get; }
        
        int PlacesOffset { get; }

        long DatabaseId { get; }

        IVehicleDatabase Database { get; }

        long TerritoryPlaceId { get; }

        ITerritoryPlace TerritoryPlace { get; }
    }
}
