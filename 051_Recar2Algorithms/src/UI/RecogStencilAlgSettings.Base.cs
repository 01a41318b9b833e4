/*
 * Turns the parameters of the stencil recognition algorithm into editable, localized settings and
 * converts between those settings and a RecogStencilAlgParameters object. The nested static
 * Metadata class describes each setting once: its name, localization keys, category (from
 * Categories), its default from RecogStencilAlgParameters.Defaults and, for numbers, the allowed
 * range and step. The instance constructor wraps each metadata object in a new setting, exposes it
 * through a typed property and also lists it in the base class Settings array. GetSnapshot reads
 * all current values into a new parameters object, and Fetch writes a parameters object back into
 * the settings field by field. The static constructor loads locale resources before any instance,
 * and so before any metadata, is created.
 */
using Dalledor.Localization;
using Dalledor.Setup.Settings;
using Recar2.Algorithms.Settings;

namespace Recar2.Algorithms.UI
{
    /// <summary>
    /// Настройки алгоритма распознавания штампа.
    /// </summary>
    public class RecogStencilAlgSettings : AlgorithmSettingsBase<RecogStencilAlgParameters>
    {
        /// <summary>
        /// Shared prefix for every localization key in this class. Categories and Metadata combine
        /// it with a category or setting name, and with the setting name plus "Description" for
        /// help texts. Because those names come from nameof, renaming a property also changes its
        /// keys.
        /// </summary>
        private static readonly LocalizationScope LocalizationScope = new LocalizationScope(
            "Recar2.RecogStencil.Settings");
        /// <summary>
        /// Declared as IIntervalSetting&lt;int&gt; but created as an IntegerSetting. Its value is
        /// the first argument in GetSnapshot and the first assignment in Fetch.
        /// </summary>
        public IIntervalSetting<int> LocalizationBrightStep { get; }

        /// <summary>
        /// Declared here among the plate settings but belongs to the Recognition category, and its
        /// setting is created near the end of the constructor array.
        /// </summary>
        public IRestrictedSetting<bool> RecognTryRecoveryPlateNeuro { get; }

        /// <summary>
        /// The boolean settings are declared as IRestrictedSetting&lt;bool&gt; and created as
        /// BooleanSetting.
        /// </summary>
        public IRestrictedSetting<bool> FirstGoodModelOut { get; }

        /// <summary>
        /// The property has the same name as its enum type, so inside this class ZoneSearchMethod
        /// can mean either the enum or this member, depending on context.
        /// </summary>
        public IRestrictedSetting<ZoneSearchMethod> ZoneSearchMethod { get; }

        /// <summary>
        /// The four plate bounds are independent settings; GetSnapshot passes them as separate
        /// integer arguments in the order min width, max width, min height, max height.
        /// </summary>
        public IIntervalSetting<int> MinPlateWidth { get; }

        public IIntervalSetting<int> MaxPlateWidth { get; }

        public IIntervalSetting<int> MinPlateHeight { get; }

        public IIntervalSetting<int> MaxPlateHeight { get; }

        /// <summary>
        /// GetSnapshot packs these six symbol values into one SymbolProperties object, and Fetch
        /// reads them back from parameters.SymbolProperties.
        /// </summary>
        public IIntervalSetting<int> SymbolMinWidth { get; }

        public IIntervalSetting<int> SymbolMaxWidth { get; }

        public IIntervalSetting<int> SymbolMinHeight { get; }

        public IIntervalSetting<int> SymbolMaxHeight { get; }

        public IIntervalSetting<int> SymbolMinSquare { get; }

        public IIntervalSetting<int> SymbolMaxSquare { get; }

        /// <summary>
        /// The two symbol-count limits are separate integers; GetSnapshot passes them right after
        /// the SymbolProperties argument.
        /// </summary>
        public IIntervalSetting<int> MinAllowRecogSymbolCount { get; }

        public IIntervalSetting<int> MaxAllowUnrecogSymbolCount { get; }

        /// <summary>
        /// This double setting goes into GetSnapshot ahead of SegmKDX and SegmKDY, even though it
        /// is listed later in the constructor array.
        /// </summary>
        public IIntervalSetting<double> SymbolRecogMinProbability { get; }

        /// <summary>
        /// Segmentation coefficients along X and Y, both declared as IIntervalSetting&lt;double&gt;
        /// and created as DoubleSetting.
        /// </summary>
        public IIntervalSetting<double> SegmKDX { get; }

        public IIntervalSetting<double> SegmKDY { get; }

        /// <summary>
        /// Boolean in the Segmentation category, passed between SegmKDY and ThSymbolsIntersection
        /// in GetSnapshot.
        /// </summary>
        public IRestrictedSetting<bool> ReplaceStencilSymbPosition { get; }

        public IIntervalSetting<double> ThSymbolsIntersection { get; }

        /// <summary>
        /// Brightness step for the Recognition category; a separate setting from
        /// LocalizationBrightStep with a different lower bound.
        /// </summary>
        public IIntervalSetting<int> RecognitionBrightStep { get; }

        /// <summary>
        /// Runs once, before the first instance is created. The instance constructor is the only
        /// code that reads Metadata, and Metadata is the only code that reads Categories, so locale
        /// loading always comes before their LocalizedString objects are built.
        /// </summary>
        static RecogStencilAlgSettings()
        {
            Locales.LoadFromAssembly(typeof(RecogStencilAlgSettings).Assembly);
        }

        /// <summary>
        /// Creates a new setting object for each of the 22 metadata entries. The metadata is static
        /// and shared by every instance, while each instance owns its own settings and values.
        /// </summary>
        public RecogStencilAlgSettings()
        {
            // Each assignment in the initializer sets the typed property and yields the same
            // object as an array element, so a property and its Settings entry are one object. The
            // array follows category order (plate localization, symbol properties, segmentation,
            // recognition), not the declaration order. Adding a setting needs a property, a
            // metadata entry, an entry here and matching lines in GetSnapshot and Fetch.
            Settings = new IGeneralSetting[]
            {
                LocalizationBrightStep = new IntegerSetting(Metadata.LocalizationBrightStep),
                FirstGoodModelOut = new BooleanSetting(Metadata.FirstGoodModelOut),
                ZoneSearchMethod = new EnumSetting<ZoneSearchMethod>(Metadata.ZoneSearchMethod),
                MinPlateWidth = new IntegerSetting(Metadata.MinPlateWidth),
                MaxPlateWidth = new IntegerSetting(Metadata.MaxPlateWidth),
                MinPlateHeight = new IntegerSetting(Metadata.MinPlateHeight),
                MaxPlateHeight = new IntegerSetting(Metadata.MaxPlateHeight),
                SymbolMinWidth = new IntegerSetting(Metadata.SymbolMinWidth),
                SymbolMaxWidth = new IntegerSetting(Metadata.SymbolMaxWidth),
                SymbolMinHeight = new IntegerSetting(Metadata.SymbolMinHeight),
                SymbolMaxHeight = new IntegerSetting(Metadata.SymbolMaxHeight),
                SymbolMinSquare = new IntegerSetting(Metadata.SymbolMinSquare),
                SymbolMaxSquare = new IntegerSetting(Metadata.SymbolMaxSquare),
                SegmKDX = new DoubleSetting(Metadata.SegmKDX),
                SegmKDY = new DoubleSetting(Metadata.SegmKDY),
                ReplaceStencilSymbPosition = new BooleanSetting(Metadata.ReplaceStencilSymbPosition),
                ThSymbolsIntersection = new DoubleSetting(Metadata.ThSymbolsIntersection),
                RecognTryRecoveryPlateNeuro = new BooleanSetting(Metadata.RecognTryRecoveryPlateNeuro),
                RecognitionBrightStep = new IntegerSetting(Metadata.RecognitionBrightStep),
                MinAllowRecogSymbolCount = new IntegerSetting(Metadata.MinAllowRecogSymbolCount),
                MaxAllowUnrecogSymbolCount = new IntegerSetting(Metadata.MaxAllowUnrecogSymbolCount),
                SymbolRecogMinProbability = new DoubleSetting(Metadata.SymbolRecogMinProbability),
            };
        }

        /// <summary>
        /// Four display groups. Each pairs an identifier with a LocalizedString whose key is
        /// LocalizationScope combined with the same identifier and whose second argument is an
        /// English text.
        /// </summary>
        private static class Categories
        {
            public static SettingCategory PlateLocalization { get; } = new SettingCategory(
                "PlateLocalization", new LocalizedString(LocalizationScope + "PlateLocalization", "Plate Localization"));

            public static SettingCategory SymbolProperties { get; } = new SettingCategory(
                "SymbolProperties", new LocalizedString(LocalizationScope + "SymbolProperties", "Symbol Properties"));

            public static SettingCategory Segmentation { get; } = new SettingCategory(
                "Segmentation", new LocalizedString(LocalizationScope + "Segmentation", "Segmentation"));

            public static SettingCategory Recognition { get; } = new SettingCategory(
                "Recognition", new LocalizedString(LocalizationScope + "Recognition", "Recognition"));

        }

        /// <summary>
        /// Holds one static metadata object per setting, built once and shared by all instances of
        /// the outer class.
        /// </summary>
        private static class Metadata
        {
            /// <summary>
            /// The metadata properties are getter-only statics with no initializers, so this
            /// constructor is the only place they are assigned. Categories is initialized before
            /// its first property is read here.
            /// </summary>
            static Metadata()
            {
                #region Category - Plate localization

                // Integer settings use IntervalSettingMetadata with a minimum, maximum and step.
                // Defaults come from RecogStencilAlgParameters.Defaults, so the settings and the
                // parameter type share one source of default values. Here the range is 1 to 255 in
                // steps of 1.
                LocalizationBrightStep = new IntervalSettingMetadata<int>
                {
                    Name = nameof(LocalizationBrightStep),
                    DisplayNameSource = new LocalizedString(LocalizationScope + nameof(LocalizationBrightStep), null),
                    DescriptionSource = new LocalizedString(LocalizationScope + (nameof(LocalizationBrightStep) + "Description"), null),
                    Category = Categories.PlateLocalization,
                    FormatString = @"{0}",
                    DefaultValue = RecogStencilAlgParameters.Defaults.LocalizationBrightStep,
                    MinimumValue = 1,
                    MaximumValue = 255,
                    Step = 1,
                };

                // Boolean settings use plain SettingMetadata with no range or step, only name,
                // texts, category, format and default.
                FirstGoodModelOut = new SettingMetadata<bool>
                {
                    Name = nameof(FirstGoodModelOut),
                    DisplayNameSource = new LocalizedString(LocalizationScope + nameof(FirstGoodModelOut), null),
                    DescriptionSource = new LocalizedString(LocalizationScope + (nameof(FirstGoodModelOut) + "Description"), null),
                    Category = Categories.PlateLocalization,
                    FormatString = @"{0}",
                    DefaultValue = RecogStencilAlgParameters.Defaults.FirstGoodModelOut
                };
                
                // The enum setting uses RestrictedSettingMetadata but gets no list of allowed
                // values here; only the same fields as a boolean are filled in.
                ZoneSearchMethod = new RestrictedSettingMetadata<ZoneSearchMethod>
                {
                    Name = nameof(ZoneSearchMethod),
                    DisplayNameSource = new LocalizedString(LocalizationScope + nameof(ZoneSearchMethod), null),
                    DescriptionSource = new LocalizedString(LocalizationScope + (nameof(ZoneSearchMethod) + "Description"), null),
                    Category = Categories.PlateLocalization,
                    FormatString = @"{0}",
                    DefaultValue = RecogStencilAlgParameters.Defaults.ZoneSearchMethod,
                };
                
                // Plate width minimum, 3 to 10000 in steps of 1; MaxPlateWidth has the same range.
                MinPlateWidth = new IntervalSettingMetadata<int>
                {
                    Name = nameof(MinPlateWidth),
                    DisplayNameSource = new LocalizedString(LocalizationScope + nameof(MinPlateWidth), null),
                    DescriptionSource = new LocalizedString(LocalizationScope + (nameof(MinPlateWidth) + "Description"), null),
                    Category = Categories.PlateLocalization,
                    FormatString = @"{0}",
                    DefaultValue = RecogStencilAlgParameters.Defaults.MinPlateWidth,
                    MinimumValue = 3,
                    MaximumValue = 10000,
                    Step = 1,
                };

                MaxPlateWidth = new IntervalSettingMetadata<int>
                {
                    Name = nameof(MaxPlateWidth),
                    DisplayNameSource = new LocalizedString(LocalizationScope + nameof(MaxPlateWidth), null),
                    DescriptionSource = new LocalizedString(LocalizationScope + (nameof(MaxPlateWidth) + "Description"), null),
                    Category = Categories.PlateLocalization,
                    FormatString = @"{0}",
                    DefaultValue = RecogStencilAlgParameters.Defaults.MaxPlateWidth,
                    MinimumValue = 3,
                    MaximumValue = 10000,
                    Step = 1,
                };

                // Plate heights start at 5 rather than the 3 used for widths; the upper limit is
                // still 10000.
                MinPlateHeight = new IntervalSettingMetadata<int>
                {
                    Name = nameof(MinPlateHeight),
                    DisplayNameSource = new LocalizedString(LocalizationScope + nameof(MinPlateHeight), null),
                    DescriptionSource = new LocalizedString(LocalizationScope + (nameof(MinPlateHeight) + "Description"), null),
                    Category = Categories.PlateLocalization,
                    FormatString = @"{0}",
                    DefaultValue = RecogStencilAlgParameters.Defaults.MinPlateHeight,
                    MinimumValue = 5,
                    MaximumValue = 10000,
                    Step = 1,
                };

                MaxPlateHeight = new IntervalSettingMetadata<int>
                {
                    Name = nameof(MaxPlateHeight),
                    DisplayNameSource = new LocalizedString(LocalizationScope + nameof(MaxPlateHeight), null),
                    DescriptionSource = new LocalizedString(LocalizationScope + (nameof(MaxPlateHeight) + "Description"), null),
                    Category = Categories.PlateLocalization,
                    FormatString = @"{0}",
                    DefaultValue = RecogStencilAlgParameters.Defaults.MaxPlateHeight,
                    MinimumValue = 5,
                    MaximumValue = 10000,
                    Step = 1,
                };

                #endregion

                #region Category - Symbol properties

                // None of the six symbol entries sets a DescriptionSource, unlike the other
                // groups. They read their defaults from the nested Defaults.SymbolProperties
                // object, not from top-level Defaults members. Widths allow 1 to 1000.
                SymbolMinWidth = new IntervalSettingMetadata<int>
                {
                    Name = nameof(SymbolMinWidth),
                    DisplayNameSource = new LocalizedString(LocalizationScope + nameof(SymbolMinWidth), null),
                    Category = Categories.SymbolProperties,
                    FormatString = @"{0}",
                    DefaultValue = RecogStencilAlgParameters.Defaults.SymbolProperties.MinWidth,
                    MinimumValue = 1,
                    MaximumValue = 1000,
                    Step = 1,
                };

                SymbolMaxWidth = new IntervalSettingMetadata<int>
                {
                    Name = nameof(SymbolMaxWidth),
                    DisplayNameSource = new LocalizedString(LocalizationScope + nameof(SymbolMaxWidth), null),
                    Category = Categories.SymbolProperties,
                    FormatString = @"{0}",
                    DefaultValue = RecogStencilAlgParameters.Defaults.SymbolProperties.MaxWidth,
                    MinimumValue = 1,
                    MaximumValue = 1000,
                    Step = 1
                };

                // Symbol heights use the same 1 to 1000 range as widths.
                SymbolMinHeight = new IntervalSettingMetadata<int>
                {
                    Name = nameof(SymbolMinHeight),
                    DisplayNameSource = new LocalizedString(LocalizationScope + nameof(SymbolMinHeight), null),
                    Category = Categories.SymbolProperties,
                    FormatString = @"{0}",
                    DefaultValue = RecogStencilAlgParameters.Defaults.SymbolProperties.MinHeight,
                    MinimumValue = 1,
                    MaximumValue = 1000,
                    Step = 1
                };

                SymbolMaxHeight = new IntervalSettingMetadata<int>
                {
                    Name = nameof(SymbolMaxHeight),
                    DisplayNameSource = new LocalizedString(LocalizationScope + nameof(SymbolMaxHeight), null),
                    Category = Categories.SymbolProperties,
                    FormatString = @"{0}",
                    DefaultValue = RecogStencilAlgParameters.Defaults.SymbolProperties.MaxHeight,
                    MinimumValue = 1,
                    MaximumValue = 1000,
                    Step = 1
                };

                // Symbol square limits allow up to 10000, while the width and height limits stop
                // at 1000.
                SymbolMinSquare = new IntervalSettingMetadata<int>
                {
                    Name = nameof(SymbolMinSquare),
                    DisplayNameSource = new LocalizedString(LocalizationScope + nameof(SymbolMinSquare), null),
                    Category = Categories.SymbolProperties,
                    FormatString = @"{0}",
                    DefaultValue = RecogStencilAlgParameters.Defaults.SymbolProperties.MinSquare,
                    MinimumValue = 1,
                    MaximumValue = 10000,
                    Step = 1
                };

                SymbolMaxSquare = new IntervalSettingMetadata<int>
                {
                    Name = nameof(SymbolMaxSquare),
                    DisplayNameSource = new LocalizedString(LocalizationScope + nameof(SymbolMaxSquare), null),
                    Category = Categories.SymbolProperties,
                    FormatString = @"{0}",
                    DefaultValue = RecogStencilAlgParameters.Defaults.SymbolProperties.MaxSquare,
                    MinimumValue = 1,
                    MaximumValue = 10000,
                    Step = 1
                };
                #endregion

                #region Category - Segmentation

                // Double settings also use IntervalSettingMetadata, but with fractional steps.
                // SegmKDX and SegmKDY share the range 0.0 to 100.0 with step 0.1, which gives 1001
                // positions.
                SegmKDX = new IntervalSettingMetadata<double>
                {
                    Name = nameof(SegmKDX),
                    DisplayNameSource = new LocalizedString(LocalizationScope + nameof(SegmKDX), null),
                    DescriptionSource = new LocalizedString(LocalizationScope + (nameof(SegmKDX) + "Description"), null),
                    Category = Categories.Segmentation,
                    FormatString = @"{0}",
                    DefaultValue = RecogStencilAlgParameters.Defaults.SegmKDX,
                    MinimumValue = 0.0,
                    MaximumValue = 100.0,
                    Step = 0.1
                };

                SegmKDY = new IntervalSettingMetadata<double>
                {
                    Name = nameof(SegmKDY),
                    DisplayNameSource = new LocalizedString(LocalizationScope + nameof(SegmKDY), null),
                    DescriptionSource = new LocalizedString(LocalizationScope + (nameof(SegmKDY) + "Description"), null),
                    Category = Categories.Segmentation,
                    FormatString = @"{0}",
                    DefaultValue = RecogStencilAlgParameters.Defaults.SegmKDY,
                    MinimumValue = 0.0,
                    MaximumValue = 100.0,
                    Step = 0.1
                };

                // A boolean listed under Segmentation rather than Recognition.
                ReplaceStencilSymbPosition = new SettingMetadata<bool>
                {
                    Name = nameof(ReplaceStencilSymbPosition),
                    DisplayNameSource = new LocalizedString(LocalizationScope + nameof(ReplaceStencilSymbPosition), null),
                    DescriptionSource = new LocalizedString(LocalizationScope + (nameof(ReplaceStencilSymbPosition) + "Description"), null),
                    Category = Categories.Segmentation,
                    FormatString = @"{0}",
                    DefaultValue = RecogStencilAlgParameters.Defaults.ReplaceStencilSymbPosition
                };

                // The threshold stays between 0.0 and 1.0 with step 0.01, which gives 101
                // positions counting both ends.
                ThSymbolsIntersection = new IntervalSettingMetadata<double>
                {
                    Name = nameof(ThSymbolsIntersection),
                    DisplayNameSource = new LocalizedString(LocalizationScope + nameof(ThSymbolsIntersection), null),
                    DescriptionSource = new LocalizedString(LocalizationScope + (nameof(ThSymbolsIntersection) + "Description"), null),
                    Category = Categories.Segmentation,
                    FormatString = @"{0}",
                    DefaultValue = RecogStencilAlgParameters.Defaults.ThSymbolsIntersection,
                    MinimumValue = 0.0,
                    MaximumValue = 1.0,
                    Step = 0.01
                };
                
                #endregion

                #region Category Recognition

                // Unlike every other entry, both LocalizedStrings here get the setting name as the
                // second argument instead of null.
                RecognTryRecoveryPlateNeuro = new SettingMetadata<bool>
                {
                    Name = nameof(RecognTryRecoveryPlateNeuro),
                    DisplayNameSource = new LocalizedString(LocalizationScope + nameof(RecognTryRecoveryPlateNeuro), nameof(RecognTryRecoveryPlateNeuro)),
                    DescriptionSource = new LocalizedString(LocalizationScope + (nameof(RecognTryRecoveryPlateNeuro) + "Description"), nameof(RecognTryRecoveryPlateNeuro)),
                    Category = Categories.Recognition,
                    FormatString = @"{0}",
                    DefaultValue = RecogStencilAlgParameters.Defaults.RecognTryRecoveryPlateNeuro
                };


                // Same upper bound as LocalizationBrightStep, but the minimum is 0 instead of 1.
                RecognitionBrightStep = new IntervalSettingMetadata<int>
                {
                    Name = nameof(RecognitionBrightStep),
                    DisplayNameSource = new LocalizedString(LocalizationScope + nameof(RecognitionBrightStep), null),
                    DescriptionSource = new LocalizedString(LocalizationScope + (nameof(RecognitionBrightStep) + "Description"), null),
                    Category = Categories.Recognition,
                    FormatString = @"{0}",
                    DefaultValue = RecogStencilAlgParameters.Defaults.RecognitionBrightStep,
                    MinimumValue = 0,
                    MaximumValue = 255,
                    Step = 1
                };

                // Both symbol-count limits allow 0 to 10 in steps of 1.
                MinAllowRecogSymbolCount = new IntervalSettingMetadata<int>
                {
                    Name = nameof(MinAllowRecogSymbolCount),
                    DisplayNameSource = new LocalizedString(LocalizationScope + nameof(MinAllowRecogSymbolCount), null),
                    DescriptionSource = new LocalizedString(LocalizationScope + (nameof(MinAllowRecogSymbolCount) + "Description"), null),
                    Category = Categories.Recognition,
                    FormatString = @"{0}",
                    DefaultValue = RecogStencilAlgParameters.Defaults.MinAllowRecogSymbolCount,
                    MinimumValue = 0,
                    MaximumValue = 10,
                    Step = 1
                };

                MaxAllowUnrecogSymbolCount = new IntervalSettingMetadata<int>
                {
                    Name = nameof(MaxAllowUnrecogSymbolCount),
                    DisplayNameSource = new LocalizedString(LocalizationScope + nameof(MaxAllowUnrecogSymbolCount), null),
                    DescriptionSource = new LocalizedString(LocalizationScope + (nameof(MaxAllowUnrecogSymbolCount) + "Description"), null),
                    Category = Categories.Recognition,
                    FormatString = @"{0}",
                    DefaultValue = RecogStencilAlgParameters.Defaults.MaxAllowUnrecogSymbolCount,
                    MinimumValue = 0,
                    MaximumValue = 10,
                    Step = 1
                };

                // Probability threshold from 0.0 to 1.0 in steps of 0.05, which gives 21
                // positions: 0.00, 0.05, and so on up to 1.00.
                SymbolRecogMinProbability = new IntervalSettingMetadata<double>
                {
                    Name = nameof(SymbolRecogMinProbability),
                    DisplayNameSource = new LocalizedString(LocalizationScope + nameof(SymbolRecogMinProbability), null),
                    DescriptionSource = new LocalizedString(LocalizationScope + (nameof(SymbolRecogMinProbability) + "Description"), null),
                    Category = Categories.Recognition,
                    FormatString = @"{0}",
                    DefaultValue = RecogStencilAlgParameters.Defaults.SymbolRecogMinProbability,
                    MinimumValue = 0.0,
                    MaximumValue = 1.0,
                    Step = 0.05
                };

                #endregion
            }
            
            /// <summary>
            /// These are declared after the static constructor that assigns them; where they are
            /// declared has no effect on when they are set.
            /// </summary>
            public static IntervalSettingMetadata<int> LocalizationBrightStep { get; }

            public static SettingMetadata<bool> FirstGoodModelOut { get; }

            /// <summary>
            /// Typed as RestrictedSettingMetadata, unlike the boolean entries, which use plain
            /// SettingMetadata.
            /// </summary>
            public static RestrictedSettingMetadata<ZoneSearchMethod> ZoneSearchMethod { get; }

            public static IntervalSettingMetadata<int> MinPlateWidth { get; }

            public static IntervalSettingMetadata<int> MaxPlateWidth { get; }

            public static IntervalSettingMetadata<int> MinPlateHeight { get; }

            public static IntervalSettingMetadata<int> MaxPlateHeight { get; }

            public static IntervalSettingMetadata<int> SymbolMinWidth { get; }

            public static IntervalSettingMetadata<int> SymbolMaxWidth { get; }

            public static IntervalSettingMetadata<int> SymbolMinHeight { get; }

            public static IntervalSettingMetadata<int> SymbolMaxHeight { get; }

            public static IntervalSettingMetadata<int> SymbolMinSquare { get; }

            public static IntervalSettingMetadata<int> SymbolMaxSquare { get; }

            public static IntervalSettingMetadata<double> SegmKDX { get; }

            public static IntervalSettingMetadata<double> SegmKDY { get; }

            public static SettingMetadata<bool> ReplaceStencilSymbPosition { get; }

            public static IntervalSettingMetadata<double> ThSymbolsIntersection { get; }

            public static SettingMetadata<bool> RecognTryRecoveryPlateNeuro { get; }

            public static IntervalSettingMetadata<int> RecognitionBrightStep { get; }
            
            public static IntervalSettingMetadata<int> MinAllowRecogSymbolCount { get; }

            public static IntervalSettingMetadata<int> MaxAllowUnrecogSymbolCount { get; }

            public static IntervalSettingMetadata<double> SymbolRecogMinProbability { get; }
        }

        /// <summary>
        /// Получить параметры алгоритма из текущего состояния настроек.
        /// </summary>
        /// <returns>Параметры алгоритма.</returns>
        public override RecogStencilAlgParameters GetSnapshot() =>
            new RecogStencilAlgParameters(
                LocalizationBrightStep.Value, 
                FirstGoodModelOut.Value,
                ZoneSearchMethod.Value,
                MinPlateWidth.Value, 
                MaxPlateWidth.Value, 
                MinPlateHeight.Value,
                MaxPlateHeight.Value, 
                new SymbolProperties(SymbolMinWidth.Value, SymbolMaxWidth.Value, SymbolMinHeight.Value,
                    SymbolMaxHeight.Value, SymbolMinSquare.Value, SymbolMaxSquare.Value),
                MinAllowRecogSymbolCount.Value,
                MaxAllowUnrecogSymbolCount.Value,
                SymbolRecogMinProbability.Value, 
                SegmKDX.Value,
                SegmKDY.Value, 
                ReplaceStencilSymbPosition.Value,
                ThSymbolsIntersection.Value, 
                RecognitionBrightStep.Value,
                RecognTryRecoveryPlateNeuro.Value);

        /// <summary>
        /// Загрузить параметры алгоритма в настройки.
        /// </summary>
        /// <param name="parameters">Параметры алгоритма.</param>
        public override void Fetch(RecogStencilAlgParameters parameters)
        {
            // Copies each field of parameters into its setting in the same order as the
            // constructor array. The assignments are separate statements, so if a setter throws
            // partway, the settings already assigned keep their new values.
            LocalizationBrightStep.Value = parameters.LocalizationBrightStep;
            FirstGoodModelOut.Value = parameters.FirstGoodModelOut;
            ZoneSearchMethod.Value = parameters.ZoneSearchMethod;
            MinPlateWidth.Value = parameters.MinPlateWidth;
            MaxPlateWidth.Value = parameters.MaxPlateWidth;
            MinPlateHeight.Value = parameters.MinPlateHeight;
            MaxPlateHeight.Value = parameters.MaxPlateHeight;
            // The six symbol values come from the nested SymbolProperties object, mirroring how
            // GetSnapshot builds it from SymbolMinWidth, SymbolMaxWidth, SymbolMinHeight,
            // SymbolMaxHeight, SymbolMinSquare and SymbolMaxSquare.
            SymbolMinWidth.Value = parameters.SymbolProperties.MinWidth;
            SymbolMaxWidth.Value = parameters.SymbolProperties.MaxWidth;
            SymbolMinHeight.Value = parameters.SymbolProperties.MinHeight;
            SymbolMaxHeight.Value = parameters.SymbolProperties.MaxHeight;
            SymbolMinSquare.Value = parameters.SymbolProperties.MinSquare;
            SymbolMaxSquare.Value = parameters.SymbolProperties.MaxSquare;
            // In GetSnapshot the arguments follow the parameter type's constructor, not this
            // order: MinAllowRecogSymbolCount, MaxAllowUnrecogSymbolCount and
            // SymbolRecogMinProbability come before SegmKDX there.
            SegmKDX.Value = parameters.SegmKDX;
            SegmKDY.Value = parameters.SegmKDY;
            ReplaceStencilSymbPosition.Value = parameters.ReplaceStencilSymbPosition;
            ThSymbolsIntersection.Value = parameters.ThSymbolsIntersection;
            // Assigned here before the recognition numbers, but it is the last argument in
            // GetSnapshot. Many arguments there share the type int or double, so a misplaced pair
            // such as MinPlateWidth and MaxPlateWidth would still compile.
            RecognTryRecoveryPlateNeuro.Value = parameters.RecognTryRecoveryPlateNeuro;
            RecognitionBrightStep.Value = parameters.RecognitionBrightStep;
            MinAllowRecogSymbolCount.Value = parameters.MinAllowRecogSymbolCount;
            MaxAllowUnrecogSymbolCount.Value = parameters.MaxAllowUnrecogSymbolCount;
            // Last assignment. After Fetch, a GetSnapshot call builds a parameters object from
            // these same values, as far as each setter keeps what it is given.
            SymbolRecogMinProbability.Value = parameters.SymbolRecogMinProbability;
        }
    }
}
