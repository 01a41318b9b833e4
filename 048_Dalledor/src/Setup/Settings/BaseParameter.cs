/*
 * Holds the identity every parameter shares: its name, a localizable display name and description,
 * a category and an advanced flag. It also holds the control options used to build its editor
 * control. Both constructors get the default options from the subclass through a virtual call that
 * runs before any derived constructor body, so overrides must not depend on state those bodies
 * set. CreateSettingControl passes this parameter and its options to the provider named in the
 * options.
 */
namespace Dalledor.Setup.Settings;

public abstract class BaseParameter : INamedParameter
{
    /// <summary>
    /// This field is never null after construction, because both constructors verify what
    /// CreateDefaultSettingControlOptions returns.
    /// </summary>
    protected SettingControlOptions _settingControlOptions;
    string? _description;

    protected abstract SettingControlOptions CreateDefaultSettingControlOptions();

    protected BaseParameter(string name, string displayName, SettingCategory category, bool advanced)
    {
        Verify.Argument.IsNeitherNullNorWhitespace(name, nameof(name));

        Name = name;
        // An empty display name falls back to the name, and a null category becomes
        // SettingCategory.Default.
        DisplayNameSource = new Localization.ConstantString(string.IsNullOrEmpty(displayName) ? name : displayName);
        Category = category ?? SettingCategory.Default;
        Advanced = advanced;

        _settingControlOptions = CreateDefaultSettingControlOptions();
        Verify.State.IsTrue(_settingControlOptions != null, $"{nameof(CreateDefaultSettingControlOptions)}() must return a value.");
    }

    protected BaseParameter(ParameterMetadata metadata)
    {
        Verify.Argument.IsNotNull(metadata, nameof(metadata));
        Verify.Argument.IsTrue(!string.IsNullOrWhiteSpace(metadata.Name), nameof(metadata), "Name was not specified.");

        Name = metadata.Name;
        // Without a display name source, the name itself is shown as a constant string.
        DisplayNameSource = metadata.DisplayNameSource ?? new Localization.ConstantString(metadata.Name);
        Category = metadata.Category ?? SettingCategory.Default;
        Advanced = metadata.IsAdvanced;
        DescriptionSource = metadata.DescriptionSource;

        _settingControlOptions = CreateDefaultSettingControlOptions();
        Verify.State.IsTrue(_settingControlOptions != null, $"{nameof(CreateDefaultSettingControlOptions)}() must return a value.");
    }

    public string Name { get; }

    Localization.IStringSource DisplayNameSource { get; }
    public string DisplayName => DisplayNameSource.Value;

    Localization.IStringSource? DescriptionSource { get; }
    public string? Description
    {
        // An explicitly assigned description overrides the source, and assigning null falls back
        // to the source again.
        get => _description ?? DescriptionSource?.Value;
        set => _description = value;
    }

    public SettingCategory Category { get; }
    public bool Advanced { get; }

    public virtual SettingControlOptions SettingControlOptions
    {
        get => _settingControlOptions;
        set
        {
            // Null options are rejected, so CreateSettingControl always has a provider to call.
            Verify.Argument.IsNotNull(value, nameof(value));
            _settingControlOptions = value;
        }
    }

    public Controls.BaseSettingControl CreateSettingControl()
    {
        return _settingControlOptions.SettingControlProvider.CreateSettingControl(this, _settingControlOptions);
    }

    public override string ToString()
    {
        return DisplayName;
    }
}
