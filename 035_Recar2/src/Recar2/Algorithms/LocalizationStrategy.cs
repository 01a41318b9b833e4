/*
 * Three localization strategy choices with implicit values 0, 1 and 2, each tagged with a StringId
 * under the enum's scope.
 */
using Dalledor.Localization;

namespace Recar2.Algorithms
{
    [LocalizationScope("Recar2.Algorithms.LocalizationStrategy")]
    public enum LocalizationStrategy
    {
        [StringId("PreLocalization")] PreLocalization,

        [StringId("Lite")] Lite,

        [StringId("YoloLocalization")] YoloLocalization
    }
}
