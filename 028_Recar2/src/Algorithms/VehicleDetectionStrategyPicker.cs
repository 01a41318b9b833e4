/*
 * Maps the configured detection type to a strategy object. Each strategy is created the first time
 * it is asked for and reused after that, and all of them share the one Resources instance.
 */
namespace Recar2.Algorithms
{
    /// <summary>
    /// Реализует выбор нужной стратегии детектирования кадра.
    /// </summary>
    internal class VehicleDetectionStrategyPicker
    {
        public SharedResources Resources { get; }

        /// <summary>
        /// These stay null until their type is first picked; after that, every later pick returns
        /// the same instance.
        /// </summary>
        private MotionDetectionStrategy? _motionDetectionStrategy;
        private OpenVinoVehicleDetectionStrategy? _openVinoVehicleDetectionStrategy;
        private CombineVehicleDetectionStrategy? _combineVehicleDetectionStrategy;

        public VehicleDetectionStrategyPicker(SharedResources resources)
        {
            Dalledor.Verify.Argument.IsNotNull(resources, nameof(resources));

            Resources = resources;
        }

        public IVehicleDetectionStrategy PickStrategy(VehicleDetectionStrategy vehicleDetectionStrategy)
        {
            // Any type other than the two named values, including an undefined enum value, falls
            // back to the motion strategy.
            return vehicleDetectionStrategy.VehicleDetectionType switch
            {
                VehicleDetectionType.OpenVinoVehicleDetectionStrategy       => _openVinoVehicleDetectionStrategy ??= new OpenVinoVehicleDetectionStrategy(Resources),
                VehicleDetectionType.CombineVehicleDetectionStrategy  => _combineVehicleDetectionStrategy ??= new CombineVehicleDetectionStrategy(Resources),
                _ => _motionDetectionStrategy ??= new MotionDetectionStrategy(Resources)
            };
        }
    }
}
