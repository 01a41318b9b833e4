/*
 * Settings wrapper with no editable values; the parameters pass through as a default object.
 */
using Dalledor.Localization;
using Dalledor.Setup.Settings;

namespace Recar2.Algorithms.Settings;

public sealed class VehicleTypeClassifierSettings : AlgorithmSettingsBase<VehicleTypeClassifierParameters> {
    public VehicleTypeClassifierSettings()
    {
        Settings = new ISetting[] { };
    }

    static VehicleTypeClassifierSettings()
    {
        Locales.LoadFromAssembly(typeof(VehicleTypeClassifierSettings).Assembly);
    }

    /// <summary>
    /// Ignores its argument and accepts null.
    /// </summary>
    public override void Fetch(VehicleTypeClassifierParameters parameters)
    {
    }

    public override VehicleTypeClassifierParameters GetSnapshot()
    {
        // Always returns a new default-constructed object.
        return new VehicleTypeClassifierParameters();
    }
}
