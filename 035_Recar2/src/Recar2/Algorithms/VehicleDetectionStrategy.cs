/*
 * Wraps a VehicleDetectionType value in an immutable object, with three shared instances for the
 * motion, OpenVINO and combined types. Constructing without an argument selects motion detection.
 */
namespace Recar2.Algorithms
{
    public sealed class VehicleDetectionStrategy
    {
        public static readonly VehicleDetectionStrategy MotionDetection = new VehicleDetectionStrategy(VehicleDetectionType.MotionDetectionStrategy);

        public static readonly VehicleDetectionStrategy OpenVinoVehicleDetection =
        new VehicleDetectionStrategy(VehicleDetectionType.OpenVinoVehicleDetectionStrategy);

        public static readonly VehicleDetectionStrategy CombineVehicleDetection =
        new VehicleDetectionStrategy(VehicleDetectionType.CombineVehicleDetectionStrategy);

        public VehicleDetectionType VehicleDetectionType { get; }

        public VehicleDetectionStrategy(VehicleDetectionType vehicleDetectionType = VehicleDetectionType.MotionDetectionStrategy)
        {
            VehicleDetectionType = vehicleDetectionType;
        }

        /// <summary>
        /// Yields text such as "Vehicle Detection Type: MotionDetectionStrategy", using the enum
        /// member's name.
        /// </summary>
        public override string ToString()
        {
            return $"Vehicle Detection Type: {VehicleDetectionType}";
        }
    }
}
