using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
namespace Recar2.Controls {
	/// <summary>
	/// Base class for registration plates of Belarus
	/// </summary>
	public abstract class BaseByStencil : BasePlateControlStencil {
		/// <summary>
		/// Rectangle of drawable region of the control
		/// </summary>
		protected static readonly Rectangle DefaultPaintRect = new Rectangle( 0, 0, 152, 32 );

		/// <summary>
		/// Rectangle of drawable region of the control
		/// </summary>
		protected static readonly RectangleF DefaultPaintRectF = new RectangleF( 0, 0, DrawRegionWidth, DrawRegionHeight );

		#region Geometry constants

		/// <summary>
		/// Base width of control drawable area
		/// </summary>
		protected const float DrawRegionWidth = 152;

		/// <summary>
		/// Base height of control drawable area
		/// </summary>
		protected const float DrawRegionHeight = 32;

		/// <summary>
		/// Rounding raduis for outer border
		/// </summary>
		protected const float OuterRoundingRadius = 2.5f;

		/// <summary>
		/// Rounding raduis for inner background
		/// </summary>
		protected const float InnerRoundingRadius = 1.5f;

		/// <summary>
		/// Width of the plate border
		/// </summary>
		protected const float BorderSize = 2;

		/// <summary>
		/// Width of main part of plate
		/// </summary>
		protected const float MainPartWidth = 148;

		/// <summary>
		/// Height of main part of plate
		/// </summary>
		protected const float MainPartHeight = 28;

		/// <summary>
		/// Y offset of top side of almost all symbols from top edge of main part.
		/// For instance, plate letters are located <see cref="MainTextTopAlign"/>
		/// px below top edge of main part.
		/// </summary>
		protected const float MainTextTopAlign = 5.5f;

		/// <summary>
		/// X offset of left side of adjacent numbers 
		/// or gap between them. For instance second plate number 
		/// begins at the position 15 px to the right of tne end of the first plate number
		/// </summary>
		protected const float MainTextNumberSpacing = 15;

		/// <summary>
		/// X offset of left side of adjacent symbols 
		/// or gap between them. Symbol is any sequence of digits or letters (e.g. "355" is allowed)
		/// </summary>
		protected const float MainTextSymbolSpacing = 16;

		#endregion

		#region Static methods

		/// <summary>
		/// Sizes of letters
		/// </summary>
		protected static readonly SizeF LetterSize = new SizeF( 12f, 17f );

		/// <summary>
		/// Sizes of symbols
		/// </summary>
		protected static readonly SizeF SymbolSize = new SizeF( 13f, 21f );

		/// <summary>
		/// The glyph box is 24x8 at (8, 20), so it spans y 20..28, below the flag and inside the
		/// main part (y 2..30).
		/// </summary>
		private static readonly SizeF RsoGlyphSize = new SizeF( 24f, 8f );

		private static readonly RectangleF RsoGlyphPos =
			new RectangleF( new PointF( 8f, 20f ), RsoGlyphSize );

		private static GraphicsPath CreateByGlyph() {
			return new GraphicsPath();
		}

		private static readonly GraphicsPath _byGyph = CreateByGlyph();

		private static readonly Brush[] FlagBrushes = {
			Brushes.Red,
			Brushes.Green
		};

		/// <summary>
		/// Cyrillic look-alikes in the table, lower and upper case, map to their Latin letter.
		/// Every other character is only upper-cased, so 'а', 'a' and 'A' all compare as 'A'.
		/// </summary>
		protected static char SanitizeChar( char c ) {
			if( !_charSubstitutionTable.TryGetValue( c, out char res ) )
				res = Char.ToUpper( c );

			return res;
		}

		/// <summary>
		/// The input is sanitized but mustBe is not, so mustBe has to be given as an upper-case
		/// Latin letter or a non-letter such as '-'.
		/// </summary>
		protected static bool ValidateSymbol( char c, char mustBe ) {
			return SanitizeChar( c ) == mustBe;
		}

		/// <summary>
		/// True if c matches any entry. An empty mustBe array always gives false.
		/// </summary>
		protected static bool ValidateSymbol( char c, params char[] mustBe ) {
			for( var i = 0; i < mustBe.Length; i++ )
				if( SanitizeChar( c ) == mustBe[ i ] )
					return true;

			return false;
		}

		/// <summary>
		/// Letter slots accept only this fixed set of Latin letters plus the '#' wildcard. Digits,
		/// punctuation and any other letter fail.
		/// </summary>
		protected static bool ValidateSymbol( char c ) {
			switch( SanitizeChar( c ) ) {
				case '#':
				case 'A':
				case 'B':
				case 'C':
				case 'E':
				case 'H':
				case 'I':
				case 'K':
				case 'M':
				case 'O':
				case 'P':
				case 'T':
				case 'X':
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Digits are not sanitized. '#' is a wildcard digit, and Char.IsNumber also accepts
		/// Unicode numerals other than '0'-'9'.
		/// </summary>
		protected static bool ValidateNumber( char c ) =>
			c == '#' || Char.IsNumber( c );

		/// <summary>
		/// Both stripes are in the 152x32 base coordinates. The second starts at 10.5, which is 5.5
		/// + 5, directly below the first stripe.
		/// </summary>
		protected static void RenderFlag( Graphics g ) {
			g.FillRectangle( FlagBrushes[0], MainTextTopAlign, MainTextTopAlign, 14, 5 );
			g.FillRectangle( FlagBrushes[1], MainTextTopAlign, 10.5f, 14, 3 );
		}

		protected static void RenderByGlyph( Graphics g, Pen pen ) =>
			DrawGlyph( g, pen, _byGyph, RsoGlyphSize, RsoGlyphPos );

		/// <summary>
		/// Renders single character <paramref name="c"/> onto graphics <paramref name="g"/>
		/// using brush <paramref name="b"/>.
		/// </summary>
		/// <param name="g">Graphics to render onto</param>
		/// <param name="b">Brush to render with</param>
		/// <param name="c">Character to render</param>
		/// <param name="pos">Glyph rendering offset rectangle</param>
		protected static void RenderGlyph( Graphics g, Brush b, char c, RectangleF pos ) {
			// Uses the same substitution as SanitizeChar, so a Cyrillic letter is drawn with its
			// Latin glyph. A character with no glyph leaves its slot empty.
			if( !_charSubstitutionTable.TryGetValue( c, out var subst ) )
				subst = Char.ToUpper( c );

			var gp = GlyphFont.GetGlyph( subst );
			if( gp != null )
				FillGlyph( g, b, gp, Char.IsNumber( subst ) ? SymbolSize : LetterSize, pos );
		}

		/// <summary>
		/// Paint single plate string
		/// </summary>
		/// <param name="gx">Graphics to paint onto</param>
		/// <param name="b">Brush to fill with</param>
		/// <param name="positions">Character offsets of plate specification</param>
		/// <param name="plate">Plate specification string</param>
		protected static void RenderPlate( Graphics gx, Brush b, RectangleF[] positions, string plate ) {
			// Characters past the last position are not drawn, and a shorter plate leaves trailing
			// slots blank. A null plate throws here.
			var c = plate.Length;
			if( c > positions.Length )
				c = positions.Length;

			for( var i = 0; i < c; i++ )
				RenderGlyph( gx, b, plate[ i ], positions[ i ] );
		}

		protected static void RenderBorderBackground( Graphics gx, Brush b ) =>
			FillRoundedRectangle( gx, b, DefaultPaintRectF, OuterRoundingRadius );

		protected static void RenderMainPartBackground( Graphics gx, Brush b ) =>
			FillRoundedRectangle( gx, b,
				new RectangleF( BorderSize, BorderSize, MainPartWidth, MainPartHeight ), InnerRoundingRadius );

		/// <summary>
		/// Order matters: the main part is painted over the border fill, leaving a 2-unit rim, and
		/// the flag goes on top of both.
		/// </summary>
		protected static void RenderBorderWithFlag( Graphics gx, Brush borderBrush, Brush backgroundBrush ) {
			RenderBorderBackground( gx, borderBrush );
			RenderMainPartBackground( gx, backgroundBrush );
			RenderFlag( gx );
		}

		/// <summary>
		/// The scale comes from the width only, so the height always follows the 152:32 ratio. For
		/// example, a width of 304 gives scale 2 and a 64-high plate whatever rect.Height is.
		/// </summary>
		protected static Matrix SetScale( Rectangle rect ) {
			var scale = rect.Width / DrawRegionWidth;
			var mx = new Matrix();
			if( rect.X != 0 || rect.Y != 0 )
				mx.Translate( rect.X, rect.Y );

			// Scale is prepended after Translate, so the rect offset stays in unscaled pixels.
			if( scale != 1 )
				mx.Scale( scale, scale );

			return mx;
		}

		protected static void FixPaintRect( ref Rectangle targetRect ) =>
			FixPaintRect( ref targetRect, 4.75f );

		/// <summary>
		/// Symbol replacements
		/// </summary>
		private static readonly
		Dictionary<char, char> _charSubstitutionTable = new Dictionary<char, char>() {
			{ 'а', 'A' },
			{ 'в', 'B' },
			{ 'е', 'E' },
			{ 'к', 'K' },
			{ 'м', 'M' },
			{ 'н', 'H' },
			{ 'о', 'O' },
			{ 'р', 'P' },
			{ 'с', 'C' },
			{ 'т', 'T' },
			{ 'х', 'X' },

			{ 'А', 'A' },
			{ 'В', 'B' },
			{ 'Е', 'E' },
			{ 'К', 'K' },
			{ 'М', 'M' },
			{ 'Н', 'H' },
			{ 'О', 'O' },
			{ 'Р', 'P' },
			{ 'С', 'C' },
			{ 'Т', 'T' },
			{ 'Х', 'X' }
		};

		protected BaseByStencil() { }

		#endregion
	}
}
