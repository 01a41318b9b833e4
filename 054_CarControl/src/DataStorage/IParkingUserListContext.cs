/*
 * A parking context narrowed to a user list, named three ways, plus an optional vehicle database,
 * database instance ids and a territory place.
 */
namespace CarControl.DataStorage
{
    public interface IParkingUserListContext : IParkingContext
    {
        string UserListName { get; }

        string UserListDatabaseName { get; }

        string UserListDisplayName { get; }

        long? VehicleDatabaseId { get; }

        long[] VehicleDatabaseInstanceIds { get; }

        long? TerritoryPlaceId { get; }
    }
}
