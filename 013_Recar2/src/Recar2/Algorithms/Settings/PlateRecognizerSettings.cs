/*
 * Turns plate recognizer parameters into editable settings and back: Fetch loads a parameters
 * object into the image-warp setting and a private model list, and GetSnapshot builds a new
 * parameters object from both.
 */
using System.Collections.Generic;
using Dalledor;
using Dalledor.Localization;
using Dalledor.Setup.Settings;

namespace Recar2.Algorithms.Settings;

public sealed class PlateRecognizerSettings : AlgorithmSettingsBase<PlateRecognizerParameters>
{
    private static readonly Dalledor.Localization.LocalizationScope LocalizationScope = new("Recar2.PlateRecognizerSettings");

    /// <summary>
    /// Loads this assembly's locales once, before the first instance exists, so the localized
    /// display name below can be resolved.
    /// </summary>
    static PlateRecognizerSettings()
    {
        Locales.LoadFromAssembly(typeof(PlateRecognizerSettings).Assembly);
    }

    public PlateRecognizerSettings()
    {
        // Only the image-warp flag is put in Settings, so the model list gets no editor.
        Settings = new ISetting[] { UseImageWarp = new BooleanSetting(Metadata.UseImageWarp) };
    }

    [NotNull] public BooleanSetting UseImageWarp { get; }

    /// <summary>
    /// The enabled models have no editor here; they are kept as fetched and handed back in the
    /// snapshot.
    /// </summary>
    private IReadOnlyList<string> _idModelsEnabled = PlateRecognizerParameters.Defaults.IdModelsEnabled;

    public override void Fetch(PlateRecognizerParameters parameters)
    {
        // The null check runs before any assignment, so a rejected call leaves both values as they
        // were.
        Verify.Argument.IsNotNull(parameters, nameof(parameters));
        UseImageWarp.Value = parameters.UseImageWarp;
        _idModelsEnabled = parameters.IdModelsEnabled;
    }

    public override PlateRecognizerParameters GetSnapshot()
        => new PlateRecognizerParameters(UseImageWarp.Value, _idModelsEnabled);

    private static class Metadata
    {
        [NotNull]
        public static SettingMetadata<bool> UseImageWarp { get; } = new()
        {
            Name = nameof(UseImageWarp),
            DisplayNameSource = new LocalizedString(LocalizationScope + nameof(UseImageWarp)),
            FormatString = "{0}",
            DefaultValue = PlateRecognizerParameters.Defaults.UseImageWarp
        };
    }
}
