/*
 * Counts parking places for a territory context, optionally narrowed by a user list context, or
 * for a user list context alone; each query has an async form without a cancellation token.
 */
using System.Threading.Tasks;

namespace CarControl.DataStorage
{
    public interface IParkingPlaceService
    {
        IParkingPlacesInfo GetParkingPlacesForTerritory(IParkingContext context,
            IParkingUserListContext userListContext = null);

        IParkingPlacesInfo GetParkingPlacesForUserList(IParkingUserListContext context);

        Task<IParkingPlacesInfo> GetParkingPlacesForTerritoryAsync(IParkingContext context,
            IParkingUserListContext userListContext = null);

        Task<IParkingPlacesInfo> GetParkingPlacesForUserListAsync(IParkingUserListContext context);
    }
}
