/*
 * Two warp choices, QuadWarp (0) and FastQuadWarp (1), each tagged with a StringId in the enum's
 * scope.
 */
using Dalledor.Localization;

namespace Recar2.Algorithms
{
    [LocalizationScope("Recar2.RecogStencil.QuadWarpType")]
    public enum QuadWarpType
    {
        [StringId("QuadWarp")] QuadWarp,

        [StringId("FastQuadWarp")] FastQuadWarp


    }
}
