/*
 * Turns each ProcessUnitStage value into a display string for the current locale, using a lookup
 * scope named after the enum. The static constructor creates that scope and loads locale resources
 * from this assembly before the first lookup. Each listed stage looks up its own member name as
 * the string id. Any other value falls back to the Unknown entry.
 */
using Dalledor.Localization;

namespace Recar2.Core {
    /// <summary>
    /// Extensions for <see cref="ProcessUnitStage"/> enumeration.
    /// </summary>
    public static class ProcessUnitStageExtensions {
        static ProcessUnitStageExtensions() {
            LocalizationScope = new LocalizationScope("Recar2.Core.ProcessUnitStage");
            Locales.LoadFromAssembly(typeof(ProcessUnitStageExtensions).Assembly);
        }

        static LocalizationScope LocalizationScope { get; }

        static string GetLocalizedString(string stringId) {
            // The lookup key joins the scope with the string id. For example,
            // ProcessUnitStage.Motion looks up the scope plus "Motion".
            return Locale.Current.GetString(LocalizationScope + stringId);
        }

        /// <summary>
        /// Returns a localized string representation of the process unit stage.
        /// </summary>
        /// <returns>A localized string representation of the process unit stage.</returns>
        public static string ToLocalizedString(this ProcessUnitStage state) {
            switch (state) {
                case ProcessUnitStage.NotActive:
                    return GetLocalizedString(nameof(ProcessUnitStage.NotActive));
                case ProcessUnitStage.NoMotion:
                    return GetLocalizedString(nameof(ProcessUnitStage.NoMotion));
                case ProcessUnitStage.Motion:
                    return GetLocalizedString(nameof(ProcessUnitStage.Motion));
                case ProcessUnitStage.Locate:
                    return GetLocalizedString(nameof(ProcessUnitStage.Locate));
                case ProcessUnitStage.Recognition:
                    return GetLocalizedString(nameof(ProcessUnitStage.Recognition));
                case ProcessUnitStage.Decision:
                    return GetLocalizedString(nameof(ProcessUnitStage.Decision));
                case ProcessUnitStage.VehicleTypeClassification:
                    return GetLocalizedString(nameof(ProcessUnitStage.VehicleTypeClassification));
                case ProcessUnitStage.Unknown:
                    return GetLocalizedString(nameof(ProcessUnitStage.Unknown));
                default:
                    // Values outside the listed members, such as an integer cast to the enum, get
                    // the Unknown text instead of causing an error.
                    return GetLocalizedString("Unknown");
            }
        }
    }
}
