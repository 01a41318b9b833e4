/*
 * Four confidence calculation choices; the LocalizationScope and StringId attributes attach string
 * identifiers to the enum and to each member.
 */
using Dalledor.Localization;

namespace Recar2.Algorithms
{
    [LocalizationScope("Recar2.RecogStencil.ConfidenceCalcType")]
    public enum ConfidenceCalcType
    {
        [StringId("Standard")] Standard,

        [StringId("Multiplied")] Multiplied,

        [StringId("MultipliedAverage")] MultipliedAverage,

        [StringId("Average")] Average
    }
}
