using System.Collections.Generic;
using System.Drawing;

namespace Recar2.Controls.Stencils
{
	/// <summary>
	/// Класс - параметры создания графического интерфейса контроля для НЗ Армении
	/// </summary>
	internal class AmStencilParameters
	{
		#region Properties

		/// <summary>
		/// Фон.
		/// </summary>
		public Brush BackgroundBrush { get; set; }

		/// <summary>
		/// Цвет переднего плана.
		/// </summary>
		public Brush ForegroundBrush { get; set; }

		/// <summary>
		/// Контур.
		/// </summary>
		public Brush BorderBrush { get; set; }

		/// <summary>
		/// Цвет автомобильного знака.
		/// </summary>
		public Color ForegroundColor { get; set; }

		/// <summary>
		/// Флаг, определяющий какой шрифт и цвет использовать для отображения автомобильного знака.
		/// </summary>
		public AmFlagType FlagType { get; set; }

		/// <summary>
		/// Размер букв.
		/// </summary>
		public SizeF LetterSize { get; set; }

		/// <summary>
		/// Список сегментов.
		/// </summary>
		public IReadOnlyList<PlateSegment> Segments { get; set; }

		#endregion

		#region Constructors

		/// <summary>
		/// Defaults give a white plate with black characters and border, no hologram or flag, and
		/// 12x17 letters.
		/// </summary>
		public AmStencilParameters()
		{
			BackgroundBrush = WhiteForegroundBrush;
			ForegroundBrush = BlackForegroundBrush;
			BorderBrush = BlackBorderBrush;
			LetterSize = DefaultSizeLetter;
			FlagType = AmFlagType.None;
			ForegroundColor = Color.Black;
		}
		#endregion

		#region Properties

		/// <summary>
		/// Черный цвет переднего плана.
		/// </summary>
		public static Brush BlackForegroundBrush { get; } = Brushes.Black;

		/// <summary>
		/// Белый цвет переднего плана.
		/// </summary>
		public static Brush WhiteForegroundBrush { get; } = Brushes.White;

		/// <summary>
		/// Черный цвет контура.
		/// </summary>
		public static Brush BlackBorderBrush { get; } = Brushes.Black;

		/// <summary>
		/// Размер букв по умолчанию.
		/// </summary>
		public static SizeF DefaultSizeLetter { get; } = new SizeF(12f, 17f);

		/// <summary>
		/// Красный цвет фона.
		/// </summary>
		public static Brush RedBackgroundBrush { get; } = new SolidBrush(Color.FromArgb(160, 27, 28));

		/// <summary>
		/// Белый цвет контура.
		/// </summary>
		public static Brush WhiteBorderBrush { get; } = new SolidBrush(Color.FromArgb(200, 200, 200));
		#endregion
	}
}
