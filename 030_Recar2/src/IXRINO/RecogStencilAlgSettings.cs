/*
 * Exposes the tunable parameters of RecogStencilAlg as named, categorized setting objects with
 * ranges, and copies their values to and from an algorithm instance. CreateSettings builds the
 * setting objects, stores each one in its property, and takes default values from the nested
 * Defaults constants. FetchCore reads an algorithm's current values into those settings, and
 * ApplyCore writes them back onto an algorithm. Each CreateAlgorithm overload builds a
 * RecogStencilAlg from a model provider and a stencil-weights provider, then runs ApplyCore, so
 * the new algorithm starts with whatever values the settings hold at that moment. The static
 * overloads first create a settings object for the given VideoChannelMode and call SetDefaults on
 * it.
 */
using System.Collections.Generic;

using Dalledor;
using Dalledor.Localization;
using Dalledor.Modeling;
using Dalledor.Setup.Settings;
using Recar2.Algorithms;
using Recar2.Models;

namespace Recar2.IXRINO
{
    /// <summary>
    /// The base class is closed over RecogStencilAlg, so the overridden FetchCore and ApplyCore
    /// take that type directly. A new parameter needs five things: a Defaults constant, a property,
    /// an entry in the CreateSettings array, and a line in both FetchCore and ApplyCore. If the
    /// ApplyCore line is missing, the algorithm never receives the value. If the FetchCore line is
    /// missing, the setting never reflects the algorithm's value.
    /// </summary>
    public class RecogStencilAlgSettings : AlgorithmSettingsBase<RecogStencilAlg>
    {
        /// <summary>
        /// Selects the algorithm variant, and ApplyCore copies the chosen member to
        /// algorithm.Version. The members take the implicit values 0, 1 and 2 in declaration order,
        /// so inserting a member in the middle shifts the numeric value of every member after it.
        /// </summary>
        public enum AlgorithmVersion
        {
            Base,
            PreLocalization,
            Lite
        }

        /// <summary>
        /// Compile-time constants that CreateSettings uses only as DefaultValue. Some names put Min
        /// or Max in a different position than the properties they feed, for example MinSymbolWidth
        /// feeds SymbolMinWidth and MaxSymbolSquare feeds SymbolMaxSquare. Each constant lies
        /// inside the interval its setting declares.
        /// </summary>
        private static class Defaults
        {
            /// <summary>
            /// Lite is the third member of AlgorithmVersion, so the default is not the enum's zero
            /// value, Base.
            /// </summary>
            public const AlgorithmVersion Version = AlgorithmVersion.Lite;

            /// <summary>
            /// The default of 5 lies inside the 1 to 255 interval of LocalizationBrightStep. This
            /// setting cannot be 0, whereas RecognitionBrightStep's interval starts at 0.
            /// </summary>
            public const int LocalizationBrightStep = 5;

            public const bool FirstGoodModelOut = false;

            /// <summary>
            /// The constant has the same name as its enum type. C# resolves
            /// ZoneSearchMethod.TemplateMatching to the enum member, because a static member can
            /// only be reached through the type.
            /// </summary>
            public const ZoneSearchMethod ZoneSearchMethod = ZoneSearchMethod.TemplateMatching;

            /// <summary>
            /// The plate size defaults form a window of 40 to 120 wide by 12 to 40 high.
            /// CreateSettings checks each bound only against its own interval, so nothing here
            /// keeps a minimum at or below its maximum.
            /// </summary>
            public const int MinPlateWidth = 40;

            public const int MinPlateHeight = 12;                        

            public const int MaxPlateWidth = 120;                       

            public const int MaxPlateHeight = 40;                       

            /// <summary>
            /// The symbol bounds default to widths 2 to 18 and heights 4 to 20. As with the plate
            /// bounds, each minimum and maximum is limited separately.
            /// </summary>
            public const int MinSymbolWidth = 2;

            public const int MaxSymbolWidth = 18;                       

            public const int MinSymbolHeight = 4;

            public const int MaxSymbolHeight = 20;                      

            /// <summary>
            /// The square bounds of 14 to 160 are set independently and are not derived from the
            /// width or height defaults.
            /// </summary>
            public const int MinSymbolSquare = 14;

            public const int MaxSymbolSquare = 160;

            /// <summary>
            /// Both symbol count limits default to 3, and their settings accept whole numbers from
            /// 0 to 10.
            /// </summary>
            public const int MinAllowRecogSymbolCount = 3;

            public const int MaxAllowUnrecogSymbolCount = 3;

            /// <summary>
            /// The default of 0.90 sits on the 0.05 step grid of its 0 to 1 interval: 18 steps of
            /// 0.05 from 0 give 0.90.
            /// </summary>
            public const double SymbolRecogMinProbability = 0.90;

            /// <summary>
            /// SegmKDX and SegmKDY both default to 0.4 and accept 0 to 100 in steps of 0.1, so 0.4
            /// is four steps from 0.
            /// </summary>
            public const double SegmKDX = 0.4;

            public const double SegmKDY = 0.4;

            public const bool ReplaceStencilSymbPosition = false;

            /// <summary>
            /// The default of 0.5 is the midpoint of the 0 to 1 interval, which can be adjusted in
            /// steps of 0.01.
            /// </summary>
            public const double ThSymbolsIntersection = 0.5;

            public const int RecognitionBrightStep = 5;

            public const bool RecognTryRecoveryPlateNeuro = true;
        }

        /// <summary>
        /// These setting properties are assigned only inside the CreateSettings array initializer,
        /// so each one is null until CreateSettings has run. FetchCore and ApplyCore read .Value on
        /// them without null checks.
        /// </summary>
        public EnumSetting<AlgorithmVersion> Version { get; private set; }

        public IntegerSetting LocalizationBrightStep { get; private set; }

        public BooleanSetting RecognTryRecoveryPlateNeuro { get; private set; }

        public BooleanSetting NeedCompleted { get; private set; }

        public BooleanSetting FirstGoodModelOut { get; private set; }

        /// <summary>
        /// Inside FetchCore and ApplyCore, ZoneSearchMethod.Value reads this property rather than
        /// the enum type of the same name, because the property's type is
        /// EnumSetting&lt;ZoneSearchMethod&gt;.
        /// </summary>
        public EnumSetting<ZoneSearchMethod> ZoneSearchMethod { get; private set; }

        public IntegerSetting MinPlateWidth { get; private set; }

        public IntegerSetting MaxPlateWidth { get; private set; }

        public IntegerSetting MinPlateHeight { get; private set; }

        public IntegerSetting MaxPlateHeight { get; private set; }

        public IntegerSetting SymbolMinWidth { get; private set; }

        public IntegerSetting SymbolMaxWidth { get; private set; }

        public IntegerSetting SymbolMinHeight { get; private set; }

        public IntegerSetting SymbolMaxHeight { get; private set; }

        public IntegerSetting SymbolMinSquare { get; private set; }

        public IntegerSetting SymbolMaxSquare { get; private set; }

        public IntegerSetting MinAllowRecogSymbolCount { get; private set; }

        public IntegerSetting MaxAllowUnrecogSymbolCount { get; private set; }

        public DoubleSetting SymbolRecogMinProbability { get; private set; }        

        public DoubleSetting SegmKDX { get; private set; }

        public DoubleSetting SegmKDY { get; private set; }

        public BooleanSetting ReplaceStencilSymbPosition { get; private set; }

        public DoubleSetting ThSymbolsIntersection { get; private set; }

        public IntegerSetting RecognitionBrightStep { get; private set; }

        /// <summary>
        /// Keeps no state of its own; the mode is passed straight to AlgorithmSettingsBase.
        /// </summary>
        public RecogStencilAlgSettings(VideoChannelMode mode) : base(mode) { }

        /// <summary>
        /// Builds an algorithm without the caller holding a settings object. It creates settings
        /// for the mode, calls SetDefaults, then delegates to the instance CreateAlgorithm. The
        /// settings object is not returned, so any later FetchCore or ApplyCore on the result needs
        /// a separate settings instance.
        /// </summary>
        public static RecogStencilAlg CreateAlgorithm(VideoChannelMode mode, IModelProvider modelProvider, IStencilWeightsProvider stencilWeightsProvider)
        {
            RecogStencilAlgSettings settings = new RecogStencilAlgSettings(mode);
            // SetDefaults must come before CreateAlgorithm, because ApplyCore copies whatever
            // values the settings hold at that point.
            settings.SetDefaults();
            return settings.CreateAlgorithm(modelProvider, stencilWeightsProvider);
        }

        /// <summary>
        /// Each call constructs a new RecogStencilAlg around the two providers passed in. Later
        /// changes to this settings object reach that algorithm only if ApplyCore is run on it
        /// again.
        /// </summary>
        public RecogStencilAlg CreateAlgorithm(IModelProvider modelProvider, IStencilWeightsProvider stencilWeightsProvider)
        {
            RecogStencilAlg algorithm = new RecogStencilAlg(modelProvider, stencilWeightsProvider);
            // Applying before returning means the caller gets an instance that already carries all
            // 23 setting values, never just the state left by its constructor.
            ApplyCore(algorithm);
            return algorithm;
        }

        /// <summary>
        /// Convenience overload for raw model data. It wraps the models array and noiseModelData in
        /// a ModelProvider, creates a new StencilWeightsProvider with no arguments, and then
        /// follows the same defaults-then-apply path as the first static overload.
        /// Recar2.Models.Model and Dalledor.Modeling.Model are written in full because both
        /// namespaces are imported and each contains a Model type.
        /// </summary>
        public static RecogStencilAlg CreateAlgorithm(VideoChannelMode mode, Recar2.Models.Model[] models, Dalledor.Modeling.Model noiseModelData)
        {
            RecogStencilAlgSettings settings = new RecogStencilAlgSettings(mode);
            settings.SetDefaults();
            return settings.CreateAlgorithm(
                new ModelProvider(models, noiseModelData),
                new StencilWeightsProvider());
        }

        /// <summary>
        /// Builds every setting with its metadata, stores each one in its property, and returns
        /// them all as one array. Each setting gets a Name equal to its property name, a category,
        /// the FormatString {0}, and a default from Defaults. Interval settings also declare a
        /// minimum, a maximum and a step.
        /// </summary>
        protected override IEnumerable<IGeneralSetting> CreateSettings(VideoChannelMode mode)
        {
            // Loads locale resources from the assembly that defines this class, before any
            // LocalizedString in this method is created. This runs on every call to
            // CreateSettings.
            Locales.LoadFromAssembly(typeof(RecogStencilAlgSettings).Assembly);
            // Every display-name and description key is this scope combined with a suffix. Display
            // keys use the setting name, and description keys use the name plus Description; for
            // example, MinPlateWidth uses scope + MinPlateWidthDescription.
            var scope = new LocalizationScope("Recar2.RecogStencil.Settings");

            // Only General here, and later Version and RecognTryRecoveryPlateNeuro, pass literal
            // text as the second LocalizedString argument. Every other category and setting passes
            // null there.
            SettingCategory categoryGeneral = new SettingCategory(
                "General",
                new LocalizedString(scope + "General", "General"));

            // The category name PlateLocalization differs from the variable name
            // categoryPlateSearch. It groups LocalizationBrightStep, FirstGoodModelOut,
            // ZoneSearchMethod and the four plate size bounds.
            SettingCategory categoryPlateSearch = new SettingCategory(
                "PlateLocalization",
                new LocalizedString(scope + "PlateLocalization", null));

            // Groups the six symbol bounds (minimum and maximum for width, height and square).
            // Those six settings set no DescriptionSource, unlike every other setting in the
            // array.
            SettingCategory categorySymbolProperties = new SettingCategory(
                "SymbolProperties",
                new LocalizedString(scope + "SymbolProperties", null));

            // Groups SegmKDX, SegmKDY, ReplaceStencilSymbPosition and ThSymbolsIntersection.
            SettingCategory categorySegmentation = new SettingCategory(
                "Segmentation",
                new LocalizedString(scope + "Segmentation", null));

            // Groups the neural recovery switch, RecognitionBrightStep, both symbol count limits
            // and SymbolRecogMinProbability.
            SettingCategory categoryRecognization = new SettingCategory(
                "Recognition",
                new LocalizedString(scope + "Recognition", null));

            // Each element is an assignment expression, so the property receives the new setting
            // and the same object goes into the array, 23 settings in all. The intervals differ by
            // kind: plate widths 3 to 10000, plate heights 5 to 10000, symbol widths and heights 1
            // to 1000, symbol squares 1 to 10000, LocalizationBrightStep 1 to 255,
            // RecognitionBrightStep 0 to 255, and probability and intersection values 0 to 1.
            return new IGeneralSetting[]
            {
                Version = new EnumSetting<AlgorithmVersion>(
                    new RestrictedSettingMetadata<AlgorithmVersion>
                    {
                        Name = "Version",
                        DisplayNameSource = new LocalizedString(scope + "Version", "Version"),
                        DescriptionSource = new LocalizedString(scope + "VersionDescription", "Version"),
                        Category = categoryGeneral,
                        FormatString = "{0}",
                        DefaultValue = Defaults.Version
                    }),
                LocalizationBrightStep = new IntegerSetting(
                    new IntervalSettingMetadata<int>
                    {
                        Name = "LocalizationBrightStep",
                        DisplayNameSource = new LocalizedString(scope + "LocalizationBrightStep", null),
                        DescriptionSource = new LocalizedString(scope + "LocalizationBrightStepDescription", null),
                        Category = categoryPlateSearch,
                        FormatString = "{0}",
                        DefaultValue = Defaults.LocalizationBrightStep,
                        MinimumValue = 1,
                        MaximumValue = 255,
                        Step = 1
                    }),                    
                FirstGoodModelOut = new BooleanSetting(
                    new SettingMetadata<bool>
                    {
                        Name="FirstGoodModelOut",
                        DisplayNameSource = new LocalizedString(scope + "FirstGoodModelOut", null),
                        DescriptionSource = new LocalizedString(scope + "FirstGoodModelOutDescription", null),
                        Category = categoryPlateSearch,
                        FormatString = "{0}",
                        DefaultValue = Defaults.FirstGoodModelOut
                    }),
                ZoneSearchMethod = new EnumSetting<ZoneSearchMethod>(
                    new RestrictedSettingMetadata<ZoneSearchMethod>
                    {
                        Name = "ZoneSearchMethod",
                        DisplayNameSource = new LocalizedString(scope + "ZoneSearchMethod", null),
                        DescriptionSource = new LocalizedString(scope + "ZoneSearchMethodDescription", null),
                        Category = categoryPlateSearch,
                        FormatString = "{0}",
                        DefaultValue = Defaults.ZoneSearchMethod
                    }),
                MinPlateWidth = new IntegerSetting(
                    new IntervalSettingMetadata<int>
                    {
                        Name = "MinPlateWidth",
                        DisplayNameSource = new LocalizedString(scope + "MinPlateWidth", null),
                        DescriptionSource = new LocalizedString(scope + "MinPlateWidthDescription", null),
                        Category = categoryPlateSearch,
                        FormatString = "{0}",
                        DefaultValue = Defaults.MinPlateWidth,
                        MinimumValue = 3,
                        MaximumValue = 10000,
                        Step = 1
                    }),
                MaxPlateWidth = new IntegerSetting(
                    new IntervalSettingMetadata<int>
                    {
                        Name = "MaxPlateWidth",
                        DisplayNameSource = new LocalizedString(scope + "MaxPlateWidth", null),
                        DescriptionSource = new LocalizedString(scope + "MaxPlateWidthDescription", null),
                        Category = categoryPlateSearch,
                        FormatString = "{0}",
                        DefaultValue = Defaults.MaxPlateWidth,
                        MinimumValue = 3,
                        MaximumValue = 10000,
                        Step = 1
                    }),
                MinPlateHeight = new IntegerSetting(
                    new IntervalSettingMetadata<int>
                    {
                        Name = "MinPlateHeight",
                        DisplayNameSource = new LocalizedString(scope + "MinPlateHeight", null),
                        DescriptionSource = new LocalizedString(scope + "MinPlateHeightDescription", null),
                        Category = categoryPlateSearch,
                        FormatString = "{0}",
                        DefaultValue = Defaults.MinPlateHeight,
                        MinimumValue = 5,
                        MaximumValue = 10000,
                        Step = 1
                    }),
                MaxPlateHeight = new IntegerSetting(
                    new IntervalSettingMetadata<int>
                    {
                        Name = "MaxPlateHeight",
                        DisplayNameSource = new LocalizedString(scope + "MaxPlateHeight", null),
                        DescriptionSource = new LocalizedString(scope + "MaxPlateHeightDescription", null),
                        Category = categoryPlateSearch,
                        FormatString = "{0}",
                        DefaultValue = Defaults.MaxPlateHeight,
                        MinimumValue = 5,
                        MaximumValue = 10000,
                        Step = 1
                    }),
                SymbolMinWidth = new IntegerSetting(
                    new IntervalSettingMetadata<int>
                    {
                        Name = "SymbolMinWidth",
                        DisplayNameSource = new LocalizedString(scope + "SymbolMinWidth", null),
                        Category = categorySymbolProperties,
                        FormatString = "{0}",
                        DefaultValue = Defaults.MinSymbolWidth,
                        MinimumValue = 1,
                        MaximumValue = 1000,
                        Step = 1
                    }),
                SymbolMaxWidth = new IntegerSetting(
                    new IntervalSettingMetadata<int>
                    {
                        Name = "SymbolMaxWidth",
                        DisplayNameSource = new LocalizedString(scope + "SymbolMaxWidth", null),
                        Category = categorySymbolProperties,
                        FormatString = "{0}",
                        DefaultValue = Defaults.MaxSymbolWidth,
                        MinimumValue = 1,
                        MaximumValue = 1000,
                        Step = 1
                    }),
                SymbolMinHeight = new IntegerSetting(
                    new IntervalSettingMetadata<int>
                    {
                        Name = "SymbolMinHeight",
                        DisplayNameSource = new LocalizedString(scope + "SymbolMinHeight", null),
                        Category = categorySymbolProperties,
                        FormatString = "{0}",
                        DefaultValue = Defaults.MinSymbolHeight,
                        MinimumValue = 1,
                        MaximumValue = 1000,
                        Step = 1
                    }),
                SymbolMaxHeight = new IntegerSetting(
                    new IntervalSettingMetadata<int>
                    {
                        Name = "SymbolMaxHeight",
                        DisplayNameSource = new LocalizedString(scope + "SymbolMaxHeight", null),
                        Category = categorySymbolProperties,
                        FormatString = "{0}",
                        DefaultValue = Defaults.MaxSymbolHeight,
                        MinimumValue = 1,
                        MaximumValue = 1000,
                        Step = 1
                    }),
                SymbolMinSquare = new IntegerSetting(
                    new IntervalSettingMetadata<int>
                    {
                        Name = "SymbolMinSquare",
                        DisplayNameSource = new LocalizedString(scope + "SymbolMinSquare", null),
                        Category = categorySymbolProperties,
                        FormatString = "{0}",
                        DefaultValue = Defaults.MinSymbolSquare,
                        MinimumValue = 1,
                        MaximumValue = 10000,
                        Step = 1
                    }),
                SymbolMaxSquare = new IntegerSetting(
                    new IntervalSettingMetadata<int>
                    {
                        Name = "SymbolMaxSquare",
                        DisplayNameSource = new LocalizedString(scope + "SymbolMaxSquare", null),
                        Category = categorySymbolProperties,
                        FormatString = "{0}",
                        DefaultValue = Defaults.MaxSymbolSquare,
                        MinimumValue = 1,
                        MaximumValue = 10000,
                        Step = 1
                    }),
                SegmKDX = new DoubleSetting(
                    new IntervalSettingMetadata<double>
                    {
                        Name = "SegmKDX",
                        DisplayNameSource = new LocalizedString(scope + "SegmKDX", null),
                        DescriptionSource = new LocalizedString(scope + "SegmKDXDescription", null),
                        Category = categorySegmentation,
                        FormatString = "{0}",
                        DefaultValue = Defaults.SegmKDX,
                        MinimumValue = 0,
                        MaximumValue = 100,
                        Step = 0.1
                    }),
                SegmKDY = new DoubleSetting(
                    new IntervalSettingMetadata<double>
                    {
                        Name = "SegmKDY",
                        DisplayNameSource = new LocalizedString(scope + "SegmKDY", null),
                        DescriptionSource = new LocalizedString(scope + "SegmKDYDescription", null),
                        Category = categorySegmentation,
                        FormatString = "{0}",
                        DefaultValue = Defaults.SegmKDY,
                        MinimumValue = 0,
                        MaximumValue = 100,
                        Step = 0.1
                    }),
                ReplaceStencilSymbPosition = new BooleanSetting(
                    new SettingMetadata<bool>
                    {
                        Name ="ReplaceStencilSymbPosition",
                        DisplayNameSource = new LocalizedString(scope + "ReplaceStencilSymbPosition", null),
                        DescriptionSource = new LocalizedString(scope + "ReplaceStencilSymbPositionDescription", null),
                        Category = categorySegmentation,
                        FormatString = "{0}",
                        DefaultValue = Defaults.ReplaceStencilSymbPosition
                    }),
                ThSymbolsIntersection = new DoubleSetting(
                    new IntervalSettingMetadata<double>
                    {
                        Name="ThSymbolsIntersection",
                        DisplayNameSource = new LocalizedString(scope + "ThSymbolsIntersection", null),
                        DescriptionSource = new LocalizedString(scope + "ThSymbolsIntersectionDescription", null),
                        Category = categorySegmentation,
                        FormatString = "{0}",
                        DefaultValue = Defaults.ThSymbolsIntersection,
                        MinimumValue = 0,
                        MaximumValue = 1,
                        Step = 0.01
                    }),
                RecognTryRecoveryPlateNeuro = new BooleanSetting(
                    new SettingMetadata<bool>
                    {
                        Name = "RecognTryRecoveryPlateNeuro",
                        DisplayNameSource = new LocalizedString(scope + "RecognTryRecoveryPlateNeuro", "RecognTryRecoveryPlateNeuro"),
                        DescriptionSource = new LocalizedString(scope + "RecognTryRecoveryPlateNeuroDescription", "RecognTryRecoveryPlateNeuro"),
                        Category = categoryRecognization,
                        FormatString = "{0}",
                        DefaultValue = Defaults.RecognTryRecoveryPlateNeuro
                    }),
                RecognitionBrightStep = new IntegerSetting(
                    new IntervalSettingMetadata<int>
                    {
                        Name = "RecognitionBrightStep",
                        DisplayNameSource = new LocalizedString(scope + "RecognitionBrightStep", null),
                        DescriptionSource = new LocalizedString(scope + "RecognitionBrightStepDescription", null),
                        Category = categoryRecognization,
                        FormatString = "{0}",
                        DefaultValue = Defaults.RecognitionBrightStep,
                        MinimumValue = 0,
                        MaximumValue = 255,
                        Step = 1
                    }),
                MinAllowRecogSymbolCount = new IntegerSetting(
                    new IntervalSettingMetadata<int>
                    {
                        Name = "MinAllowRecogSymbolCount",
                        DisplayNameSource = new LocalizedString(scope + "MinAllowRecogSymbolCount", null),
                        DescriptionSource = new LocalizedString(scope + "MinAllowRecogSymbolCountDescription", null),
                        Category = categoryRecognization,
                        FormatString = "{0}",
                        DefaultValue = Defaults.MinAllowRecogSymbolCount,
                        MinimumValue = 0,
                        MaximumValue = 10,
                        Step = 1
                    }),
                MaxAllowUnrecogSymbolCount = new IntegerSetting(
                    new IntervalSettingMetadata<int>
                    {
                        Name = "MaxAllowUnrecogSymbolCount",
                        DisplayNameSource = new LocalizedString(scope + "MaxAllowUnrecogSymbolCount", null),
                        DescriptionSource = new LocalizedString(scope + "MaxAllowUnrecogSymbolCountDescription", null),
                        Category = categoryRecognization,
                        FormatString = "{0}",
                        DefaultValue = Defaults.MaxAllowUnrecogSymbolCount,
                        MinimumValue = 0,
                        MaximumValue = 10,
                        Step = 1
                    }),
                SymbolRecogMinProbability = new DoubleSetting(
                    new IntervalSettingMetadata<double>
                    {
                        Name = "SymbolRecogMinProbability",
                        DisplayNameSource = new LocalizedString(scope + "SymbolRecogMinProbability", null),
                        DescriptionSource = new LocalizedString(scope + "SymbolRecogMinProbabilityDescription", null),
                        Category = categoryRecognization,
                        FormatString = "{0}",
                        DefaultValue = Defaults.SymbolRecogMinProbability,
                        MinimumValue = 0,
                        MaximumValue = 1,
                        Step = 0.05
                    })
            };
        }

        /// <summary>
        /// Copies the algorithm's current values into the same 23 settings that ApplyCore writes
        /// from, which is the reverse direction. Any property added to one method needs the
        /// matching line in the other, or that value does not survive a fetch followed by an apply.
        /// </summary>
        protected override void FetchCore(RecogStencilAlg algorithm)
        {
            Version.Value = algorithm.Version;
            LocalizationBrightStep.Value = algorithm.LocalizationBrightStep;
            FirstGoodModelOut.Value = algorithm.FirstGoodModelOut;
            ZoneSearchMethod.Value = algorithm.ZoneSearchMethod;
            MinPlateWidth.Value = algorithm.MinPlateWidth;
            MaxPlateWidth.Value = algorithm.MaxPlateWidth;
            MinPlateHeight.Value = algorithm.MinPlateHeight;
            MaxPlateHeight.Value = algorithm.MaxPlateHeight;
            SymbolMinWidth.Value = algorithm.SymbolMinWidth;
            SymbolMaxWidth.Value = algorithm.SymbolMaxWidth;
            SymbolMinHeight.Value = algorithm.SymbolMinHeight;
            SymbolMaxHeight.Value = algorithm.SymbolMaxHeight;
            SymbolMinSquare.Value = algorithm.SymbolMinSquare;
            SymbolMaxSquare.Value = algorithm.SymbolMaxSquare;
            SegmKDX.Value = algorithm.SegmKDX;
            SegmKDY.Value = algorithm.SegmKDY;
            ReplaceStencilSymbPosition.Value = algorithm.ReplaceStencilSymbPosition;
            ThSymbolsIntersection.Value = algorithm.ThSymbolsIntersection;
            RecognTryRecoveryPlateNeuro.Value = algorithm.RecognTryRecoveryPlateNeuro;
            RecognitionBrightStep.Value = algorithm.RecognitionBrightStep;
            MinAllowRecogSymbolCount.Value = algorithm.MinAllowRecogSymbolCount;
            MaxAllowUnrecogSymbolCount.Value = algorithm.MaxAllowUnrecogSymbolCount;
            SymbolRecogMinProbability.Value = algorithm.SymbolRecogMinProbability;
        }

        /// <summary>
        /// Writes every setting value onto the algorithm, and the instance CreateAlgorithm relies
        /// on this to configure each newly built RecogStencilAlg. The order of assignments differs
        /// from FetchCore: here the symbol count and probability limits are written before the
        /// segmentation values.
        /// </summary>
        protected override void ApplyCore(RecogStencilAlg algorithm)
        {
            algorithm.Version = Version.Value;
            algorithm.LocalizationBrightStep = LocalizationBrightStep.Value;
            algorithm.FirstGoodModelOut = FirstGoodModelOut.Value;
            algorithm.ZoneSearchMethod = ZoneSearchMethod.Value;
            algorithm.MinPlateWidth = MinPlateWidth.Value;
            algorithm.MaxPlateWidth = MaxPlateWidth.Value;
            algorithm.MinPlateHeight = MinPlateHeight.Value;
            algorithm.MaxPlateHeight = MaxPlateHeight.Value;
            algorithm.SymbolMinWidth = SymbolMinWidth.Value;
            algorithm.SymbolMaxWidth = SymbolMaxWidth.Value;
            algorithm.SymbolMinHeight = SymbolMinHeight.Value;
            algorithm.SymbolMaxHeight = SymbolMaxHeight.Value;
            algorithm.SymbolMinSquare = SymbolMinSquare.Value;
            algorithm.SymbolMaxSquare = SymbolMaxSquare.Value;
            algorithm.MinAllowRecogSymbolCount = MinAllowRecogSymbolCount.Value;
            algorithm.MaxAllowUnrecogSymbolCount = MaxAllowUnrecogSymbolCount.Value;
            algorithm.SymbolRecogMinProbability = SymbolRecogMinProbability.Value;
            algorithm.SegmKDX = SegmKDX.Value;
            algorithm.SegmKDY = SegmKDY.Value;
            algorithm.ReplaceStencilSymbPosition = ReplaceStencilSymbPosition.Value;
            algorithm.ThSymbolsIntersection = ThSymbolsIntersection.Value;
            algorithm.RecognitionBrightStep = RecognitionBrightStep.Value;
            algorithm.RecognTryRecoveryPlateNeuro = RecognTryRecoveryPlateNeuro.Value;
        }
    }
}
