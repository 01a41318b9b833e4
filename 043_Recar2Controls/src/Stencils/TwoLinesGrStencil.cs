/*
 * Defines the 100 by 61.8 unit geometry of a two-row plate and the helpers that map it onto a
 * target rectangle. SetScale scales by width alone, so a 200-wide target doubles both axes, and
 * its offset stays in target pixels.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using Dalledor.Verify;

namespace Recar2.Controls.Stencils;

public abstract class TwoLinesGrStencil : BasePlateControlStencil
{

	protected const float DrawRegionWidth = 100;
	
	protected const float DrawRegionHeight = 61.8f;

	protected const float OuterRoundingRadius = 2.5f;

	protected const float InnerRoundingRadius = 1.5f;
	
	protected const float BorderSize = 1.2f;

	/// <summary>
	/// The inner part is the outer size less the 1.2 border on each side: 100 - 2.4 = 97.6 and 61.8
	/// - 2.4 = 59.4.
	/// </summary>
	protected const float MainPartWidth = 97.6f;

	protected const float MainPartHeight = 59.399998f;
	
	protected const float MainTextTopAlign = 5.5f;

	protected const float MainTextNumberSpacing = 15f;

	protected const float MainTextSymbolSpacing = 16f;
	
	protected const float SecondLineTopAlign = 34.5f;

	protected static readonly Rectangle DefaultPaintRect = new(0, 0, 100, 62);

	protected static readonly RectangleF DefaultPaintRectF = new(0, 0, 100, DrawRegionHeight);

	protected static readonly SizeF LetterSize = new SizeF(12, 17);

	protected static readonly SizeF SymbolSize = new SizeF(13, 21);

	protected static readonly SizeF DashSize = new SizeF(24, 17);

	protected TwoLinesGrStencil()
	{
	}

	protected static Matrix SetScale(Rectangle rect)
	{
		var scale = rect.Width / DrawRegionWidth;
		var matrix = new Matrix();
		if (rect.X != 0 || rect.Y != 0)
			matrix.Translate(rect.X, rect.Y);
		if (scale != 1)
			matrix.Scale(scale, scale);
		return matrix;
	}

	protected static void FixPaintRect(ref Rectangle targetRect)
	{
		// 1.618123 is DrawRegionWidth over DrawRegionHeight, 100 / 61.8, handed to the base
		// overload.
		FixPaintRect(ref targetRect, 1.618123f);
	}
}
