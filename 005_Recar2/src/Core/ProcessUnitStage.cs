/*
 * Stages a process unit can report, running from inactive through motion, location, recognition
 * and decision to vehicle type classification. Each value is localized under its own name in the
 * ProcessUnitStage scope.
 */
using Dalledor.Localization;

namespace Recar2.Core
{
    [LocalizationScope("Recar2.Core.Kernel.ProcessUnitStage")]
    public enum ProcessUnitStage
    {
        [StringId(nameof(NotActive))]
        NotActive = 0,

        [StringId(nameof(Unknown))]
        Unknown = 1,

        [StringId(nameof(NoMotion))]
        NoMotion = 2,

        [StringId(nameof(Motion))]
        Motion = 3,

        [StringId(nameof(Locate))]
        Locate = 4,

        [StringId(nameof(Recognition))]
        Recognition = 5,

        [StringId(nameof(Decision))]
        Decision = 6,

        [StringId(nameof(VehicleTypeClassification))]
        VehicleTypeClassification = 7
    }
}
