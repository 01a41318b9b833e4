using Dalledor.Verify;

using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

using static System.Math;

namespace Recar2.Controls.Stencils;

public abstract class BaseTjStencil : BasePlateControlStencil
{
	protected BaseTjStencil()
	{

	}

	/// <summary>
	/// Maps the fixed 152-unit design space onto the target rectangle, translating first so scaling
	/// happens about the rectangle origin. For a width of 304 the scale is 2; height follows the
	/// same factor, so the aspect comes from width alone.
	/// </summary>
	protected static Matrix SetScale(Rectangle rect)
	{
		float scale = (float)rect.Width / DrawRegionWidth;
		Matrix matrix = new();

		// Skips identity steps so an untouched rectangle yields an identity matrix.
		if (rect.X != 0 || rect.Y != 0)
		{
			matrix.Translate(rect.X, rect.Y);
		}
		if (scale != 1)
		{
			matrix.Scale(scale, scale);
		}
		return matrix;
	}

	/// <summary>
	/// Uses 4.75, which matches the 152 by 32 design aspect ratio (152 / 32 = 4.75).
	/// </summary>
	protected static void FixPaintRect(ref Rectangle targetRect) => FixPaintRect(ref targetRect, 4.75f);

	/// <summary>
	/// Design-space size; DrawRegionWidth and DrawRegionHeight must stay equal to these dimensions,
	/// or SetScale and the drawing geometry disagree.
	/// </summary>
	protected static readonly Rectangle DefaultPaintRect = new(0, 0, 152, 32);
	protected static readonly RectangleF DefaultPaintRectF = new(0, 0, DrawRegionWidth, DrawRegionHeight);
	protected const float DrawRegionWidth = 152;
	protected const float DrawRegionHeight = 32;
	/// <summary>
	/// Радиус закругления внешних углов
	/// </summary>
	protected const float OuterRoundingRadius = 2.5f;
	/// <summary>
	/// Радиус закругления внутренних углов
	/// </summary>
	protected const float InnerRoundingRadius = 1.5f;
	/// <summary>
	/// Ширие границ вокруг всех областей
	/// </summary>
	protected const float BorderSize = 1.2f;
	/// <summary>
	/// Размер основной области без границы
	/// </summary>
	protected const float MainPartWidth = 149.6f; //DrawRegionWidth-2*BorderSize
	/// <summary>
	/// 32 - 2 * 1.2 = 29.6; the width likewise is 152 - 2.4 = 149.6.
	/// </summary>
	protected const float MainPartHeight = 29.6f;//DrawRegionHeight-2*BorderSize
	/// <summary>
	/// Main part width up to the region area, which starts at RegionLeftOffset.
	/// </summary>
	protected const float MainPartWidthRegion = 110.200005f;
	/// <summary>
	/// Отступ сверху до основных символов
	/// </summary>
	protected const float MainTextTopAlign = 5.5f;
	/// <summary>
	/// Отступ до начала номера транспортного средства: 1 и 2 символ
	/// </summary>
	protected const float MainTextNumberSpacing = 15f;
	protected const float TextSmallSpacing = 11f;
	/// <summary>
	/// Отступ разделительного знака: дефиса или точки
	/// </summary>
	protected const float MainTextSymbolSpacing = 16f;
	/// <summary>
	/// Отступ сверху основных символов для прицепов и полуприцепов
	/// </summary>
	protected const float SmallTextTopAlign = 11.5f;
	protected const float RegionTextTopAlign = 3;
	/// <summary>
	/// Слева от между краем основной части и областью номера региона
	/// </summary>
	protected const float RegionLeftOffset = 111.600006f;
	/// <summary>
	/// RegionLeftOffset plus RegionWidth plus BorderSize comes to 152, the full design width.
	/// </summary>
	protected const float RegionWidth = 39.199993f;
	protected static readonly SizeF LetterSize = new(28, 34);
	protected static readonly SizeF SymbolSize = new(13, 21);
	protected static readonly SizeF SmallSymbolSize = new(9, 15);
	protected static readonly SizeF DashSize = new(21, 17);
}
