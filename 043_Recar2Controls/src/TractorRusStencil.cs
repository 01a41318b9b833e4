/*
 * Concrete old-style tractor trailer stencil that fixes the text and background brushes, a black
 * pen and six character slots. It passes them, with the string "3733mm35" and false, to the base
 * constructor.
 */
namespace Recar2.Controls;

/// <summary>
/// Стенд знак гос.номера тракторного прицепа прошлого образца
/// </summary>
public class TractorRusStencil : BaseTractorRusStencilWithRegionImpl
{
	#region Static Data

	protected static readonly System.Drawing.Brush TextBrush = System.Drawing.Brushes.Black;

	/// <summary>
	/// Vertical gradient over the 84×60 default rectangle, from (251, 251, 251) at the top to (227,
	/// 227, 227) at the bottom.
	/// </summary>
	protected static readonly System.Drawing.Brush BackgroundBrush = new System.Drawing.Drawing2D.LinearGradientBrush(DefaultPaintRect, System.Drawing.Color.FromArgb(251, 251, 251), System.Drawing.Color.FromArgb(227, 227, 227), System.Drawing.Drawing2D.LinearGradientMode.Vertical);

	protected static readonly System.Drawing.Pen RusGlyphPen = System.Drawing.Pens.Black;

	/// <summary>
	/// Four 13×21 slots on the top row at y 5.5 (x 9.5, 25.5, 42.5, 59.5) and two 12×17 slots at y
	/// 36 (x 6.5, 22.5). With six slots, characters from index 6 go to the region.
	/// </summary>
	protected static readonly System.Drawing.RectangleF[] MainPartPositions =
	{
		new(new(FirstSymbolGroupOffset, MainTextNumberTopAlign), MainNumberSize),			//	1
		new(new(NumberGroupOffset, MainTextNumberTopAlign), MainNumberSize),				//	2
		new(new(SecondSymbolGroupOffset - 34, MainTextNumberTopAlign), MainNumberSize),		//	3
		new(new(SecondSymbolGroupOffset - 17, MainTextNumberTopAlign), MainNumberSize),		//	4
		new(new(FirstSymbolGroupOffsetSecondLine, 30.5f + MainTextNumberTopAlign), LetterSize),	//	5
		new(new(22.5f, 30.5f + MainTextNumberTopAlign), LetterSize),						//	6
	};

	private const float FirstSymbolGroupOffset = 9.5f;

	private const float FirstSymbolGroupOffsetSecondLine = FirstSymbolGroupOffset - 3;

	private const float NumberGroupOffset = FirstSymbolGroupOffset + 16;

	private const float SecondSymbolGroupOffset = 76.5f;

	#endregion Static Data

	#region Constructor

	/// <inheritdoc />
	public TractorRusStencil() : base("3733mm35", MainPartPositions, false, TextBrush, BackgroundBrush, RusGlyphPen) { }

	#endregion Constructor
}
