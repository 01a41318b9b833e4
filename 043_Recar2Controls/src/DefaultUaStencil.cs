/*
 * Supplies the default Ukrainian stencil's sample "ab1234ce", black text and border, a grey
 * vertical gradient background and eight slot rectangles to BaseUaStencilImpl.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Recar2.Controls {
	/// <summary>
	/// The default Ukrainian registration plate stencil
	/// </summary>
	public class DefaultUaStencil : BaseUaStencilImpl {
		public DefaultUaStencil() :
			base( "ab1234ce", MainPartPositions, TextBrush, BackgroundBrush, UaGlyphPen ) {
		}

		#region Styling

		protected static readonly Brush TextBrush = Brushes.Black;

		/// <summary>
		/// The gradient spans the 152x32 design rectangle, matching the transformed space that Draw
		/// paints in.
		/// </summary>
		protected static readonly Brush BackgroundBrush = new LinearGradientBrush(
			DefaultPaintRect, Color.FromArgb( 251, 251, 251 ),
			Color.FromArgb( 227, 227, 227 ), LinearGradientMode.Vertical );

		protected static readonly Pen UaGlyphPen = Pens.Black;

		#endregion

		#region Positioning

		/// <summary>
		/// Two letters 16 apart from x 21.5, four digits 15 apart from 54.5, then two letters 16
		/// apart from 117.5.
		/// </summary>
		protected static readonly RectangleF[] MainPartPositions = {
			new RectangleF( new PointF( 21.5f, MainTextTopAlign ), SymbolSize ),
			new RectangleF( new PointF( 21.5f + 16, MainTextTopAlign ), SymbolSize ),
			new RectangleF( new PointF( 21.5f + 33, MainTextTopAlign ), SymbolSize ),
			new RectangleF( new PointF( 21.5f + 48, MainTextTopAlign ), SymbolSize ),
			new RectangleF( new PointF( 21.5f + 63, MainTextTopAlign ), SymbolSize ),
			new RectangleF( new PointF( 21.5f + 78, MainTextTopAlign ), SymbolSize ),
			new RectangleF( new PointF( 21.5f + 96, MainTextTopAlign ), SymbolSize ),
			new RectangleF( new PointF( 21.5f + 112, MainTextTopAlign ), SymbolSize )
		};

		private const float FirstSymbolGroupOffset = 21.5f;

		/// <summary>
		/// 21.5 + 16 + 17 = 54.5, the first digit slot's x. SecondSymbolGroupOffset adds 45 + 18 to
		/// reach 117.5, the seventh slot.
		/// </summary>
		private const float NumberGroupOffset = FirstSymbolGroupOffset + 16f + 17f;

		private const float SecondSymbolGroupOffset = NumberGroupOffset + 3 * 15f + 18f;

		#endregion
	}
}
