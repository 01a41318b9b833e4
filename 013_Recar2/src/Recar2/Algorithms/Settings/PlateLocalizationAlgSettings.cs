/*
 * Exposes the nineteen tuning values of the plate localization algorithm as editable settings and
 * converts between those settings and a PlateLocalizationAlgParameters object. Static metadata
 * fixes each value's name, category, display-name key, allowed interval, step and default, with
 * defaults read from PlateLocalizationAlgParameters.Defaults. The constructor wraps each metadata
 * entry in an IntegerSetting or DoubleSetting, keeps it in a typed property, and also places it in
 * the base class's Settings array. GetSnapshot reads every setting's current Value into a new
 * parameters object, and Fetch writes the values of an existing parameters object back into the
 * same settings.
 */
namespace Recar2.Algorithms.Settings;

using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Dalledor;
using Dalledor.Localization;
using Dalledor.Setup.Controls;
using Dalledor.Setup.Settings;

/// <summary>
/// Настройки алгоритма локализации номеров.
/// </summary>
public sealed class PlateLocalizationAlgSettings
	: AlgorithmSettingsBase<PlateLocalizationAlgParameters>
{
	/// <summary>
	/// Shared prefix for every localization key in this class: the categories and metadata combine
	/// it with a member name through the + operator, so each key follows the C# name it is built
	/// from. It is static, so all instances and both nested classes use the same scope.
	/// </summary>
	private static LocalizationScope LocalizationScope { get; } = new("recar2.algorithms.Localization");

	#region Категории настроек

	/// <summary>
	/// Three named groups that the metadata entries point to through their Category property. Each
	/// group's identifier comes from nameof, so renaming one of these properties changes both the
	/// identifier and its localization key. Entries in the General region of Metadata set no
	/// Category at all.
	/// </summary>
	private static class Categories
	{
		/// <summary>
		/// Holds the two counts of frame rows left unprocessed, one at the top and one at the
		/// bottom.
		/// </summary>
		[NotNull]
		public static SettingCategory IgnoredLines { get; } = new SettingCategory(nameof(IgnoredLines), new LocalizedString(LocalizationScope + nameof(IgnoredLines)));
		/// <summary>
		/// Holds the four size limits (minimum and maximum width and height) that apply to plates
		/// near the top of the frame.
		/// </summary>
		[NotNull]
		public static SettingCategory PlateSizeInTop { get; } = new SettingCategory(nameof(PlateSizeInTop), new LocalizedString(LocalizationScope + nameof(PlateSizeInTop)));
		/// <summary>
		/// Holds the same four size limits for plates near the bottom of the frame, so the top and
		/// bottom limits can be set independently.
		/// </summary>
		[NotNull]
		public static SettingCategory PlateSizeInBottom { get; } = new SettingCategory(nameof(PlateSizeInBottom), new LocalizedString(LocalizationScope + nameof(PlateSizeInBottom)));
	}
	#endregion

	#region Настройки

	/// <summary>
	/// Static descriptions of every setting, created once and shared by all instances of the class.
	/// Each entry's Name is nameof of its own property and matches the instance property of the
	/// same name, which keeps names and localization keys in step with the C# identifiers. The
	/// intervals follow a pattern: ignored-line counts run from 0 to int.MaxValue, plate widths
	/// from 30 to 1000, and plate heights from 3 to 100. The two histogram fractions run from 0 to
	/// 1 in steps of 0.01, MinSquareThreshold runs from 0 to 200 in steps of 0.1, and
	/// ExpandColumnWidth runs from 1 to 2 in steps of 0.1. Every entry in the General region except
	/// PlatesNeeded is flagged IsAdvanced.
	/// </summary>
	private static class Metadata
	{
		#region category IgnoredLines

		/// <summary>
		/// Число необрабатываемых строк сверху.
		/// </summary>
		[NotNull]
		public static IntervalSettingMetadata<int> TopIgnoreLines { get; } =
			new IntervalSettingMetadata<int>
			{
				Name = nameof(TopIgnoreLines),
				Category = Categories.IgnoredLines,
				DisplayNameSource = new LocalizedString(LocalizationScope + nameof(TopIgnoreLines)),
				FormatString = "{0}",
				MinimumValue = 0,
				MaximumValue = int.MaxValue,
				DefaultValue = PlateLocalizationAlgParameters.Defaults.TopIgnoreLines,
				DescriptionSource = new ConstantString(@"Число необрабатываемых строк сверху")
			};

		/// <summary>
		/// Число необрабатываемых строк снизу.
		/// </summary>
		[NotNull]
		public static IntervalSettingMetadata<int> BottomIgnoreLines { get; } =
			new IntervalSettingMetadata<int>
			{
				Name = nameof(BottomIgnoreLines),
				Category = Categories.IgnoredLines,
				DisplayNameSource = new LocalizedString(LocalizationScope + nameof(BottomIgnoreLines)),
				FormatString = "{0}",
				MinimumValue = 0,
				MaximumValue = int.MaxValue,
				DefaultValue = PlateLocalizationAlgParameters.Defaults.BottomIgnoreLines,
				DescriptionSource = new ConstantString(@"Число необрабатываемых строк снизу")
			};
		#endregion

		#region category PlateSizeInTop

		/// <summary>
		/// Минимальная ширина номера вверху кадра.
		/// </summary>
		[NotNull]
		public static IntervalSettingMetadata<int> PlateMinWidthTop { get; } =
			new IntervalSettingMetadata<int>
			{
				Name = nameof(PlateMinWidthTop),
				Category = Categories.PlateSizeInTop,
				DisplayNameSource = new LocalizedString(LocalizationScope + nameof(PlateMinWidthTop)),
				FormatString = "{0}",
				MinimumValue = 30,
				MaximumValue = 1000,
				DefaultValue = PlateLocalizationAlgParameters.Defaults.PlateMinWidthTop,
				DescriptionSource = new ConstantString(@"Минимальная ширина номера вверху кадра в пикселах")
			};

		/// <summary>
		/// Минимальная высота номера вверху кадра.
		/// </summary>
		[NotNull]
		public static IntervalSettingMetadata<int> PlateMinHeightTop { get; } =
			new IntervalSettingMetadata<int>
			{
				Name = nameof(PlateMinHeightTop),
				Category = Categories.PlateSizeInTop,
				DisplayNameSource = new LocalizedString(LocalizationScope + nameof(PlateMinHeightTop)),
				FormatString = "{0}",
				MinimumValue = 3,
				MaximumValue = 100,
				DefaultValue = PlateLocalizationAlgParameters.Defaults.PlateMinHeightTop,
				DescriptionSource = new ConstantString(@"Минимальная высота номера вверху кадра")
			};

		/// <summary>
		/// Максимальная ширина номера вверху кадра.
		/// </summary>
		[NotNull]
		public static IntervalSettingMetadata<int> PlateMaxWidthTop { get; } =
			new IntervalSettingMetadata<int>
			{
				Name = nameof(PlateMaxWidthTop),
				Category = Categories.PlateSizeInTop,
				DisplayNameSource = new LocalizedString(LocalizationScope + nameof(PlateMaxWidthTop)),
				FormatString = "{0}",
				MinimumValue = 30,
				MaximumValue = 1000,
				DefaultValue = PlateLocalizationAlgParameters.Defaults.PlateMaxWidthTop,
				DescriptionSource = new ConstantString(@"Максимальная ширина номера вверху кадра в пикселах")
			};

		/// <summary>
		/// Максимальная высота номера вверху кадра.
		/// </summary>
		[NotNull]
		public static IntervalSettingMetadata<int> PlateMaxHeightTop { get; } =
			new IntervalSettingMetadata<int>
			{
				Name = nameof(PlateMaxHeightTop),
				Category = Categories.PlateSizeInTop,
				DisplayNameSource = new LocalizedString(LocalizationScope + nameof(PlateMaxHeightTop)),
				FormatString = "{0}",
				MinimumValue = 3,
				MaximumValue = 100,
				DefaultValue = PlateLocalizationAlgParameters.Defaults.PlateMaxHeightTop,
				DescriptionSource = new ConstantString(@"Максимальная высота номера вверху кадра")
			};

		#endregion

		#region category PlateSizeInBottom

		/// <summary>
		/// Минимальная ширина номера внизу кадра.
		/// </summary>
		[NotNull]
		public static IntervalSettingMetadata<int> PlateMinWidthBottom { get; } =
			new IntervalSettingMetadata<int>
			{
				Name = nameof(PlateMinWidthBottom),
				Category = Categories.PlateSizeInBottom,
				DisplayNameSource = new LocalizedString(LocalizationScope + nameof(PlateMinWidthBottom)),
				FormatString = "{0}",
				MinimumValue = 30,
				MaximumValue = 1000,
				DefaultValue = PlateLocalizationAlgParameters.Defaults.PlateMinWidthBottom,
				DescriptionSource = new ConstantString(@"Минимальная ширина номера внизу кадра в пикселах")
			};

		/// <summary>
		/// Минимальная высота номера внизу кадра.
		/// </summary>
		[NotNull]
		public static IntervalSettingMetadata<int> PlateMinHeightBottom { get; } =
			new IntervalSettingMetadata<int>
			{
				Name = nameof(PlateMinHeightBottom),
				Category = Categories.PlateSizeInBottom,
				DisplayNameSource = new LocalizedString(LocalizationScope + nameof(PlateMinHeightBottom)),
				FormatString = "{0}",
				MinimumValue = 3,
				MaximumValue = 100,
				DefaultValue = PlateLocalizationAlgParameters.Defaults.PlateMinHeightBottom,
				DescriptionSource = new ConstantString(@"Минимальная высота номера внизу кадра")
			};

		/// <summary>
		/// Максимальная ширина номера внизу кадра.
		/// </summary>
		[NotNull]
		public static IntervalSettingMetadata<int> PlateMaxWidthBottom { get; } =
			new IntervalSettingMetadata<int>
			{
				Name = nameof(PlateMaxWidthBottom),
				Category = Categories.PlateSizeInBottom,
				DisplayNameSource = new LocalizedString(LocalizationScope + nameof(PlateMaxWidthBottom)),
				FormatString = "{0}",
				MinimumValue = 30,
				MaximumValue = 1000,
				DefaultValue = PlateLocalizationAlgParameters.Defaults.PlateMaxWidthBottom,
				DescriptionSource = new ConstantString(@"Максимальная ширина номера внизу кадра в пикселах")
			};

		/// <summary>
		/// Максимальная высота номера внизу кадра.
		/// </summary>
		[NotNull]
		public static IntervalSettingMetadata<int> PlateMaxHeightBottom { get; } =
			new IntervalSettingMetadata<int>
			{
				Name = nameof(PlateMaxHeightBottom),
				Category = Categories.PlateSizeInBottom,
				DisplayNameSource = new LocalizedString(LocalizationScope + nameof(PlateMaxHeightBottom)),
				FormatString = "{0}",
				MinimumValue = 3,
				MaximumValue = 100,
				DefaultValue = PlateLocalizationAlgParameters.Defaults.PlateMaxHeightBottom,
				DescriptionSource = new ConstantString(@"Максимальная высота номера внизу кадра")
			};
		#endregion

		#region General

		/// <summary>
		/// Число отбираемых областей локализации на каждом кадре.
		/// </summary>
		[NotNull]
		public static IntervalSettingMetadata<int> PlatesNeeded { get; } =
			new IntervalSettingMetadata<int>
			{

				Name = nameof(PlatesNeeded),
				DisplayNameSource = new LocalizedString(LocalizationScope + nameof(PlatesNeeded)),
				FormatString = "{0}",
				MinimumValue = 1,
				MaximumValue = 100,
				DefaultValue = PlateLocalizationAlgParameters.Defaults.PlatesNeeded,
				DescriptionSource = new ConstantString(@"Число отбираемых областей локализации на каждом кадре")
			};

		/// <summary>
		/// Доля неинформативных данных в нижней части гистограммы горизонтального градиента.
		/// </summary>
		[NotNull]
		public static IntervalSettingMetadata<double> LowerLimitSquareHistogram { get; } =
			new IntervalSettingMetadata<double>
			{
				Name = nameof(LowerLimitSquareHistogram),
				DisplayNameSource = new LocalizedString(LocalizationScope + nameof(LowerLimitSquareHistogram)),
				FormatString = "{0}",
				MinimumValue = 0,
				MaximumValue = 1,
				Step = 0.01,
				DefaultValue = PlateLocalizationAlgParameters.Defaults.LowerLimitSquareHistogram,
				DescriptionSource = new ConstantString(@"Доля неинформативных данных в нижней части гистограммы горизонтального градиента"),
				IsAdvanced = true
			};

		/// <summary>
		/// Доля неинформативных данных в верхней части гистограммы горизонтального градиента.
		/// </summary>
		[NotNull]
		public static IntervalSettingMetadata<double> UpperLimitSquareHistogram { get; } =
			new IntervalSettingMetadata<double>
			{
				Name = nameof(UpperLimitSquareHistogram),
				DisplayNameSource = new LocalizedString(LocalizationScope + nameof(UpperLimitSquareHistogram)),
				FormatString = "{0}",
				MinimumValue = 0,
				MaximumValue = 1,
				Step = 0.01,
				DefaultValue = PlateLocalizationAlgParameters.Defaults.UpperLimitSquareHistogram,
				DescriptionSource = new ConstantString(@"Доля неинформативных данных в верхней части гистограммы горизонтального градиента"),
				IsAdvanced = true
			};

		/// <summary>
		/// Порог на число минимумов, фиксируемых в каждом столбце.
		/// </summary>
		[NotNull]
		public static IntervalSettingMetadata<int> MinimumQuantityThreshold { get; } =
			new IntervalSettingMetadata<int>
			{
				Name = nameof(MinimumQuantityThreshold),
				DisplayNameSource = new LocalizedString(LocalizationScope + nameof(MinimumQuantityThreshold)),
				FormatString = "{0}",
				MinimumValue = 1,
				MaximumValue = 100,
				DefaultValue = PlateLocalizationAlgParameters.Defaults.MinimumQuantityThreshold,
				DescriptionSource = new ConstantString(@"Порог на число минимумов, фиксируемых в каждом столбце"),
				IsAdvanced = true
			};

		/// <summary>
		/// Среднее число столбцов в номере.
		/// </summary>
		[NotNull]
		public static IntervalSettingMetadata<int> ColsPerPlate { get; } =
			new IntervalSettingMetadata<int>
			{
				Name = nameof(ColsPerPlate),
				DisplayNameSource = new LocalizedString(LocalizationScope + nameof(ColsPerPlate)),
				FormatString = "{0}",
				MinimumValue = 1,
				MaximumValue = 100,
				DefaultValue = PlateLocalizationAlgParameters.Defaults.ColsPerPlate,
				DescriptionSource = new ConstantString(@"Среднее число столбцов в номере"),
				IsAdvanced = true
			};

		/// <summary>
		/// Сколько столбцов влево и вправо анализировать для отсева кандидатов в столбцах.
		/// </summary>
		[NotNull]
		public static IntervalSettingMetadata<int> ElimWeakCandsNeighborCount { get; } =
			new IntervalSettingMetadata<int>
			{
				Name = nameof(ElimWeakCandsNeighborCount),
				DisplayNameSource = new LocalizedString(LocalizationScope + nameof(ElimWeakCandsNeighborCount)),
				FormatString = "{0}",
				MinimumValue = 0,
				MaximumValue = 10,
				DefaultValue = PlateLocalizationAlgParameters.Defaults.ElimWeakCandsNeighborCount,
				DescriptionSource = new ConstantString(@"Сколько столбцов влево и вправо анализировать для отсева кандидатов в столбцах"),
				IsAdvanced = true
			};

		/// <summary>
		/// Число итераций для перерасчёта площадей кандидатов в процессе их уточнения.
		/// </summary>
		[NotNull]
		public static IntervalSettingMetadata<int> SquareIterations { get; } =
			new IntervalSettingMetadata<int>
			{
				Name = nameof(SquareIterations),
				DisplayNameSource = new LocalizedString(LocalizationScope + nameof(SquareIterations)),
				FormatString = "{0}",
				MinimumValue = 1,
				MaximumValue = 10,
				DefaultValue = PlateLocalizationAlgParameters.Defaults.SquareIterations,
				DescriptionSource = new ConstantString(@"Число итераций для перерасчёта площадей кандидатов в процессе их уточнения"),
				IsAdvanced = true
			};
		/// <summary>
		/// Порог на площадь между прямой соединяющей минимумы
		/// </summary>
		[NotNull]
		public static IntervalSettingMetadata<double> MinSquareThreshold { get; } =
			new IntervalSettingMetadata<double>
			{
				Name = nameof(MinSquareThreshold),
				DisplayNameSource = new LocalizedString(LocalizationScope + nameof(MinSquareThreshold)),
				FormatString = "{0}",
				MinimumValue = 0,
				MaximumValue = 200,
				Step = 0.1,
				DefaultValue = PlateLocalizationAlgParameters.Defaults.MinSquareThreshold,
				DescriptionSource = new ConstantString(@"Порог на площадь между прямой соединяющей минимумы"),
				IsAdvanced = true
			};

		/// <summary>
		/// Коэффициент расширения колонок относительно максимальной ширины номера.
		/// </summary>
		[NotNull]
		public static IntervalSettingMetadata<double> ExpandColumnWidth { get; } =
			new IntervalSettingMetadata<double>
			{
				Name = nameof(ExpandColumnWidth),
				DisplayNameSource = new LocalizedString(LocalizationScope + nameof(ExpandColumnWidth)),
				FormatString = "{0}",
				MinimumValue = 1,
				MaximumValue = 2,
				Step = 0.1,
				DefaultValue = PlateLocalizationAlgParameters.Defaults.ExpandColumnWidth,
				DescriptionSource = new ConstantString(@"Коэффициент расширения колонок относительно максимальной ширины номера"),
				IsAdvanced = true
			};
		#endregion
	}
	#endregion

	#region Свойства

	/// <summary>
	/// Число необрабатываемых строк сверху.
	/// </summary>
	[NotNull]
	public IIntervalSetting<int> TopIgnoreLines { get; }

	/// <summary>
	/// Число необрабатываемых строк снизу.
	/// </summary>
	[NotNull]
	public IIntervalSetting<int> BottomIgnoreLines { get; }

	/// <summary>
	/// Минимальная ширина номера вверху кадра.
	/// </summary>
	[NotNull]
	public IIntervalSetting<int> PlateMinWidthTop { get; }

	/// <summary>
	/// Минимальная высота номера вверху кадра.
	/// </summary>
	[NotNull]
	public IIntervalSetting<int> PlateMinHeightTop { get; }

	/// <summary>
	/// Максимальная ширина номера вверху кадра.
	/// </summary>
	[NotNull]
	public IIntervalSetting<int> PlateMaxWidthTop { get; }

	/// <summary>
	/// Максимальная высота номера вверху кадра.
	/// </summary>
	[NotNull]
	public IIntervalSetting<int> PlateMaxHeightTop { get; }

	/// <summary>
	/// Минимальная ширина номера внизу кадра.
	/// </summary>
	[NotNull]
	public IIntervalSetting<int> PlateMinWidthBottom { get; }

	/// <summary>
	/// Минимальная высота номера внизу кадра.
	/// </summary>
	[NotNull]
	public IIntervalSetting<int> PlateMinHeightBottom { get; }

	/// <summary>
	/// Максимальная ширина номера внизу кадра.
	/// </summary>
	[NotNull]
	public IIntervalSetting<int> PlateMaxWidthBottom { get; }

	/// <summary>
	/// Максимальная высота номера внизу кадра.
	/// </summary>
	[NotNull]
	public IIntervalSetting<int> PlateMaxHeightBottom { get; }

	/// <summary>
	/// Число отбираемых областей локализации на каждом кадре.
	/// </summary>
	[NotNull]
	public IIntervalSetting<int> PlatesNeeded { get; }

	/// <summary>
	/// Доля неинформативных данных в нижней части гистограммы горизонтального градиента.
	/// </summary>
	[NotNull]
	public IIntervalSetting<double> LowerLimitSquareHistogram { get; }

	/// <summary>
	/// Доля неинформативных данных в верхней части гистограммы горизонтального градиента.
	/// </summary>
	[NotNull]
	public IIntervalSetting<double> UpperLimitSquareHistogram { get; }

	/// <summary>
	/// Порог на число минимумов, фиксируемых в каждом столбце.
	/// </summary>
	[NotNull]
	public IIntervalSetting<int> MinimumQuantityThreshold { get; }

	/// <summary>
	/// Среднее число столбцов в номере.
	/// </summary>
	[NotNull]
	public IIntervalSetting<int> ColsPerPlate { get; }

	/// <summary>
	/// Сколько столбцов влево и вправо анализировать для отсева кандидатов в столбцах.
	/// </summary>
	[NotNull]
	public IIntervalSetting<int> ElimWeakCandsNeighborCount { get; }

	/// <summary>
	/// Число итераций для перерасчёта площадей кандидатов в процессе их уточнения.
	/// </summary>
	[NotNull]
	public IIntervalSetting<int> SquareIterations { get; }

	/// <summary>
	/// Порог на площадь между прямой соединяющей минимумы.
	/// </summary>
	[NotNull]
	public IIntervalSetting<double> MinSquareThreshold { get; }

	/// <summary>
	/// Коэффициент расширения колонок относительно максимальной ширины номера.
	/// </summary>
	[NotNull]
	public IIntervalSetting<double> ExpandColumnWidth { get; }

	#endregion

	#region Ctor

	/// <summary>
	/// См. также <see cref="PlateLocalizationAlgSettings"/>
	/// </summary>
	public PlateLocalizationAlgSettings()
	{
		// Each assignment in this array initializer does two jobs. It sets a get-only property,
		// which is allowed only inside the constructor. The assignment expression then yields the
		// same object, which becomes the array element. As a result, the typed property and the
		// matching Settings entry are always one and the same instance, and editing through either
		// is seen by GetSnapshot. Only the two ignored-line settings receive up-down control
		// options, while the others keep whatever control their setting type supplies. The array
		// holds 19 entries, so adding a parameter means adding it here as well as to the metadata,
		// the properties, GetSnapshot and Fetch.
		Settings = new ISetting[]
		{
			#region category IgnoredLines

			TopIgnoreLines = new IntegerSetting(Metadata.TopIgnoreLines)
			{
				SettingControlOptions = UpDownSettingControl<int>.CreateSettingControlOptions()
			},
			BottomIgnoreLines = new IntegerSetting(Metadata.BottomIgnoreLines)
			{
				SettingControlOptions = UpDownSettingControl<int>.CreateSettingControlOptions()
			},

			#endregion

			#region category PlateSizeInTop

			PlateMinWidthTop = new IntegerSetting(Metadata.PlateMinWidthTop),
			PlateMinHeightTop = new IntegerSetting(Metadata.PlateMinHeightTop),
			PlateMaxWidthTop = new IntegerSetting(Metadata.PlateMaxWidthTop),
			PlateMaxHeightTop = new IntegerSetting(Metadata.PlateMaxHeightTop),
			#endregion

			#region category PlateSizeInBottom

			PlateMinWidthBottom = new IntegerSetting(Metadata.PlateMinWidthBottom),
			PlateMinHeightBottom = new IntegerSetting(Metadata.PlateMinHeightBottom),
			PlateMaxWidthBottom = new IntegerSetting(Metadata.PlateMaxWidthBottom),
			PlateMaxHeightBottom = new IntegerSetting(Metadata.PlateMaxHeightBottom),

			#endregion

			#region General

			PlatesNeeded = new IntegerSetting(Metadata.PlatesNeeded),
			LowerLimitSquareHistogram = new DoubleSetting(Metadata.LowerLimitSquareHistogram),
			UpperLimitSquareHistogram = new DoubleSetting(Metadata.UpperLimitSquareHistogram),
			MinimumQuantityThreshold = new IntegerSetting(Metadata.MinimumQuantityThreshold),
			ColsPerPlate = new IntegerSetting(Metadata.ColsPerPlate),
			ElimWeakCandsNeighborCount = new IntegerSetting(Metadata.ElimWeakCandsNeighborCount),
			SquareIterations = new IntegerSetting(Metadata.SquareIterations),
			MinSquareThreshold = new DoubleSetting(Metadata.MinSquareThreshold),
			ExpandColumnWidth = new DoubleSetting(Metadata.ExpandColumnWidth),
			#endregion
		};
	}

	/// <inheritdoc/>
	public override PlateLocalizationAlgParameters GetSnapshot()
	{
		// Builds a new parameters object from the current Value of all 19 settings. Named
		// arguments pair each value with its constructor parameter by name rather than by
		// position, so the order of this list does not have to match the constructor's order. The
		// values are ints and doubles, so later edits to the settings leave a snapshot that was
		// already returned unchanged. For example, if TopIgnoreLines.Value is 10 when this runs,
		// the snapshot's TopIgnoreLines is 10 even after the setting is changed to 20.
		return new(
			topIgnoreLines: TopIgnoreLines.Value,
			bottomIgnoreLines: BottomIgnoreLines.Value,
			plateMinWidthTop: PlateMinWidthTop.Value,
			plateMinHeightTop: PlateMinHeightTop.Value,
			plateMaxWidthTop: PlateMaxWidthTop.Value,
			plateMaxHeightTop: PlateMaxHeightTop.Value,
			plateMinWidthBottom: PlateMinWidthBottom.Value,
			plateMinHeightBottom: PlateMinHeightBottom.Value,
			plateMaxWidthBottom: PlateMaxWidthBottom.Value,
			plateMaxHeightBottom: PlateMaxHeightBottom.Value,
			platesNeeded: PlatesNeeded.Value,
			lowerLimitSquareHistogram: LowerLimitSquareHistogram.Value,
			upperLimitSquareHistogram: UpperLimitSquareHistogram.Value,
			minimumQuantityThreshold: MinimumQuantityThreshold.Value,
			colsPerPlate: ColsPerPlate.Value,
			elimWeakCandsNeighborCount: ElimWeakCandsNeighborCount.Value,
			squareIterations: SquareIterations.Value,
			minSquareThreshold: MinSquareThreshold.Value,
			expandColumnWidth: ExpandColumnWidth.Value
		);
	}

	/// <inheritdoc/>
	public override void Fetch(PlateLocalizationAlgParameters parameters)
	{
		// Checks the argument before any setting is written, so a rejected call leaves every
		// setting as it was.
		Verify.Argument.IsNotNull(parameters);

		// The writes below follow a different order from the constructor and GetSnapshot. Each
		// line assigns one setting from one parameter and none of them reads another setting, so
		// every value is copied whatever the order.
		TopIgnoreLines.Value = parameters.TopIgnoreLines;
		// Together with the line above, this restores the ignored-line counts before any of the
		// size limits.
		BottomIgnoreLines.Value = parameters.BottomIgnoreLines;
		// The plate-size limits are written grouped by dimension, with top and bottom side by
		// side, rather than by category as in the constructor. Maximum heights come first,
		// followed by minimum heights, maximum widths and minimum widths.
		PlateMaxHeightTop.Value = parameters.PlateMaxHeightTop;
		PlateMaxHeightBottom.Value = parameters.PlateMaxHeightBottom;
		// Minimum heights for both frame regions, which share the 3 to 100 interval declared in
		// the metadata.
		PlateMinHeightTop.Value = parameters.PlateMinHeightTop;
		PlateMinHeightBottom.Value = parameters.PlateMinHeightBottom;
		// Maximum widths for both frame regions, which share the 30 to 1000 interval declared in
		// the metadata.
		PlateMaxWidthTop.Value = parameters.PlateMaxWidthTop;
		PlateMaxWidthBottom.Value = parameters.PlateMaxWidthBottom;
		// Minimum widths complete the eight size limits, so after this line every value in the top
		// and bottom categories has been written.
		PlateMinWidthTop.Value = parameters.PlateMinWidthTop;
		PlateMinWidthBottom.Value = parameters.PlateMinWidthBottom;
		// From here on, the General-region values are written in an order unrelated to their
		// declaration order. Every one of them still receives exactly one assignment.
		ColsPerPlate.Value = parameters.ColsPerPlate;
		// The two histogram fractions are copied as doubles, and their metadata declares a 0 to 1
		// interval.
		LowerLimitSquareHistogram.Value = parameters.LowerLimitSquareHistogram;
		UpperLimitSquareHistogram.Value = parameters.UpperLimitSquareHistogram;
		// MinSquareThreshold is a double whose metadata interval is 0 to 200 with a step of 0.1.
		MinSquareThreshold.Value = parameters.MinSquareThreshold;
		// The number of localization regions selected per frame, whose metadata interval is 1 to
		// 100.
		PlatesNeeded.Value = parameters.PlatesNeeded;
		MinimumQuantityThreshold.Value = parameters.MinimumQuantityThreshold;
		// The neighbor count is the only General-region integer whose metadata interval starts at
		// 0 rather than 1.
		ElimWeakCandsNeighborCount.Value = parameters.ElimWeakCandsNeighborCount;
		SquareIterations.Value = parameters.SquareIterations;
		// This is the last of the 19 writes. GetSnapshot reads back these same properties, so a
		// Fetch followed by GetSnapshot passes the parameters through the settings' Value getters
		// and setters.
		ExpandColumnWidth.Value = parameters.ExpandColumnWidth;
	}
	#endregion
}
