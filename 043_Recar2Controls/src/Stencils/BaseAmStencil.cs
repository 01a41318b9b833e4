using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Dalledor;
using Dalledor.Verify;

namespace Recar2.Controls.Stencils
{
	/// <summary>
	/// Реализация избражения контрола для номерных знаков Армении (базовый класс).
	/// </summary>
	internal abstract class BaseAmStencil : BasePlateControlStencil
	{
		#region Const

		// Размер прямоугольной области, в которой выполняется отображение.
		protected const float DrawRegionWidth = 152f;
		/// <summary>
		/// Width to height ratio 152/32 = 4.75, which FixPaintRect enforces on target rectangles.
		/// </summary>
		protected const float DrawRegionHeight = 32f;

		// Радиус скругления внешних углов прямоугольной области
		protected const float OuterRoundingRadius = 2.5f;

		// Радиус скругления углов внутренней прямоугольной области
		protected const float InnerRoundingRadius = 1.5f;

		// Размер границ внешней области.
		protected const float BorderSize = 1.2f;

		// Ширина внутренней области
		protected const float MainPartWidth = DrawRegionWidth - 2 * BorderSize;

		// Высота внутренней области
		protected const float MainPartHeight = DrawRegionHeight - 2 * BorderSize;

		// Точка вывода знака относительно верха внутренней области
		protected const float MainTextTopAlign = 5f;

		// Интервал между знаками, состоящими только из цифр
		protected const float MainTextNumberSpacing = 15f;

		// Интервал между знаками, состоящими из букв и цифр
		protected const float MainTextSymbolSpacing = 16f;

		// Размер фона области с только усложнённым скруглением
		protected static readonly Rectangle DefaultPaintRect = new Rectangle(0, 0, (int)DrawRegionWidth, (int)DrawRegionHeight);
		protected static readonly RectangleF DefaultPaintRectF = new RectangleF(0, 0, DrawRegionWidth, DrawRegionHeight);


		// Размер маленького символа в пикселях
		protected static readonly SizeF SymbolSmallSize = new SizeF(10f, 18f);

		// Размер обычного символа в пикселях
		protected static readonly SizeF SymbolSize = new SizeF(13f, 21f);

		// Размер дефиса в пикселях
		protected static readonly SizeF DashSize = new SizeF(21f, 17f);

		#region Изображения флагов

		/// <summary>
		/// Bitmaps load on first use and are then shared by all stencils of this family.
		/// </summary>
		protected static Lazy<Bitmap> SvgAmFlag { get; } = Utility.LazyLoadBitmap("Recar2.Resources.AmFlag.png");
		protected static Lazy<Bitmap> SvgAmNewHologram { get; } = Utility.LazyLoadBitmap("Recar2.Resources.AmNewHologram.png");
		protected static Lazy<Bitmap> SvgAmOldHologram { get; } = Utility.LazyLoadBitmap("Recar2.Resources.AmOldHologram.png");

		#endregion

		#endregion Const

		#region Constructors

		/// <summary>
		/// Конструктор.
		/// </summary>
		protected BaseAmStencil()
		{
		}
		#endregion

		#region Methods		

		/// <summary>
		/// Maps stencil units to the target: translate to its corner, then scale uniformly by
		/// width, e.g. a 304-wide target gives factor 2; height follows from the fixed aspect
		/// ratio.
		/// </summary>
		protected static Matrix SetScale(Rectangle rect)
		{
			var scaleFactor = rect.Width / DrawRegionWidth;
			var result = new Matrix();
			if (rect.X != 0 || rect.Y != 0)
			{
				result.Translate(rect.X, rect.Y);
			}

			if (scaleFactor != 1f)
			{
				result.Scale(scaleFactor, scaleFactor);
			}

			return result;
		}


		protected static void FixPaintRect(ref Rectangle targetRect)
		{
			// 152/32 (4,75)
			FixPaintRect(ref targetRect, 4.75F);
		}
		#endregion
	}
}
