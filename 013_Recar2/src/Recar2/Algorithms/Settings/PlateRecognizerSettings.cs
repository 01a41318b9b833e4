namespace Recar2.Algorithms.Settings;

/// <summary>
/// Settings type for plate recognition; parameters come from PlateRecognizerParameters.
/// </summary>
public sealed class PlateRecognizerSettings : AlgorithmSettingsBase<PlateRecognizerParameters>
{
    /// <summary>
    /// Scope name selects this class's localized texts; renaming breaks lookups.
    /// </summary>
    private static readonly Dalledor.Localization.LocalizationScope LocalizationScope = new("Recar2.PlateRecognizerSettings");
}
