/*
 * Two speed measurement modes, InQuadrilateral (0) and EntireScreen (1), each carrying a StringId
 * under the enum's localization scope.
 */
using Dalledor.Localization;

namespace Recar2.Algorithms
{
    [LocalizationScope("Recar2.RecogStencil.SpeedMeasureModeEnum")]
    public enum SpeedMeasureModeEnum
    {
        [StringId("InQuadrilateral")] InQuadrilateral,

        [StringId("EntireScreen")] EntireScreen
    }
}
