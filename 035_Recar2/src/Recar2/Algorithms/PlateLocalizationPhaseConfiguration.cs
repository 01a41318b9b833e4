/*
 * Registers the plate localization parameters as a serializable configuration named
 * PlateLocalization, passing that class's serializer and Defaults to the base.
 */
using Dalledor.AppServices;

namespace Recar2.Algorithms;

internal sealed class PlateLocalizationPhaseConfiguration : SerializableConfiguration<PlateLocalizationAlgParameters>
{
    public PlateLocalizationPhaseConfiguration()
        : base(
            new ConfigurationName("PlateLocalization"), PlateLocalizationAlgParameters.Serializer,
            PlateLocalizationAlgParameters.Defaults)
    {
    }
}
