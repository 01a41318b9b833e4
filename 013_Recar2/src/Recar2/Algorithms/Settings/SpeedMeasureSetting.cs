/*
 * Exposes a speed-measurement parameter set as editable settings, of which only two are live: an
 * enabled flag and a measurement mode. The constructor keeps the passed parameters object, builds
 * per-instance metadata from it so the defaults match that object, and registers both settings.
 * Fetch copies those two values in from a parameters object. GetSnapshot builds a new parameters
 * object whose corner coordinates and real-area sizes come from the object kept by the
 * constructor, and whose flag and mode come from the current settings.
 */
using Dalledor;
using Dalledor.Localization;
using Dalledor.Setup.Settings;
using Dalledor.Verify;

namespace Recar2.Algorithms.Settings;

/// <summary>
/// Настройка измерения скорости
/// </summary>
public sealed class SpeedMeasureSetting : AlgorithmSettingsBase<SpeedMeasureParameters> {
    /// <summary>
    /// Prefix for every localization key in this class; the nested metadata combines it with member
    /// names, such as the scope plus "IsEnabled".
    /// </summary>
    private static readonly LocalizationScope LocalizationScope = new("Recar2.SpeedMeasureSetting");
    
    /// <summary>
    /// Runs once per type, before the first instance is built, so this assembly's localized
    /// resources are loaded before any display string is needed.
    /// </summary>
    static SpeedMeasureSetting() {
        Locales.LoadFromAssembly(typeof(SpeedMeasureSetting).Assembly);
    }
    
    /// <summary>
    /// Throws through Argument.IsNotNull when defaults is null, before anything is stored.
    /// </summary>
    public SpeedMeasureSetting(SpeedMeasureParameters defaults) {
        Argument.IsNotNull(defaults, nameof(defaults));
        
        SpeedMeasureParameters = defaults;
        
        // Metadata is built per instance rather than statically, because its default values are
        // read from the defaults argument.
        var metadata = new Metadata(SpeedMeasureParameters);
        // Each assignment inside the array initializer both sets the get-only property and stores
        // the same object in Settings, so a value changed through IsEnabled is the value the
        // Settings list holds.
        Settings = new ISetting[] {
            IsEnabled = new BooleanSetting(metadata.IsEnabled),
            SpeedMeasureMode = new EnumSetting<SpeedMeasureModeEnum>(metadata.SpeedMeasureMode)
        };
    }
    
    /// <summary>
    /// Возвращает ширину реальной области
    /// </summary>
    public IIntervalSetting<float> WidthRealArea { get; }
    
    /// <summary>
    /// Возвращает длину реальной области
    /// </summary>
    public IIntervalSetting<float> LengthRealArea { get; }
    
    /// <summary>
    /// Возвращает координату x левой верхней точки
    /// </summary>
    public IIntervalSetting<float> LeftUpperPointX { get; }
    
    /// <summary>
    /// Возвращает координату x правой верхней точки
    /// </summary>
    public IIntervalSetting<float> RightUpperPointX { get; }
    
    /// <summary>
    /// Возвращает координату x правой нижней точки
    /// </summary>
    public IIntervalSetting<float> RightDownPointX { get; }
    
    /// <summary>
    /// Возвращает координату x левой нижней точки
    /// </summary>
    public IIntervalSetting<float> LeftDownPointX { get; }
    
    /// <summary>
    /// Возвращает координату y левой верхней точки
    /// </summary>
    public IIntervalSetting<float> LeftUpperPointY { get; }
    
    /// <summary>
    /// Возвращает координату y правой верхней точки
    /// </summary>
    public IIntervalSetting<float> RightUpperPointY { get; }
    
    /// <summary>
    /// Возвращает координату y правой нижней точки
    /// </summary>
    public IIntervalSetting<float> RightDownPointY { get; }
    
    /// <summary>
    /// Возвращает координату y левой нижней точки
    /// </summary>
    public IIntervalSetting<float> LeftDownPointY { get; }

    public ISetting<bool> IsEnabled { get; }
    
    /// <summary>
    /// Holds the object passed to the constructor and is never replaced; GetSnapshot reads all
    /// coordinates and area sizes from it.
    /// </summary>
    public SpeedMeasureParameters SpeedMeasureParameters { get; }

    [NotNull]
    public IRestrictedSetting<SpeedMeasureModeEnum> SpeedMeasureMode { get; }

    /// <summary>
    /// Copies only the flag and the mode; the coordinates and area sizes in parameters are not
    /// kept, so a later GetSnapshot still returns the constructor's geometry.
    /// </summary>
    public override void Fetch(SpeedMeasureParameters parameters) {
        Argument.IsNotNull(parameters, nameof(parameters));
        IsEnabled.Value = parameters.IsEnabled;
        SpeedMeasureMode.Value = parameters.SpeedMeasureMode;
    }

    public override SpeedMeasureParameters GetSnapshot() {
        float leftUpperPointX = SpeedMeasureParameters.LeftUpperPointX;
        float rightUpperPointX = SpeedMeasureParameters.RightUpperPointX;
        float rightDownPointX = SpeedMeasureParameters.RightDownPointX;
        float leftDownPointX = SpeedMeasureParameters.LeftDownPointX;
        
        float leftUpperPointY = SpeedMeasureParameters.LeftUpperPointY;
        float rightUpperPointY = SpeedMeasureParameters.RightUpperPointY;
        float rightDownPointY = SpeedMeasureParameters.RightDownPointY;
        float leftDownPointY = SpeedMeasureParameters.LeftDownPointY;

        float widthRealArea = SpeedMeasureParameters.WidthRealArea;
        float lengthRealArea = SpeedMeasureParameters.LengthRealArea;
        
        // Arguments are positional: four x coordinates, then four y coordinates, each in
        // left-upper, right-upper, right-down, left-down order, then width, then length, then the
        // two live values. All ten geometry values are float, so a reordering compiles and swaps
        // values silently.
        return new SpeedMeasureParameters(leftUpperPointX, rightUpperPointX, rightDownPointX, leftDownPointX, 
            leftUpperPointY, rightUpperPointY, rightDownPointY, leftDownPointY,
            widthRealArea, lengthRealArea, IsEnabled.Value, SpeedMeasureMode.Value);
    }

    /// <summary>
    /// Built once per settings instance from the defaults; both entries put their setting in the
    /// algorithm configuration category.
    /// </summary>
    private sealed class Metadata {
        public Metadata(SpeedMeasureParameters defaults) {
            Argument.IsNotNull(defaults, nameof(defaults));
            
            // The boolean flag uses interval metadata with no bounds set, only a name, a display
            // key, a format and a default.
            IsEnabled = new IntervalSettingMetadata<bool>
            {
                Name = nameof(IsEnabled),
                DisplayNameSource = new LocalizedString(LocalizationScope + nameof(IsEnabled)),
                FormatString = "{0}",
                DefaultValue = defaults.IsEnabled,
                Category = Categories.СonfiguringAlgorithm,
            };

            // Unlike IsEnabled, the mode also carries a description key.
            SpeedMeasureMode = new RestrictedSettingMetadata<SpeedMeasureModeEnum>
            {
                Name = nameof(SpeedMeasureMode),
                DisplayNameSource = new LocalizedString(LocalizationScope + nameof(SpeedMeasureMode)),
                DescriptionSource = new LocalizedString(LocalizationScope + "SpeedMeasureModeDescription"),
                FormatString = "{0}",
                DefaultValue = defaults.SpeedMeasureMode,
                Category = Categories.СonfiguringAlgorithm,
            };
        }
        
        /// <summary>
        /// Получает метаданные IsEnabled.
        /// Включение/отключение алгоритма измерения скорости.
        /// </summary>
        [NotNull]
        public IntervalSettingMetadata<bool> IsEnabled { get; }

        [NotNull]
        public RestrictedSettingMetadata<SpeedMeasureModeEnum> SpeedMeasureMode { get; }
        
        /// <summary>
        /// Static, so each category object is created once per type and shared by all instances.
        /// </summary>
        private static class Categories {
            [NotNull]
            public static SettingCategory СonfiguringAlgorithm { get; } = new(
                nameof(СonfiguringAlgorithm), new LocalizedString(LocalizationScope + nameof(СonfiguringAlgorithm), "Configuring the algorithm"));

            [NotNull]
            public static SettingCategory SettingQuadrilateral { get; } = new(
                nameof(SettingQuadrilateral), new LocalizedString(LocalizationScope + nameof(SettingQuadrilateral), "Setting up a quadrilateral"));

            [NotNull]
            public static SettingCategory SettingRealArea { get; } = new(
                nameof(SettingRealArea), new LocalizedString(LocalizationScope + nameof(SettingRealArea), "Dimensions of the actual selected area"));
        }
    }
}
