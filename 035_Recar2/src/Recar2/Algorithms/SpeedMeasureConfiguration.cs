/*
 * Registers SpeedMeasureParameters as a serializable configuration named
 * SpeedMeasureConfiguration, passing its serializer and Defaults to the base.
 */
using Dalledor.AppServices;

namespace Recar2.Algorithms;

internal sealed class SpeedMeasureConfiguration : SerializableConfiguration<SpeedMeasureParameters>
{
    public SpeedMeasureConfiguration()
        : base(
            new ConfigurationName("SpeedMeasureConfiguration"), SpeedMeasureParameters.Serializer,
            SpeedMeasureParameters.Defaults)
    {
    }
}
