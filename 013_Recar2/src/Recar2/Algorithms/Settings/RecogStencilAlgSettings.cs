/*
 * Turns the stencil-based plate recognition parameters into a set of editable, localized settings
 * and converts between the two forms. A static constructor loads this assembly's locales once. The
 * instance constructor then builds 22 setting objects from per-setting metadata and stores each
 * one in a typed property and in the inherited Settings array. The metadata gives a name,
 * localized labels, a category, a default and, for numeric settings, a minimum, maximum and step.
 * Fetch copies a RecogStencilAlgParameters into those settings, and GetSnapshot builds a new
 * RecogStencilAlgParameters from their current values, regrouping the six symbol limits into one
 * SymbolProperties. Every default is read from RecogStencilAlgParameters.Defaults, so a new
 * parameter needs a Metadata entry, a constructor entry, a Fetch line and a GetSnapshot argument.
 */
using Dalledor;
using Dalledor.Localization;
using Dalledor.Setup.Settings;

namespace Recar2.Algorithms.Settings
{
    /// <summary>
    /// Настройки алгоритма распознавания по маске без нейросетей.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "ConvertToAutoProperty")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "InconsistentNaming")]
    public class RecogStencilAlgSettings : AlgorithmSettingsBase<RecogStencilAlgParameters>
    {
        /// <summary>
        /// Локализация.
        /// </summary>
        private static readonly LocalizationScope LocalizationScope = new LocalizationScope("Recar2.RecogStencil.Settings");

        /// <summary>
        /// The static constructor runs once per application domain and always before the first
        /// instance is created. C# runs the LocalizationScope field initializer just ahead of this
        /// body, so the scope object already exists when it runs.
        /// </summary>
        static RecogStencilAlgSettings()
        {
            // Locales are loaded from the assembly that declares this class, taken through typeof
            // rather than from whichever assembly calls in. Because the load sits in the static
            // constructor, it happens once and finishes before any instance constructor can read
            // the Metadata labels built under LocalizationScope.
            Locales.LoadFromAssembly(typeof(RecogStencilAlgSettings).Assembly);
        }

        /// <summary>
        /// Конструктор.
        /// </summary>
        public RecogStencilAlgSettings()
        {
            // Each element is an assignment expression whose value is the setting just stored in
            // its get-only property. The inherited Settings array and the typed properties
            // therefore hold the same 22 objects, and a value changed through one is seen through
            // the other. The compiler checks how wrappers pair with metadata: IntegerSetting and
            // DoubleSetting take interval metadata, BooleanSetting takes plain SettingMetadata,
            // and EnumSetting takes restricted metadata. The order of this initializer is the
            // order of the array.
            Settings = new ISetting[]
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
        /// Категории настроек.
        /// </summary>
        private static class Categories
        {
            /// <summary>
            /// Поиск зон.
            /// </summary>
            [NotNull]
            public static SettingCategory PlateLocalization { get; } = new SettingCategory(nameof(PlateLocalization),
                new LocalizedString(LocalizationScope + nameof(PlateLocalization), "Plate Localization"));

            /// <summary>
            /// Свойства символов.
            /// </summary>
            [NotNull]
            public static SettingCategory SymbolProperties { get; } = new SettingCategory(nameof(SymbolProperties),
                new LocalizedString(LocalizationScope + nameof(SymbolProperties), "Symbol Properties"));

            /// <summary>
            /// Сегментация.
            /// </summary>
            [NotNull]
            public static SettingCategory Segmentation { get; } = new SettingCategory(nameof(Segmentation),
                new LocalizedString(LocalizationScope + nameof(Segmentation), "Segmentation"));

            /// <summary>
            /// Распознавание.
            /// </summary>
            [NotNull]
            public static SettingCategory Recognition { get; } = new SettingCategory(nameof(Recognition),
                new LocalizedString(LocalizationScope + nameof(Recognition), "Recognition"));
        }

        /// <summary>
        /// Метаданные параметров.
        /// </summary>
        private static class Metadata
        {
            /// <summary>
            /// Интервал анализируемых бинаризованных изображений.
            /// </summary>
            [NotNull]
            public static IntervalSettingMetadata<int> LocalizationBrightStep { get; } = new IntervalSettingMetadata<int>
            {
                Name = nameof(LocalizationBrightStep),
                DisplayNameSource = new LocalizedString(LocalizationScope + nameof(LocalizationBrightStep)),
                DescriptionSource = new LocalizedString(LocalizationScope + nameof(LocalizationBrightStep) + "Description"),
                Category = Categories.PlateLocalization,
                FormatString = "{0}",
                DefaultValue = RecogStencilAlgParameters.Defaults.LocalizationBrightStep,
                MinimumValue = 1,
                MaximumValue = 255,
                Step = 1,
            };

            /// <summary>
            /// Возвращать первый найденный регион.
            /// </summary>
            [NotNull]
            public static SettingMetadata<bool> FirstGoodModelOut { get; } = new SettingMetadata<bool>
            {
                Name = nameof(FirstGoodModelOut),
                DisplayNameSource = new LocalizedString(LocalizationScope + nameof(FirstGoodModelOut)),
                DescriptionSource = new LocalizedString(LocalizationScope + nameof(FirstGoodModelOut) + "Description"),
                Category = Categories.PlateLocalization,
                FormatString = "{0}",
                DefaultValue = RecogStencilAlgParameters.Defaults.FirstGoodModelOut,
            };

            /// <summary>
            /// Метод поиска стандарта.
            /// </summary>
            [NotNull]
            public static RestrictedSettingMetadata<ZoneSearchMethod> ZoneSearchMethod { get; } =
                new RestrictedSettingMetadata<ZoneSearchMethod>
                {
                    Name = nameof(ZoneSearchMethod),
                    DisplayNameSource = new LocalizedString(LocalizationScope + nameof(ZoneSearchMethod)),
                    DescriptionSource = new LocalizedString(LocalizationScope + nameof(ZoneSearchMethod) + "Description"),
                    Category = Categories.PlateLocalization,
                    FormatString = "{0}",
                    DefaultValue = RecogStencilAlgParameters.Defaults.ZoneSearchMethod,
                };

            /// <summary>
            /// Минимальная ширина регистрационного знака.
            /// </summary>
            [NotNull]
            public static IntervalSettingMetadata<int> MinPlateWidth { get; } = new IntervalSettingMetadata<int>
            {
                Name = nameof(MinPlateWidth),
                DisplayNameSource = new LocalizedString(LocalizationScope + nameof(MinPlateWidth)),
                DescriptionSource = new LocalizedString(LocalizationScope + nameof(MinPlateWidth) + "Description"),
                Category = Categories.PlateLocalization,
                FormatString = "{0}",
                DefaultValue = RecogStencilAlgParameters.Defaults.MinPlateWidth,
                MinimumValue = 3,
                MaximumValue = 10000,
                Step = 1,
            };

            /// <summary>
            /// Максимальная ширина регистрационного знака.
            /// </summary>
            [NotNull]
            public static IntervalSettingMetadata<int> MaxPlateWidth { get; } = new IntervalSettingMetadata<int>
            {
                Name = nameof(MaxPlateWidth),
                DisplayNameSource = new LocalizedString(LocalizationScope + nameof(MaxPlateWidth)),
                DescriptionSource = new LocalizedString(LocalizationScope + nameof(MaxPlateWidth) + "Description"),
                Category = Categories.PlateLocalization,
                FormatString = "{0}",
                DefaultValue = RecogStencilAlgParameters.Defaults.MaxPlateWidth,
                MinimumValue = 3,
                MaximumValue = 10000,
                Step = 1,
            };

            /// <summary>
            /// Минимальная высота регистрационного знака.
            /// </summary>
            [NotNull]
            public static IntervalSettingMetadata<int> MinPlateHeight { get; } = new IntervalSettingMetadata<int>
            {
                Name = nameof(MinPlateHeight),
                DisplayNameSource = new LocalizedString(LocalizationScope + nameof(MinPlateHeight)),
                DescriptionSource = new LocalizedString(LocalizationScope + nameof(MinPlateHeight) + "Description"),
                Category = Categories.PlateLocalization,
                FormatString = "{0}",
                DefaultValue = RecogStencilAlgParameters.Defaults.MinPlateHeight,
                MinimumValue = 5,
                MaximumValue = 10000,
                Step = 1,
            };

            /// <summary>
            /// Максимальная высота регистрационного знака.
            /// </summary>
            [NotNull]
            public static IntervalSettingMetadata<int> MaxPlateHeight { get; } = new IntervalSettingMetadata<int>
            {
                Name = nameof(MaxPlateHeight),
                DisplayNameSource = new LocalizedString(LocalizationScope + nameof(MaxPlateHeight)),
                DescriptionSource = new LocalizedString(LocalizationScope + nameof(MaxPlateHeight) + "Description"),
                Category = Categories.PlateLocalization,
                FormatString = "{0}",
                DefaultValue = RecogStencilAlgParameters.Defaults.MaxPlateHeight,
                MinimumValue = 5,
                MaximumValue = 10000,
                Step = 1,
            };

            /// <summary>
            /// Минимальная ширина в пикселах.
            /// </summary>
            [NotNull]
            public static IntervalSettingMetadata<int> SymbolMinWidth { get; } = new IntervalSettingMetadata<int>
            {
                Name = nameof(SymbolMinWidth),
                DisplayNameSource = new LocalizedString(LocalizationScope + nameof(SymbolMinWidth)),
                Category = Categories.SymbolProperties,
                FormatString = "{0}",
                DefaultValue = RecogStencilAlgParameters.Defaults.SymbolProperties.MinWidth,
                MinimumValue = 1,
                MaximumValue = 1000,
                Step = 1,
            };

            /// <summary>
            /// Максимальная ширина в пикселах.
            /// </summary>
            [NotNull]
            public static IntervalSettingMetadata<int> SymbolMaxWidth { get; } = new IntervalSettingMetadata<int>
            {
                Name = nameof(SymbolMaxWidth),
                DisplayNameSource = new LocalizedString(LocalizationScope + nameof(SymbolMaxWidth)),
                Category = Categories.SymbolProperties,
                FormatString = "{0}",
                DefaultValue = RecogStencilAlgParameters.Defaults.SymbolProperties.MaxWidth,
                MinimumValue = 1,
                MaximumValue = 1000,
                Step = 1,
            };

            /// <summary>
            /// Минимальная высота в пикселах.
            /// </summary>
            [NotNull]
            public static IntervalSettingMetadata<int> SymbolMinHeight { get; } = new IntervalSettingMetadata<int>
            {
                Name = nameof(SymbolMinHeight),
                DisplayNameSource = new LocalizedString(LocalizationScope + nameof(SymbolMinHeight)),
                Category = Categories.SymbolProperties,
                FormatString = "{0}",
                DefaultValue = RecogStencilAlgParameters.Defaults.SymbolProperties.MinHeight,
                MinimumValue = 1,
                MaximumValue = 1000,
                Step = 1,
            };

            /// <summary>
            /// Максимальная высота в пикселах.
            /// </summary>
            [NotNull]
            public static IntervalSettingMetadata<int> SymbolMaxHeight { get; } = new IntervalSettingMetadata<int>
            {
                Name = nameof(SymbolMaxHeight),
                DisplayNameSource = new LocalizedString(LocalizationScope + nameof(SymbolMaxHeight)),
                Category = Categories.SymbolProperties,
                FormatString = "{0}",
                DefaultValue = RecogStencilAlgParameters.Defaults.SymbolProperties.MaxHeight,
                MinimumValue = 1,
                MaximumValue = 1000,
                Step = 1,
            };

            /// <summary>
            /// Минимальная площадь символа.
            /// </summary>
            [NotNull]
            public static IntervalSettingMetadata<int> SymbolMinSquare { get; } = new IntervalSettingMetadata<int>
            {
                Name = nameof(SymbolMinSquare),
                DisplayNameSource = new LocalizedString(LocalizationScope + nameof(SymbolMinSquare)),
                Category = Categories.SymbolProperties,
                FormatString = "{0}",
                DefaultValue = RecogStencilAlgParameters.Defaults.SymbolProperties.MinSquare,
                MinimumValue = 1,
                MaximumValue = 10000,
                Step = 1,
            };

            /// <summary>
            /// Максимальная площадь символа.
            /// </summary>
            [NotNull]
            public static IntervalSettingMetadata<int> SymbolMaxSquare { get; } = new IntervalSettingMetadata<int>
            {
                Name = nameof(SymbolMaxSquare),
                DisplayNameSource = new LocalizedString(LocalizationScope + nameof(SymbolMaxSquare)),
                Category = Categories.SymbolProperties,
                FormatString = "{0}",
                DefaultValue = RecogStencilAlgParameters.Defaults.SymbolProperties.MaxSquare,
                MinimumValue = 1,
                MaximumValue = 10000,
                Step = 1,
            };

            /// <summary>
            /// Свойство KDX.
            /// </summary>
            [NotNull]
            public static IntervalSettingMetadata<double> SegmKDX { get; } = new IntervalSettingMetadata<double>
            {
                Name = nameof(SegmKDX),
                DisplayNameSource = new LocalizedString(LocalizationScope + nameof(SegmKDX)),
                DescriptionSource = new LocalizedString(LocalizationScope + nameof(SegmKDX) + "Description"),
                Category = Categories.Segmentation,
                FormatString = "{0}",
                DefaultValue = RecogStencilAlgParameters.Defaults.SegmKDX,
                MinimumValue = 0,
                MaximumValue = 100,
                Step = 0.1,
            };

            /// <summary>
            /// Свойство KDY.
            /// </summary>
            [NotNull]
            public static IntervalSettingMetadata<double> SegmKDY { get; } = new IntervalSettingMetadata<double>
            {
                Name = nameof(SegmKDY),
                DisplayNameSource = new LocalizedString(LocalizationScope + nameof(SegmKDY)),
                DescriptionSource = new LocalizedString(LocalizationScope + nameof(SegmKDY) + "Description"),
                Category = Categories.Segmentation,
                FormatString = "{0}",
                DefaultValue = RecogStencilAlgParameters.Defaults.SegmKDY,
                MinimumValue = 0,
                MaximumValue = 100,
                Step = 0.1,
            };

            /// <summary>
            /// Замена координат по эталонной маске.
            /// </summary>
            [NotNull]
            public static SettingMetadata<bool> ReplaceStencilSymbPosition { get; } = new SettingMetadata<bool>
            {
                Name = nameof(ReplaceStencilSymbPosition),
                DisplayNameSource = new LocalizedString(LocalizationScope + nameof(ReplaceStencilSymbPosition)),
                DescriptionSource = new LocalizedString(LocalizationScope + nameof(ReplaceStencilSymbPosition) + "Description"),
                Category = Categories.Segmentation,
                FormatString = "{0}",
                DefaultValue = RecogStencilAlgParameters.Defaults.ReplaceStencilSymbPosition,
            };

            /// <summary>
            /// Порог для сравнения сегментированных координат со сканером.
            /// </summary>
            [NotNull]
            public static IntervalSettingMetadata<double> ThSymbolsIntersection { get; } = new IntervalSettingMetadata<double>
            {
                Name = nameof(ThSymbolsIntersection),
                DisplayNameSource = new LocalizedString(LocalizationScope + nameof(ThSymbolsIntersection)),
                DescriptionSource = new LocalizedString(LocalizationScope + nameof(ThSymbolsIntersection) + "Description"),
                Category = Categories.Segmentation,
                FormatString = "{0}",
                DefaultValue = RecogStencilAlgParameters.Defaults.ThSymbolsIntersection,
                MinimumValue = 0,
                MaximumValue = 1,
                Step = 0.01,
            };

            /// <summary>
            /// Пытаться попробовать восстановить шаблон с помощью сетки.
            /// </summary>
            [NotNull]
            public static SettingMetadata<bool> RecognTryRecoveryPlateNeuro { get; } = new SettingMetadata<bool>
            {
                Name = nameof(RecognTryRecoveryPlateNeuro),
                DisplayNameSource = new LocalizedString(LocalizationScope + nameof(RecognTryRecoveryPlateNeuro),
                    nameof(RecognTryRecoveryPlateNeuro)),
                DescriptionSource = new LocalizedString(LocalizationScope + nameof(RecognTryRecoveryPlateNeuro) + "Description",
                    nameof(RecognTryRecoveryPlateNeuro)),
                Category = Categories.Recognition,
                FormatString = "{0}",
                DefaultValue = RecogStencilAlgParameters.Defaults.RecognTryRecoveryPlateNeuro,
            };

            /// <summary>
            /// Интервал анализируемых бинаризованных изображений для распознавания.
            /// </summary>
            [NotNull]
            public static IntervalSettingMetadata<int> RecognitionBrightStep { get; } = new IntervalSettingMetadata<int>
            {
                Name = nameof(RecognitionBrightStep),
                DisplayNameSource = new LocalizedString(LocalizationScope + nameof(RecognitionBrightStep)),
                DescriptionSource = new LocalizedString(LocalizationScope + nameof(RecognitionBrightStep) + "Description"),
                Category = Categories.Recognition,
                FormatString = "{0}",
                DefaultValue = RecogStencilAlgParameters.Defaults.RecognitionBrightStep,
                MinimumValue = 0,
                MaximumValue = 255,
                Step = 1,
            };

            /// <summary>
            /// Минимальное количество распознанных символов.
            /// </summary>
            [NotNull]
            public static IntervalSettingMetadata<int> MinAllowRecogSymbolCount { get; } = new IntervalSettingMetadata<int>
            {
                Name = nameof(MinAllowRecogSymbolCount),
                DisplayNameSource = new LocalizedString(LocalizationScope + nameof(MinAllowRecogSymbolCount)),
                DescriptionSource = new LocalizedString(LocalizationScope + nameof(MinAllowRecogSymbolCount) + "Description"),
                Category = Categories.Recognition,
                FormatString = "{0}",
                DefaultValue = RecogStencilAlgParameters.Defaults.MinAllowRecogSymbolCount,
                MinimumValue = 0,
                MaximumValue = 10,
                Step = 1,
            };

            /// <summary>
            /// Максимальное количество неопределенных символов.
            /// </summary>
            [NotNull]
            public static IntervalSettingMetadata<int> MaxAllowUnrecogSymbolCount { get; } = new IntervalSettingMetadata<int>
            {
                Name = nameof(MaxAllowUnrecogSymbolCount),
                DisplayNameSource = new LocalizedString(LocalizationScope + nameof(MaxAllowUnrecogSymbolCount)),
                DescriptionSource = new LocalizedString(LocalizationScope + nameof(MaxAllowUnrecogSymbolCount) + "Description"),
                Category = Categories.Recognition,
                FormatString = "{0}",
                DefaultValue = RecogStencilAlgParameters.Defaults.MaxAllowUnrecogSymbolCount,
                MinimumValue = 0,
                MaximumValue = 10,
                Step = 1,
            };

            /// <summary>
            /// Порог достоверности символа при распознавании.
            /// </summary>
            [NotNull]
            public static IntervalSettingMetadata<double> SymbolRecogMinProbability { get; } = new IntervalSettingMetadata<double>
            {
                Name = nameof(SymbolRecogMinProbability),
                DisplayNameSource = new LocalizedString(LocalizationScope + "SymbolRecogMinConfidence"),
                DescriptionSource = new LocalizedString(LocalizationScope + "SymbolRecogMinConfidenceDescription"),
                Category = Categories.Recognition,
                FormatString = "{0}",
                DefaultValue = RecogStencilAlgParameters.Defaults.SymbolRecogMinProbability,
                MinimumValue = 0,
                MaximumValue = 1,
                Step = 0.05,
            };
        }

        #region Settings

        /// <inheritdoc cref="IIntervalSetting{Int32}"/>
        [NotNull]
        public IIntervalSetting<int> LocalizationBrightStep { get; }

        /// <inheritdoc cref="IRestrictedSetting{Boolean}"/>
        [NotNull]
        public IRestrictedSetting<bool> RecognTryRecoveryPlateNeuro { get; }

        /// <inheritdoc cref="IRestrictedSetting{Boolean}"/>
        [NotNull]
        public IRestrictedSetting<bool> FirstGoodModelOut { get; }

        /// <inheritdoc cref="IRestrictedSetting{ZoneSearchMethod}"/>
        [NotNull]
        public IRestrictedSetting<ZoneSearchMethod> ZoneSearchMethod { get; }

        /// <inheritdoc cref="IIntervalSetting{Int32}"/>
        [NotNull]
        public IIntervalSetting<int> MinPlateWidth { get; }

        /// <inheritdoc cref="IIntervalSetting{Int32}"/>
        [NotNull]
        public IIntervalSetting<int> MaxPlateWidth { get; }

        /// <inheritdoc cref="IIntervalSetting{Int32}"/>
        [NotNull]
        public IIntervalSetting<int> MinPlateHeight { get; }

        /// <inheritdoc cref="IIntervalSetting{Int32}"/>
        [NotNull]
        public IIntervalSetting<int> MaxPlateHeight { get; }

        /// <inheritdoc cref="IIntervalSetting{Int32}"/>
        [NotNull]
        public IIntervalSetting<int> SymbolMinWidth { get; }

        /// <inheritdoc cref="IIntervalSetting{Int32}"/>
        [NotNull]
        public IIntervalSetting<int> SymbolMaxWidth { get; }

        /// <inheritdoc cref="IIntervalSetting{Int32}"/>
        [NotNull]
        public IIntervalSetting<int> SymbolMinHeight { get; }

        /// <inheritdoc cref="IIntervalSetting{Int32}"/>
        [NotNull]
        public IIntervalSetting<int> SymbolMaxHeight { get; }

        /// <inheritdoc cref="IIntervalSetting{Int32}"/>
        [NotNull]
        public IIntervalSetting<int> SymbolMinSquare { get; }

        /// <inheritdoc cref="IIntervalSetting{Int32}"/>
        [NotNull]
        public IIntervalSetting<int> SymbolMaxSquare { get; }

        /// <inheritdoc cref="IIntervalSetting{Int32}"/>
        [NotNull]
        public IIntervalSetting<int> MinAllowRecogSymbolCount { get; }

        /// <inheritdoc cref="IIntervalSetting{Int32}"/>
        [NotNull]
        public IIntervalSetting<int> MaxAllowUnrecogSymbolCount { get; }

        /// <inheritdoc cref="IIntervalSetting{Double}"/>
        [NotNull]
        public IIntervalSetting<double> SymbolRecogMinProbability { get; }

        /// <inheritdoc cref="IIntervalSetting{Double}"/>
        [NotNull]
        public IIntervalSetting<double> SegmKDX { get; }

        /// <inheritdoc cref="IIntervalSetting{Double}"/>
        [NotNull]
        public IIntervalSetting<double> SegmKDY { get; }

        /// <inheritdoc cref="IRestrictedSetting{Boolean}"/>
        [NotNull]
        public IRestrictedSetting<bool> ReplaceStencilSymbPosition { get; }

        /// <inheritdoc cref="IIntervalSetting{Double}"/>
        [NotNull]
        public IIntervalSetting<double> ThSymbolsIntersection { get; }

        /// <inheritdoc cref="IIntervalSetting{Int32}"/>
        [NotNull]
        public IIntervalSetting<int> RecognitionBrightStep { get; }

        /// <inheritdoc cref="IRestrictedSetting{RecognitionMethod}"/>
        [NotNull]
        public IRestrictedSetting<RecognitionMethod> RecognitionMethod { get; }

        #endregion

        /// <inheritdoc />
        public override void Fetch(RecogStencilAlgParameters parameters)
        {
            // Fetch writes all 22 settings from parameters, in the same order as the Settings
            // array, and is the counterpart of GetSnapshot. The setting's own Value setter decides
            // whether a value outside its declared interval is stored, clamped or refused; this
            // method does not check. LocalizationBrightStep is declared in the plate localization
            // category as 1 to 255 in steps of 1.
            LocalizationBrightStep.Value = parameters.LocalizationBrightStep;
            // FirstGoodModelOut is a plain boolean in the plate localization category; its
            // metadata declares no interval, only the default taken from Defaults.
            FirstGoodModelOut.Value = parameters.FirstGoodModelOut;
            // ZoneSearchMethod is both the property name and its enum type. In
            // EnumSetting<ZoneSearchMethod>, C# resolves the generic argument to the type. Its
            // restricted metadata sets only a default here and lists no allowed values.
            ZoneSearchMethod.Value = parameters.ZoneSearchMethod;
            // MinPlateWidth and MaxPlateWidth share the declared interval 3 to 10000 with step 1.
            // They are independent settings, each bounded by its own metadata, and this method
            // copies them without comparing one to the other.
            MinPlateWidth.Value = parameters.MinPlateWidth;
            // Maximum plate width, copied with the same interval as the minimum, 3 to 10000 in
            // steps of 1.
            MaxPlateWidth.Value = parameters.MaxPlateWidth;
            // Plate heights are declared from 5 to 10000 rather than from 3 as the widths are, so
            // a stored height below 5 lies outside the metadata interval.
            MinPlateHeight.Value = parameters.MinPlateHeight;
            // Maximum plate height, copied with the same interval of 5 to 10000 as the minimum
            // height.
            MaxPlateHeight.Value = parameters.MaxPlateHeight;
            // The six symbol settings flatten the nested parameters.SymbolProperties object into
            // separate values; GetSnapshot regroups them. Symbol widths are declared from 1 to
            // 1000 in steps of 1. Unlike the plate limits, the symbol metadata has no
            // DescriptionSource, only a display name.
            SymbolMinWidth.Value = parameters.SymbolProperties.MinWidth;
            // Maximum symbol width, with the same 1 to 1000 interval as the minimum.
            SymbolMaxWidth.Value = parameters.SymbolProperties.MaxWidth;
            // Symbol heights use the same 1 to 1000 interval as the symbol widths.
            SymbolMinHeight.Value = parameters.SymbolProperties.MinHeight;
            // Maximum symbol height, also declared as 1 to 1000.
            SymbolMaxHeight.Value = parameters.SymbolProperties.MaxHeight;
            // SymbolMinSquare and SymbolMaxSquare are declared from 1 to 10000, ten times the 1000
            // ceiling of the width and height settings.
            SymbolMinSquare.Value = parameters.SymbolProperties.MinSquare;
            // Maximum of the square pair, with the same 1 to 10000 interval as the minimum.
            SymbolMaxSquare.Value = parameters.SymbolProperties.MaxSquare;
            // SegmKDX sits in the Segmentation category and is declared from 0 to 100 in steps of
            // 0.1. That gives 1000 steps, or 1001 selectable values from 0.0 through 100.0.
            SegmKDX.Value = parameters.SegmKDX;
            // SegmKDY has the same 0 to 100 interval and 0.1 step as SegmKDX. Both are doubles and
            // sit next to each other in GetSnapshot's argument list, so swapping them there would
            // still compile.
            SegmKDY.Value = parameters.SegmKDY;
            // ReplaceStencilSymbPosition is a plain boolean in the Segmentation category with no
            // range metadata.
            ReplaceStencilSymbPosition.Value = parameters.ReplaceStencilSymbPosition;
            // ThSymbolsIntersection is declared from 0 to 1 in steps of 0.01, which gives 101
            // selectable values: 0.00, 0.01, and so on up to 1.00.
            ThSymbolsIntersection.Value = parameters.ThSymbolsIntersection;
            // RecognTryRecoveryPlateNeuro belongs to the Recognition category. It is the only
            // setting whose LocalizedString constructors get a second argument, its own name, for
            // both the display name and the description. Its property is declared second in the
            // Settings region, but it is copied here in the Settings array's order.
            RecognTryRecoveryPlateNeuro.Value = parameters.RecognTryRecoveryPlateNeuro;
            // RecognitionBrightStep is declared from 0 to 255, while LocalizationBrightStep starts
            // at 1. A value of 0 therefore lies inside this interval only.
            RecognitionBrightStep.Value = parameters.RecognitionBrightStep;
            // MinAllowRecogSymbolCount is declared from 0 to 10 in steps of 1.
            MinAllowRecogSymbolCount.Value = parameters.MinAllowRecogSymbolCount;
            // MaxAllowUnrecogSymbolCount has the same declared interval, 0 to 10. Like the other
            // min/max pairs, it is copied on its own and not compared with any other count here.
            MaxAllowUnrecogSymbolCount.Value = parameters.MaxAllowUnrecogSymbolCount;
            // SymbolRecogMinProbability is declared from 0 to 1 in steps of 0.05, which gives 21
            // values. Its Name is SymbolRecogMinProbability, but its labels are looked up under
            // the SymbolRecogMinConfidence keys, so renaming one does not rename the other.
            SymbolRecogMinProbability.Value = parameters.SymbolRecogMinProbability;
        }

        /// <inheritdoc />
        public override RecogStencilAlgParameters GetSnapshot()
        {
            // Each call builds a new parameters object from the settings' current values, and the
            // arguments bind by position. Their order follows the parameter list of
            // RecogStencilAlgParameters, not the Fetch order: here the two symbol counts and the
            // probability come right after SymbolProperties, and RecognTryRecoveryPlateNeuro comes
            // last. Many neighbouring arguments share a type, such as the four plate ints, the six
            // SymbolProperties ints and the KDX/KDY doubles, so a reordering among them compiles
            // and silently swaps values. The symbol limits go in as minimum and maximum width,
            // then height, then square.
            return new RecogStencilAlgParameters(
                LocalizationBrightStep.Value,
                FirstGoodModelOut.Value,
                ZoneSearchMethod.Value,
                MinPlateWidth.Value,
                MaxPlateWidth.Value,
                MinPlateHeight.Value,
                MaxPlateHeight.Value,
                new SymbolProperties(SymbolMinWidth.Value, SymbolMaxWidth.Value, SymbolMinHeight.Value, SymbolMaxHeight.Value,
                    SymbolMinSquare.Value, SymbolMaxSquare.Value),
                MinAllowRecogSymbolCount.Value,
                MaxAllowUnrecogSymbolCount.Value,
                SymbolRecogMinProbability.Value,
                SegmKDX.Value,
                SegmKDY.Value,
                ReplaceStencilSymbPosition.Value,
                ThSymbolsIntersection.Value,
                RecognitionBrightStep.Value,
                RecognTryRecoveryPlateNeuro.Value);
        }
    }
}
