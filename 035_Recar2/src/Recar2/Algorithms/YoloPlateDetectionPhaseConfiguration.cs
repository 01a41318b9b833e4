/*
 * Registers the YOLO plate detector parameters under the configuration name "YoloPlateDetector",
 * with their serializer and Defaults instance.
 */
using Dalledor.AppServices;

namespace Recar2.Algorithms
{
    internal sealed class YoloPlateDetectionPhaseConfiguration : SerializableConfiguration<YoloPlateDetectorParameters>
    {
        public YoloPlateDetectionPhaseConfiguration()
            : base(new ConfigurationName("YoloPlateDetector"), YoloPlateDetectorParameters.Serializer, YoloPlateDetectorParameters.Defaults)
        {
        }
    }
}
