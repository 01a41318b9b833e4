/*
 * Registers the vehicle type classifier parameters under the configuration name
 * "VehicleTypeClassification", using their serializer and Defaults instance.
 */
using Dalledor.AppServices;

namespace Recar2.Algorithms
{
    public class VehicleTypeClassificationPhaseConfiguration : SerializableConfiguration<VehicleTypeClassifierParameters>
    {
        public VehicleTypeClassificationPhaseConfiguration()
        : base(new ConfigurationName("VehicleTypeClassification"),
               VehicleTypeClassifierParameters.Serializer,
               VehicleTypeClassifierParameters.Defaults)
        {
        }
    }
}
