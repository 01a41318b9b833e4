/*
 * Builds user-list parking contexts from a record, with or without a condition mode, or from
 * optional values that default to null except isApplyOffset, which defaults to true. For
 * positional callers, territoryId comes before vehicleTypeId here, the reverse of the plain
 * context factory.
 */
namespace CarControl.DataStorage
{
    public interface IParkingUserListContextFactory
    {
        IParkingUserListContext Create(IVehicleRegistrationLogRecord record, PlacesCountConditionMode conditionMode);

        IParkingUserListContext Create(IVehicleDatabase vehicleDatabase = null, long? serverId = null,
            int? orderId = null, long? territoryId = null, long? vehicleTypeId = null,
            SpaceRatioFilter spaceRatioFilter = null, long? ignoredId = null, long? territoryPlaceId = null,
            bool isApplyOffset = true);

        IParkingUserListContext Create(IVehicleRegistrationLogRecord record);
    }
}
