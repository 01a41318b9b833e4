/*
 * Parameters of a parking query: optional server, order, vehicle type, territory, space ratio
 * filter and ignored id, plus whether to apply an offset.
 */
using Dalledor;

namespace CarControl.DataStorage
{
    public interface IParkingContext
    {
        long? ServerId { get; }
        int? OrderId { get; }

        [CanBeNull] long? VehicleTypeId { get; }

        [CanBeNull] SpaceRatioFilter SpaceRatioFilter { get; }

        [CanBeNull] long? IgnoredId { get; }

        bool IsApplyOffset { get; }

        long? TerritoryId { get; }
    }
}
