/*
 * Two zone search methods, FirstGood (0) and ProcessAll (1), each tagged with a StringId.
 */
using Dalledor.Localization;

namespace Recar2.Algorithms
{
    [LocalizationScope("Recar2.RecogStencil.ZoneSearchMethod")]
    public enum ZoneSearchMethod
    {
        [StringId("FirstGood")] FirstGood,

        [StringId("ProcessAll")] ProcessAll
    }
}
