/*
 * Exposes the parameters of a plate localization algorithm as editable interval settings and
 * converts them to and from a PlateLocalizationAlgParameters value. The constructor creates one
 * setting per parameter from a static Metadata entry and registers all of them in the base
 * Settings array. Each Metadata entry fixes the setting's name, category, display text, range,
 * step and default. GetSnapshot reads the current setting values into a new parameters object, and
 * Fetch writes a given parameters object back into the settings. The two methods are inverse
 * copies over the same nineteen fields.
 */
namespace Recar2.Algorithms.UI
{
   using Dalledor;
   using Dalledor.Localization;
   using Dalledor.Setup.Controls;
   using Dalledor.Setup.Settings;
   using Recar2.Algorithms.Settings;
   using Dalledor.Verify;


   /// <summary>
   /// Settings holder tied to PlateLocalizationAlgParameters through the generic base. Every
   /// get-only property is assigned once in the constructor, and after that only its Value changes.
   /// </summary>
   public sealed class PlateLocalizationAlgSettings : AlgorithmSettingsBase<PlateLocalizationAlgParameters>
   {

      /// <summary>
      /// Rows left unprocessed at the top of the frame, according to its description. The range is
      /// 0 to int.MaxValue and it is edited with an up-down control. Together with
      /// BottomIgnoreLines it forms the IgnoredLines category.
      /// </summary>
      public IIntervalSetting<int> TopIgnoreLines
      {
         get;
      }

      /// <summary>
      /// Bottom counterpart of TopIgnoreLines, with the same range, control and category.
      /// </summary>
      public IIntervalSetting<int> BottomIgnoreLines
      {
         get;
      }

      /// <summary>
      /// Minimum and maximum plate width and height near the top of the frame, in pixels according
      /// to the descriptions. Widths are bounded to 30..1000 and heights to 3..100. Each value is
      /// limited only to its own interval, so this class sets no relation between a minimum and its
      /// maximum.
      /// </summary>
      public IIntervalSetting<int> PlateMinWidthTop
      {
         get;
      }

      public IIntervalSetting<int> PlateMinHeightTop
      {
         get;
      }

      public IIntervalSetting<int> PlateMaxWidthTop
      {
         get;
      }

      public IIntervalSetting<int> PlateMaxHeightTop
      {
         get;
      }

      /// <summary>
      /// The same four bounds for plates near the bottom of the frame. They use the same intervals
      /// as the top group but sit under PlateSizeInBottom, so the two groups are set independently.
      /// </summary>
      public IIntervalSetting<int> PlateMinWidthBottom
      {
         get;
      }

      public IIntervalSetting<int> PlateMinHeightBottom
      {
         get;
      }

      public IIntervalSetting<int> PlateMaxWidthBottom
      {
         get;
      }

      public IIntervalSetting<int> PlateMaxHeightBottom
      {
         get;
      }


      /// <summary>
      /// How many localization regions are selected on each frame, from 1 to 100. It has no
      /// category and is not marked advanced.
      /// </summary>
      public IIntervalSetting<int> PlatesNeeded
      {
         get;
      }


      /// <summary>
      /// Fraction, from 0.0 to 1.0, of uninformative data at the lower end of the horizontal
      /// gradient histogram, according to its description.
      /// </summary>
      public IIntervalSetting<double> LowerLimitSquareHistogram
      {
         get;
      }

      /// <summary>
      /// Same kind of fraction for the upper end of that histogram. It is bounded independently of
      /// the lower one.
      /// </summary>
      public IIntervalSetting<double> UpperLimitSquareHistogram
      {
         get;
      }

      /// <summary>
      /// Threshold on the number of minima recorded in each column, from 1 to 100.
      /// </summary>
      public IIntervalSetting<int> MinimumQuantityThreshold
      {
         get;
      }

      /// <summary>
      /// Average number of columns in a plate, from 1 to 100.
      /// </summary>
      public IIntervalSetting<int> ColsPerPlate
      {
         get;
      }

      /// <summary>
      /// How many columns to the left and right are examined when weak candidates in columns are
      /// discarded. The range is 0 to 10, so 0 is an accepted value.
      /// </summary>
      public IIntervalSetting<int> ElimWeakCandsNeighborCount
      {
         get;
      }

      /// <summary>
      /// Number of iterations for recomputing candidate areas while they are refined, from 1 to 10.
      /// </summary>
      public IIntervalSetting<int> SquareIterations
      {
         get;
      }

      /// <summary>
      /// Threshold on the area measured against the line joining minima, from 0.0 to 200.0.
      /// </summary>
      public IIntervalSetting<double> MinSquareThreshold
      {
         get;
      }

      /// <summary>
      /// Column widening factor relative to the maximum plate width. Unlike the other properties,
      /// its getter is private and it has a public setter. This means only this class reads it, in
      /// GetSnapshot and Fetch, while outside code may assign it.
      /// </summary>
      public IIntervalSetting<double> ExpandColumnWidth
      {
         private get;
         set;
      }



      /// <summary>
      /// Builds every setting from its Metadata entry, so ranges, steps and defaults are defined
      /// there and not here.
      /// </summary>
      public PlateLocalizationAlgSettings()
      {
         // Each array element both creates a setting and stores it in its property, because a C#
         // assignment expression yields the assigned value. The Settings array and the properties
         // therefore refer to the same objects, and a Value changed through a property is the one
         // seen through Settings. Only the first two entries set SettingControlOptions; the rest
         // keep whatever IntegerSetting or DoubleSetting use by default.
         this.Settings = new IGeneralSetting[]
         {
            this.TopIgnoreLines = new IntegerSetting(Metadata.TopIgnoreLines) { SettingControlOptions = UpDownSettingControl<int>.CreateSettingControlOptions() },
            this.BottomIgnoreLines = new IntegerSetting(Metadata.BottomIgnoreLines) { SettingControlOptions = UpDownSettingControl<int>.CreateSettingControlOptions() },

            this.PlateMinWidthTop = new IntegerSetting(Metadata.PlateMinWidthTop),
            this.PlateMinHeightTop = new IntegerSetting(Metadata.PlateMinHeightTop),
            this.PlateMaxWidthTop = new IntegerSetting(Metadata.PlateMaxWidthTop),
            this.PlateMaxHeightTop = new IntegerSetting(Metadata.PlateMaxHeightTop),

            this.PlateMinWidthBottom = new IntegerSetting(Metadata.PlateMinWidthBottom),
            this.PlateMinHeightBottom = new IntegerSetting(Metadata.PlateMinHeightBottom),
            this.PlateMaxWidthBottom = new IntegerSetting(Metadata.PlateMaxWidthBottom),
            this.PlateMaxHeightBottom = new IntegerSetting(Metadata.PlateMaxHeightBottom),

            this.PlatesNeeded = new IntegerSetting(Metadata.PlatesNeeded),

            this.LowerLimitSquareHistogram = new DoubleSetting(Metadata.LowerLimitSquareHistogram),
            this.UpperLimitSquareHistogram = new DoubleSetting(Metadata.UpperLimitSquareHistogram),

            this.MinimumQuantityThreshold = new IntegerSetting(Metadata.MinimumQuantityThreshold),
            this.ColsPerPlate = new IntegerSetting(Metadata.ColsPerPlate),
            this.ElimWeakCandsNeighborCount = new IntegerSetting(Metadata.ElimWeakCandsNeighborCount),
            this.SquareIterations = new IntegerSetting(Metadata.SquareIterations),
            this.MinSquareThreshold = new DoubleSetting(Metadata.MinSquareThreshold),
            this.ExpandColumnWidth = new DoubleSetting(Metadata.ExpandColumnWidth)
         };
      }



      /// <summary>
      /// Creates a new parameters object from the current values without keeping a reference to it,
      /// so later edits to the settings do not reach an earlier snapshot.
      /// </summary>
      public override PlateLocalizationAlgParameters GetSnapshot()
      {
         // The arguments are positional, so their order must match the
         // PlateLocalizationAlgParameters constructor. Many neighbours share a type, for example
         // the four top int bounds or the two histogram doubles, so swapping two of them would
         // still compile and would silently exchange their values.
         return new PlateLocalizationAlgParameters(
            this.TopIgnoreLines.Value,
            this.BottomIgnoreLines.Value,

            this.PlateMinWidthTop.Value,
            this.PlateMinHeightTop.Value,
            this.PlateMaxWidthTop.Value,
            this.PlateMaxHeightTop.Value,

            this.PlateMinWidthBottom.Value,
            this.PlateMinHeightBottom.Value,
            this.PlateMaxWidthBottom.Value,
            this.PlateMaxHeightBottom.Value,

            this.PlatesNeeded.Value,

            this.LowerLimitSquareHistogram.Value,
            this.UpperLimitSquareHistogram.Value,

            this.MinimumQuantityThreshold.Value,
            this.ColsPerPlate.Value,
            this.ElimWeakCandsNeighborCount.Value,
            this.SquareIterations.Value,
            this.MinSquareThreshold.Value,
            this.ExpandColumnWidth.Value);
      }

      /// <summary>
      /// Copies each field of parameters into the matching setting's Value, the reverse of
      /// GetSnapshot. A setting whose assignment is left out here would keep its earlier value
      /// after a fetch.
      /// </summary>
      public override void Fetch(PlateLocalizationAlgParameters parameters)
      {
         // Placed before the first assignment so that a null argument is checked before any
         // setting is touched.
         Argument.IsNotNull(parameters, "parameters");

         // Assignments go by name, so their order here differs from GetSnapshot and from the
         // constructor without any effect on the result.
         this.TopIgnoreLines.Value = parameters.TopIgnoreLines;
         this.BottomIgnoreLines.Value = parameters.BottomIgnoreLines;

         this.PlateMaxHeightTop.Value = parameters.PlateMaxHeightTop;
         this.PlateMaxHeightBottom.Value = parameters.PlateMaxHeightBottom;

         this.PlateMinHeightTop.Value = parameters.PlateMinHeightTop;
         this.PlateMinHeightBottom.Value = parameters.PlateMinHeightBottom;

         this.PlateMaxWidthTop.Value = parameters.PlateMaxWidthTop;
         this.PlateMaxWidthBottom.Value = parameters.PlateMaxWidthBottom;

         this.PlateMinWidthTop.Value = parameters.PlateMinWidthTop;
         this.PlateMinWidthBottom.Value = parameters.PlateMinWidthBottom;

         // The remaining nine fields are copied singly; together with the ten above they cover all
         // nineteen settings.
         this.ColsPerPlate.Value = parameters.ColsPerPlate;

         this.LowerLimitSquareHistogram.Value = parameters.LowerLimitSquareHistogram;
         this.UpperLimitSquareHistogram.Value = parameters.UpperLimitSquareHistogram;

         this.MinSquareThreshold.Value = parameters.MinSquareThreshold;

         this.PlatesNeeded.Value = parameters.PlatesNeeded;

         this.MinimumQuantityThreshold.Value = parameters.MinimumQuantityThreshold;
         this.ElimWeakCandsNeighborCount.Value = parameters.ElimWeakCandsNeighborCount;
         this.SquareIterations.Value = parameters.SquareIterations;
         this.ExpandColumnWidth.Value = parameters.ExpandColumnWidth;
      }



      /// <summary>
      /// Named groups for clustering settings. Each group has a fixed identifier and a display name
      /// looked up under LocalizationScope. Only the ten ignored-line and plate-size settings are
      /// given a category.
      /// </summary>
      private static class Categories
      {
         public static SettingCategory IgnoredLines
         {
            get;
         } = new SettingCategory("IgnoredLines", new LocalizedString(LocalizationScope + "IgnoredLines"));


         public static SettingCategory PlateSizeInTop
         {
            get;
         } = new SettingCategory("PlateSizeInTop", new LocalizedString(LocalizationScope + "PlateSizeInTop"));

         public static SettingCategory PlateSizeInBottom
         {
            get;
         } = new SettingCategory("PlateSizeInBottom", new LocalizedString(LocalizationScope + "PlateSizeInBottom"));
      }

      /// <summary>
      /// One static description per setting. In every entry shown, Name, the display-name key and
      /// the property name are the same text. DescriptionSource is a fixed Russian string that is
      /// not localized, unlike DisplayNameSource. DefaultValue comes from
      /// PlateLocalizationAlgParameters.Defaults, so defaults are defined in that type rather than
      /// here.
      /// </summary>
      private static class Metadata
      {

         /// <summary>
         /// Allows any non-negative count up to int.MaxValue, so the interval itself does not tie
         /// the number of ignored rows to any frame size.
         /// </summary>
         public static IntervalSettingMetadata<int> TopIgnoreLines
         {
            get;
         } = new IntervalSettingMetadata<int>
         {
            Name = "TopIgnoreLines",
            Category = Categories.IgnoredLines,
            DisplayNameSource = new LocalizedString(LocalizationScope + "TopIgnoreLines"),
            FormatString = "{0}",
            MinimumValue = 0,
            MaximumValue = int.MaxValue,
            DefaultValue = PlateLocalizationAlgParameters.Defaults.TopIgnoreLines,
            DescriptionSource = new ConstantString("Число необрабатываемых строк сверху")
         };

         /// <summary>
         /// Same interval and category as TopIgnoreLines; the two are set separately.
         /// </summary>
         public static IntervalSettingMetadata<int> BottomIgnoreLines
         {
            get;
         } = new IntervalSettingMetadata<int>
         {
            Name = "BottomIgnoreLines",
            Category = Categories.IgnoredLines,
            DisplayNameSource = new LocalizedString(LocalizationScope + "BottomIgnoreLines"),
            FormatString = "{0}",
            MinimumValue = 0,
            MaximumValue = int.MaxValue,
            DefaultValue = PlateLocalizationAlgParameters.Defaults.BottomIgnoreLines,
            DescriptionSource = new ConstantString("Число необрабатываемых строк снизу")
         };


         /// <summary>
         /// The width interval of 30 to 1000 is shared by all four width entries, top and bottom.
         /// </summary>
         public static IntervalSettingMetadata<int> PlateMinWidthTop
         {
            get;
         } = new IntervalSettingMetadata<int>
         {
            Name = "PlateMinWidthTop",
            Category = Categories.PlateSizeInTop,
            DisplayNameSource = new LocalizedString(LocalizationScope + "PlateMinWidthTop"),
            FormatString = "{0}",
            MinimumValue = 30,
            MaximumValue = 1000,
            DefaultValue = PlateLocalizationAlgParameters.Defaults.PlateMinWidthTop,
            DescriptionSource = new ConstantString("Минимальная ширина номера вверху кадра в пикселах")
         };

         /// <summary>
         /// Heights use a narrower interval of 3 to 100, shared by all four height entries.
         /// </summary>
         public static IntervalSettingMetadata<int> PlateMinHeightTop
         {
            get;
         } = new IntervalSettingMetadata<int>
         {
            Name = "PlateMinHeightTop",
            Category = Categories.PlateSizeInTop,
            DisplayNameSource = new LocalizedString(LocalizationScope + "PlateMinHeightTop"),
            FormatString = "{0}",
            MinimumValue = 3,
            MaximumValue = 100,
            DefaultValue = PlateLocalizationAlgParameters.Defaults.PlateMinHeightTop,
            DescriptionSource = new ConstantString("Минимальная высота номера вверху кадра")
         };

         /// <summary>
         /// Same 30..1000 interval as the minimum width. A value such as 40 is therefore accepted
         /// for both the minimum and the maximum width.
         /// </summary>
         public static IntervalSettingMetadata<int> PlateMaxWidthTop
         {
            get;
         } = new IntervalSettingMetadata<int>
         {
            Name = "PlateMaxWidthTop",
            Category = Categories.PlateSizeInTop,
            DisplayNameSource = new LocalizedString(LocalizationScope + "PlateMaxWidthTop"),
            FormatString = "{0}",
            MinimumValue = 30,
            MaximumValue = 1000,
            DefaultValue = PlateLocalizationAlgParameters.Defaults.PlateMaxWidthTop,
            DescriptionSource = new ConstantString("Максимальная ширина номера вверху кадра в пикселах")
         };

         /// <summary>
         /// Upper height bound for the top group, within the same 3..100 interval as the minimum
         /// height.
         /// </summary>
         public static IntervalSettingMetadata<int> PlateMaxHeightTop
         {
            get;
         } = new IntervalSettingMetadata<int>
         {
            Name = "PlateMaxHeightTop",
            Category = Categories.PlateSizeInTop,
            DisplayNameSource = new LocalizedString(LocalizationScope + "PlateMaxHeightTop"),
            FormatString = "{0}",
            MinimumValue = 3,
            MaximumValue = 100,
            DefaultValue = PlateLocalizationAlgParameters.Defaults.PlateMaxHeightTop,
            DescriptionSource = new ConstantString("Максимальная высота номера вверху кадра")
         };


         /// <summary>
         /// First of the bottom group. Its interval matches PlateMinWidthTop, and only the category
         /// and texts differ.
         /// </summary>
         public static IntervalSettingMetadata<int> PlateMinWidthBottom
         {
            get;
         } = new IntervalSettingMetadata<int>
         {
            Name = "PlateMinWidthBottom",
            Category = Categories.PlateSizeInBottom,
            DisplayNameSource = new LocalizedString(LocalizationScope + "PlateMinWidthBottom"),
            FormatString = "{0}",
            MinimumValue = 30,
            MaximumValue = 1000,
            DefaultValue = PlateLocalizationAlgParameters.Defaults.PlateMinWidthBottom,
            DescriptionSource = new ConstantString("Минимальная ширина номера внизу кадра в пикселах")
         };

         /// <summary>
         /// Bottom counterpart of PlateMinHeightTop, with the 3..100 interval.
         /// </summary>
         public static IntervalSettingMetadata<int> PlateMinHeightBottom
         {
            get;
         } = new IntervalSettingMetadata<int>
         {
            Name = "PlateMinHeightBottom",
            Category = Categories.PlateSizeInBottom,
            DisplayNameSource = new LocalizedString(LocalizationScope + "PlateMinHeightBottom"),
            FormatString = "{0}",
            MinimumValue = 3,
            MaximumValue = 100,
            DefaultValue = PlateLocalizationAlgParameters.Defaults.PlateMinHeightBottom,
            DescriptionSource = new ConstantString("Минимальная высота номера внизу кадра")
         };

         /// <summary>
         /// Bottom counterpart of PlateMaxWidthTop, with the 30..1000 interval.
         /// </summary>
         public static IntervalSettingMetadata<int> PlateMaxWidthBottom
         {
            get;
         } = new IntervalSettingMetadata<int>
         {
            Name = "PlateMaxWidthBottom",
            Category = Categories.PlateSizeInBottom,
            DisplayNameSource = new LocalizedString(LocalizationScope + "PlateMaxWidthBottom"),
            FormatString = "{0}",
            MinimumValue = 30,
            MaximumValue = 1000,
            DefaultValue = PlateLocalizationAlgParameters.Defaults.PlateMaxWidthBottom,
            DescriptionSource = new ConstantString("Максимальная ширина номера внизу кадра в пикселах")
         };

         /// <summary>
         /// Bottom counterpart of PlateMaxHeightTop, with the 3..100 interval.
         /// </summary>
         public static IntervalSettingMetadata<int> PlateMaxHeightBottom
         {
            get;
         } = new IntervalSettingMetadata<int>
         {
            Name = "PlateMaxHeightBottom",
            Category = Categories.PlateSizeInBottom,
            DisplayNameSource = new LocalizedString(LocalizationScope + "PlateMaxHeightBottom"),
            FormatString = "{0}",
            MinimumValue = 3,
            MaximumValue = 100,
            DefaultValue = PlateLocalizationAlgParameters.Defaults.PlateMaxHeightBottom,
            DescriptionSource = new ConstantString("Максимальная высота номера внизу кадра")
         };


         /// <summary>
         /// Has no Category and no IsAdvanced flag, so it falls into none of the three groups.
         /// </summary>
         public static IntervalSettingMetadata<int> PlatesNeeded
         {
            get;
         } = new IntervalSettingMetadata<int>
         {
            Name = "PlatesNeeded",
            DisplayNameSource = new LocalizedString(LocalizationScope + "PlatesNeeded"),
            FormatString = "{0}",
            MinimumValue = 1,
            MaximumValue = 100,
            DefaultValue = PlateLocalizationAlgParameters.Defaults.PlatesNeeded,
            DescriptionSource = new ConstantString("Число отбираемых областей локализации на каждом кадре")
         };


         /// <summary>
         /// The interval 0.0..1.0 with a step of 0.01 spans 100 steps. This entry and the seven
         /// after it are the ones flagged IsAdvanced.
         /// </summary>
         public static IntervalSettingMetadata<double> LowerLimitSquareHistogram
         {
            get;
         } = new IntervalSettingMetadata<double>
         {
            Name = "LowerLimitSquareHistogram",
            DisplayNameSource = new LocalizedString(LocalizationScope + "LowerLimitSquareHistogram"),
            FormatString = "{0}",
            MinimumValue = 0.0,
            MaximumValue = 1.0,
            Step = 0.01,
            DefaultValue = PlateLocalizationAlgParameters.Defaults.LowerLimitSquareHistogram,
            DescriptionSource = new ConstantString("Доля неинформативных данных в нижней части гистограммы горизонтального градиента"),
            IsAdvanced = true
         };

         /// <summary>
         /// Same interval and step as LowerLimitSquareHistogram, declared separately.
         /// </summary>
         public static IntervalSettingMetadata<double> UpperLimitSquareHistogram
         {
            get;
         } = new IntervalSettingMetadata<double>
         {
            Name = "UpperLimitSquareHistogram",
            DisplayNameSource = new LocalizedString(LocalizationScope + "UpperLimitSquareHistogram"),
            FormatString = "{0}",
            MinimumValue = 0.0,
            MaximumValue = 1.0,
            Step = 0.01,
            DefaultValue = PlateLocalizationAlgParameters.Defaults.UpperLimitSquareHistogram,
            DescriptionSource = new ConstantString("Доля неинформативных данных в верхней части гистограммы горизонтального градиента"),
            IsAdvanced = true
         };

         /// <summary>
         /// Integer threshold from 1 to 100, so at least one minimum per column is always required
         /// by the range.
         /// </summary>
         public static IntervalSettingMetadata<int> MinimumQuantityThreshold
         {
            get;
         } = new IntervalSettingMetadata<int>
         {
            Name = "MinimumQuantityThreshold",
            DisplayNameSource = new LocalizedString(LocalizationScope + "MinimumQuantityThreshold"),
            FormatString = "{0}",
            MinimumValue = 1,
            MaximumValue = 100,
            DefaultValue = PlateLocalizationAlgParameters.Defaults.MinimumQuantityThreshold,
            DescriptionSource = new ConstantString("Порог на число минимумов, фиксируемых в каждом столбце"),
            IsAdvanced = true
         };

         /// <summary>
         /// Same 1..100 interval as MinimumQuantityThreshold.
         /// </summary>
         public static IntervalSettingMetadata<int> ColsPerPlate
         {
            get;
         } = new IntervalSettingMetadata<int>
         {
            Name = "ColsPerPlate",
            DisplayNameSource = new LocalizedString(LocalizationScope + "ColsPerPlate"),
            FormatString = "{0}",
            MinimumValue = 1,
            MaximumValue = 100,
            DefaultValue = PlateLocalizationAlgParameters.Defaults.ColsPerPlate,
            DescriptionSource = new ConstantString("Среднее число столбцов в номере"),
            IsAdvanced = true
         };

         /// <summary>
         /// The only advanced integer entry whose interval starts at 0.
         /// </summary>
         public static IntervalSettingMetadata<int> ElimWeakCandsNeighborCount
         {
            get;
         } = new IntervalSettingMetadata<int>
         {
            Name = "ElimWeakCandsNeighborCount",
            DisplayNameSource = new LocalizedString(LocalizationScope + "ElimWeakCandsNeighborCount"),
            FormatString = "{0}",
            MinimumValue = 0,
            MaximumValue = 10,
            DefaultValue = PlateLocalizationAlgParameters.Defaults.ElimWeakCandsNeighborCount,
            DescriptionSource = new ConstantString("Сколько столбцов влево и вправо анализировать для отсева кандидатов в столбцах"),
            IsAdvanced = true
         };

         /// <summary>
         /// Bounded to 1..10, so at least one recomputation iteration is always within range.
         /// </summary>
         public static IntervalSettingMetadata<int> SquareIterations
         {
            get;
         } = new IntervalSettingMetadata<int>
         {
            Name = "SquareIterations",
            DisplayNameSource = new LocalizedString(LocalizationScope + "SquareIterations"),
            FormatString = "{0}",
            MinimumValue = 1,
            MaximumValue = 10,
            DefaultValue = PlateLocalizationAlgParameters.Defaults.SquareIterations,
            DescriptionSource = new ConstantString("Число итераций для перерасчёта площадей кандидатов в процессе их уточнения"),
            IsAdvanced = true
         };

         /// <summary>
         /// A 0.1 step over 0.0..200.0 spans 2000 steps, a much finer grid relative to its range
         /// than the 0.01 histogram fractions.
         /// </summary>
         public static IntervalSettingMetadata<double> MinSquareThreshold
         {
            get;
         } = new IntervalSettingMetadata<double>
         {
            Name = "MinSquareThreshold",
            DisplayNameSource = new LocalizedString(LocalizationScope + "MinSquareThreshold"),
            FormatString = "{0}",
            MinimumValue = 0.0,
            MaximumValue = 200.0,
            Step = 0.1,
            DefaultValue = PlateLocalizationAlgParameters.Defaults.MinSquareThreshold,
            DescriptionSource = new ConstantString("Порог на площадь между прямой соединяющей минимумы"),
            IsAdvanced = true
         };

         /// <summary>
         /// The only double interval that starts above zero, running from 1.0 to 2.0 in 0.1 steps.
         /// A factor of 1.0 means columns as wide as the maximum plate width, and 2.0 means twice
         /// that width.
         /// </summary>
         public static IntervalSettingMetadata<double> ExpandColumnWidth
         {
            get;
         } = new IntervalSettingMetadata<double>
         {
            Name = "ExpandColumnWidth",
            DisplayNameSource = new LocalizedString(LocalizationScope + "ExpandColumnWidth"),
            FormatString = "{0}",
            MinimumValue = 1.0,
            MaximumValue = 2.0,
            Step = 0.1,
            DefaultValue = PlateLocalizationAlgParameters.Defaults.ExpandColumnWidth,
            DescriptionSource = new ConstantString("Коэффициент расширения колонок относительно максимальной ширины номера"),
            IsAdvanced = true
         };
      }

      /// <summary>
      /// Shared scope under which every display-name and category key is resolved. It is declared
      /// after the nested classes, which is fine because they are separate types initialized on
      /// first access, and they read this property only at that time.
      /// </summary>
      private static LocalizationScope LocalizationScope
      {
         get;
      } = new LocalizationScope("recar2.algorithms.Localization");

   }
}
