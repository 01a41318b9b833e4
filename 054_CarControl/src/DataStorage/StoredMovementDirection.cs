/*
 * Lists stored movement directions. Each member has a StringId, so its display text is looked up
 * in the MovementDirectionConverter localization scope.
 */
using Dalledor.Localization;

namespace CarControl.DataStorage
{
    [LocalizationScope("Automarshal.Framework.MovementDirectionConverter")]
    public enum StoredMovementDirection
    {
        [StringId("Undefined")]
        Undefined,
        [StringId("BottomUp")]
        BottomUp,
        [StringId("TopDown")]
        TopDown
    }
}
