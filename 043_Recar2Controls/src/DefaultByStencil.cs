/*
 * Supplies the Belarus stencil's sample "1234ab-5", black text and border, a grey vertical
 * gradient background and eight slot rectangles to BaseByStencilImpl, which does all validation
 * and drawing.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Recar2.Controls {
	/// <summary>
	/// Recar-016 plate stencil for car registration plate of Belarus
	/// </summary>
	public class DefaultByStencil : BaseByStencilImpl {
		public DefaultByStencil() :
			base( "1234ab-5", MainPartPositions, TextBrush, BackgroundBrush, RsoGlyphPen ) {
		}

		#region Styling

		protected static readonly Brush TextBrush = Brushes.Black;

		protected static readonly Brush BackgroundBrush = new LinearGradientBrush(
			DefaultPaintRect, Color.FromArgb( 251, 251, 251 ),
			Color.FromArgb( 227, 227, 227 ), LinearGradientMode.Vertical );

		protected static readonly Pen RsoGlyphPen = Pens.Black;

		#endregion

		#region Positioning

		/// <summary>
		/// Four digits step 15 from x 24.5, two letters step 16 from 88.5, a narrower 11-wide '-'
		/// slot sits at 120.5 and the last digit at 132.5. All slots sit at y MainTextTopAlign.
		/// </summary>
		protected static readonly RectangleF[] MainPartPositions = {
			new RectangleF( new PointF( 24.5f, MainTextTopAlign ), SymbolSize ),
			new RectangleF( new PointF( 24.5f + 15, MainTextTopAlign ), SymbolSize ),
			new RectangleF( new PointF( 24.5f + 30, MainTextTopAlign ), SymbolSize ),
			new RectangleF( new PointF( 24.5f + 45, MainTextTopAlign ), SymbolSize ),
			new RectangleF( new PointF( 64.5f + 24, MainTextTopAlign ), SymbolSize ),
			new RectangleF( new PointF( 64.5f + 40, MainTextTopAlign ), SymbolSize ),
			new RectangleF( new PointF( 64.5f + 56, MainTextTopAlign ), new SizeF( 11, SymbolSize.Height ) ),
			new RectangleF( new PointF( 64.5f + 68, MainTextTopAlign ), SymbolSize )
		};

		private const float FirstNumberGroupOffset = 24.5f;

		/// <summary>
		/// Works out to 24.5 + 45 + 19 = 88.5, the first letter slot's x. MinusOffset then gives
		/// 120.5 and SecondNumberGroupOffset gives 132.5.
		/// </summary>
		private const float SymbolGroupOffset = FirstNumberGroupOffset + 3 * 15f + 19f;

		private const float MinusOffset = SymbolGroupOffset + 2 * 16f;

		private const float SecondNumberGroupOffset = MinusOffset + 12f;

		#endregion
	}
}
