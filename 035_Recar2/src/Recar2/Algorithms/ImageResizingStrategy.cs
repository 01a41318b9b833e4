/*
 * Two resizing strategy choices, each member tagged with a string id inside the enum's
 * localization scope.
 */
using Dalledor.Localization;

namespace Recar2.Algorithms
{
    [LocalizationScope("Recar2.Algorithms.ImageResizingStrategy")]
    public enum ImageResizingStrategy
    {
        [StringId("Standard")] Standard,

        [StringId("ByRecogSymbols")] ByRecogSymbols
    }
}
