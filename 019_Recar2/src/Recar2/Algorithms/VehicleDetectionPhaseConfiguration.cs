using Dalledor.AppServices;
using Dalledor.Storage;

namespace Recar2.Algorithms
{
    /// <summary>
    ///     Конфигурация параметров фазы схождения изображений.
    /// </summary>
    public class VehicleDetectionPhaseConfiguration
        : SerializableConfiguration<VehicleDetectorParameters>
    {
        /// <summary>
        ///     Инициализирует экземпляр типа <see cref="VehicleDetectionPhaseConfiguration"/>.
        /// </summary>
        public VehicleDetectionPhaseConfiguration()
            : base(new ConfigurationName("VehicleDetection"), VehicleDetectorParameters.Serializer, VehicleDetectorParameters.Defaults)
        {
        }
    }
}
