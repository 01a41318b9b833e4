/*
 * Direction a vehicle travels, with Undefined as zero; each name is localized in the
 * VehicleDirection scope.
 */
using Dalledor.AppServices;
using Dalledor.Localization;

namespace Recar2.Core
{
    [LocalizationScope("Recar2.Core.VehicleDirection")]
    public enum VehicleDirection
    {
        [StringId(nameof(Undefined))]
        Undefined = 0,

        [StringId(nameof(Entry))]
        Entry = 1,

        [StringId(nameof(Exit))]
        Exit = 2
    }
}
