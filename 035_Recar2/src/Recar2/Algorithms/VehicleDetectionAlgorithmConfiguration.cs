/*
 * Registers the vehicle detection parameters as a configuration named
 * "VehicleDetectionAlgorithmConfiguration", pairing their serializer with their Defaults instance.
 */
using Recar2.Algorithms;
using Dalledor.AppServices;

namespace Recar2.Algorithms
{
    internal sealed class VehicleDetectionAlgorithmConfiguration : SerializableConfiguration<VehicleDetectionAlgorithmParameters>
    {
        public VehicleDetectionAlgorithmConfiguration()
            : base(new ConfigurationName("VehicleDetectionAlgorithmConfiguration"), VehicleDetectionAlgorithmParameters.Serializer, VehicleDetectionAlgorithmParameters.Defaults)
        {
        }
    }
}
