/*
 * Place counts as ints: total, used, free and offset.
 */
namespace CarControl.DataStorage
{
    public interface IParkingPlacesInfo
    {
        int TotalPlaces { get; }

        int UsedPlaces { get; }

        int FreePlaces { get; }

        int OffsetPlaces { get; }
    }
}
