/*
 * Three vehicle detection choices with implicit values 0 to 2; each member's StringId repeats its
 * own name within the enum's localization scope.
 */
using Dalledor.Localization;

namespace Recar2.Algorithms
{
    [LocalizationScope("Recar2.Algorithms.VehicleDetectionType")]
    public enum VehicleDetectionType
    {
        [StringId("MotionDetectionStrategy")]
        MotionDetectionStrategy,

        [StringId("OpenVinoVehicleDetectionStrategy")]
        OpenVinoVehicleDetectionStrategy,

        [StringId("CombineVehicleDetectionStrategy")]
        CombineVehicleDetectionStrategy
    }
}
