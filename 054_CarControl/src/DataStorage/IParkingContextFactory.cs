/*
 * Builds parking contexts either from a registration log record and a condition mode, or from
 * optional values that default to null except isApplyOffset, which defaults to true.
 */
namespace CarControl.DataStorage
{
    public interface IParkingContextFactory
    {
        IParkingContext Create(IVehicleRegistrationLogRecord record, PlacesCountConditionMode conditionMode);

        IParkingContext Create(long? serverId = null, int? orderId = null, long? vehicleTypeId = null,
            long? territoryId = null, SpaceRatioFilter spaceRatioFilter = null, long? ignoredId = null,
            bool isApplyOffset = true);
    }
}
