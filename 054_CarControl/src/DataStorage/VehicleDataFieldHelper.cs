using System.Collections.Generic;

using Dalledor;
using Dalledor.Localization;

namespace CarControl.DataStorage
{
    /// <summary>
    /// Holds shared constants and localized column names for vehicle database fields.
    /// </summary>
    public static class VehicleDataFieldHelper
    {
        /// <summary>
        /// Default value for copy values to log.
        /// </summary>
        public const bool DefaultCopyValuesToLog = false;

        /// <summary>
        /// Localization scope for the vehicle database strings.
        /// </summary>
        private static readonly LocalizationScope LocalizationScope = new LocalizationScope("Automarshal.VehicleDatabases");

        /// <summary>
        /// Gets the short name for a plate column.
        /// </summary>
        public static string PlateColumnName => LocalizationScope.GetLocalizedString("PlateColumnName");

        /// <summary>
        /// Gets the short name for a vehicle type column.
        /// </summary>
        public static string VehicleTypeColumnName => LocalizationScope.GetLocalizedString("VehicleTypeColumnName");

        /// <summary>
        /// Returns a list of localizations of the plate column name, for all the supported locales.
        /// </summary>
        public static IReadOnlyList<string> GetPlateColumnNamesForAllLocales()
        {
            var result = new List<string>();

            // Each known locale is queried separately, so a plate column can be recognized by its
            // name in any language, not just the current UI language.
            foreach (var locale in Locales.Known)
            {
                var name = locale.GetString(LocalizationScope.GetFullStringId("PlateColumnName"));

                // Locales without a translation return a blank or null string, which is skipped,
                // so the list may be shorter than Locales.Known and may contain the same name more
                // than once.
                if (!string.IsNullOrWhiteSpace(name))
                    result.Add(name);
            }

            return result;
        }
    }
}
