using System.Drawing;
using System.Drawing.Drawing2D;

namespace Recar2.Controls.Stencils;

/// <summary>
/// Represents the base DNR license plate stencil.
/// </summary>
internal abstract class BaseDnrStencil : BasePlateControlStencil
{
	#region Protected const

	/// <summary>
	/// All stencil drawing uses this 152 x 32 unit space; SetScale maps it onto the target.
	/// </summary>
	protected const float DrawRegionWidth = 152F;

	protected const float DrawRegionHeight = 32F;

	/// <summary>
	/// Radius of the rounded rectangle corners on the outer side.
	/// </summary>
	protected const float OuterRoundingRadius = 2.5f;

	/// <summary>
	/// Radius of the rounded rectangle corners on the inner side.
	/// </summary>
	protected const float InnerRoundingRadius = 1.5f;

	/// <summary>
	/// 152 - 2 * 1.2 = 149.6 and 32 - 2 * 1.2 = 29.6, which are the main part's width and height
	/// below.
	/// </summary>
	protected const float BorderSize = 1.2f;

	/// <summary>
	/// The main width.
	/// </summary>
	protected const float MainPartWidth = 149.6F;
    /// <summary>
    /// Width of the main part when a region field occupies the right side; compare RegionLeftOffset
    /// 115.4 = 1.2 + 114 + 0.2.
    /// </summary>
    protected const float MainPartWidthWithRegion = 114F;

    /// <summary>
    /// The main height.
    /// </summary>
    protected const float MainPartHeight = 29.6F;

    /// <summary>
    /// The top position of the main text.
    /// </summary>
    protected const float MainTextTopAlign = 5;

    /// <summary>
    /// The top position of the text above number.
    /// </summary>
    protected const float SmallTextTopAlign = 9;

    /// <summary>
    /// Spacing between numbers in the main text.
    /// </summary>
    protected const float MainTextNumberSpacing = 15;

    /// <summary>
    /// Spacing between symbols in the main text.
    /// </summary>
    protected const float MainTextSymbolSpacing = 16;

    /// <summary>
    /// Distance of region place from the left border.
    /// </summary>
    protected const float RegionLeftOffset = 115.4f;

    /// <summary>
    /// Width of region place.
    /// </summary>
    protected const float RegionWidth = 35.4f;

    /// <summary>
    /// Border and width for the DNR variant, kept separate from the general BorderSize and
    /// MainPartWidth.
    /// </summary>
    protected const float BorderSizeDnr = 2f;

    protected const float MainPartWidthDnr = 110.2f;

	#endregion


	#region Protected Static Fields

	/// <summary>
	/// Integer copy for APIs that take a Rectangle, such as the gradient brush in
	/// BaseDeStencilImpl.
	/// </summary>
	protected static readonly Rectangle DefaultPaintRect = new Rectangle(0, 0, (int)DrawRegionWidth, (int)DrawRegionHeight);

	/// <summary>
	/// Float version used for filling the rounded outline.
	/// </summary>
	protected static readonly RectangleF DefaultPaintRectF = new RectangleF(0, 0, DrawRegionWidth, DrawRegionHeight);

    /// <summary>
    /// Size of a single letter box.
    /// </summary>
    protected static readonly SizeF LetterSize = new SizeF(MainTextSymbolSpacing - 4, 17);

	/// <summary>
	/// Size of a single symbol box.
	/// </summary>
	protected static readonly SizeF SymbolSize = new SizeF(MainTextNumberSpacing - 2, 21);

	/// <summary>
	/// Size of a single dash.
	/// </summary>
	protected static readonly SizeF DashSize = new SizeF(MainTextSymbolSpacing + 5, 17);

	#endregion Protected Static Fields

	#region Ctor

	/// <summary>
	/// Initializes a new instance of the <see cref="BaseDnrStencil"/> class.
	/// </summary>
	protected BaseDnrStencil()
	{
	}

	#endregion Ctor

	#region Protected Methods

	/// <summary>
	/// Gets the transformation matrix for the stencil.
	/// </summary>
	/// <param name="rect">Target rect to apply scale.</param>
	/// <returns>Matrix to apply onto the prepared Graphics to draw the stencil.</returns>
	protected static Matrix SetScale(Rectangle rect)
	{
		// The scale comes from the width alone, so height follows the 152:32 ratio; for example, a
		// 304-wide target gives a scale of 2.
		float scale = (float)(rect.Width / DrawRegionWidth);
		Matrix oldMatrix = new Matrix();

		// The translation is added before the scale, so the offset stays in device pixels and is
		// not multiplied by the scale.
		if (rect.X != 0 || rect.Y != 0)
		{
			oldMatrix.Translate(rect.X, rect.Y);
		}

		// An identity scale is skipped; translation and scale stay as separate matrix steps.
		if (scale != 1)
		{
			oldMatrix.Scale(scale, scale);
		}

		return oldMatrix;
	}

	protected static void FixPaintRect(ref Rectangle targetRect)
	{
		// 4.75 is the width-to-height ratio 152 / 32.
		FixPaintRect(ref targetRect, 4.75f);
	}

	#endregion Protected Methods
}
