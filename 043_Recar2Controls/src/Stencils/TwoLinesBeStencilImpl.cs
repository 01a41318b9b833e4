/*
 * Draws a two-line plate stencil and checks plate strings against its segments. For the one list
 * it recognises (1 'X', dash, 3 'X', 3 '9'), the letters and dash go on the upper line and the
 * digits on the lower one, with an optional flag at the lower left. The constructor copies
 * brushes, colour, flag switch and segments from the parameters, then derives one rectangle per
 * position and the sample string from Segments. Only inputs of 6, 7 or 8 characters can pass
 * Validate. Draw scales the design space to the target, paints the background and flag, and places
 * input characters before restoring the caller's transform.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using Dalledor.Framework;
using Dalledor.Verify;

namespace Recar2.Controls.Stencils
{
    class TwoLinesBeStencilImpl : TwoLinesBeStencil
    {
        static readonly Brush FlagBackgroundBrush = new SolidBrush( Color.FromArgb( 38, 98, 161 ) );

        /// <summary>
        /// from https://commons.wikimedia.org/wiki/File:Flag_of_Europe.svg
        /// </summary>
        static readonly GraphicsPath[] FlagRects = new GraphicsPath[] {
            GetRoundedRectangle( new RectangleF( 1.2f, 28.2f, 14f, 29.6f ), 1.5f, false, false, true, false )
        };

        /// <summary>
        /// <see cref="FlagRects"/>
        /// </summary>
        static readonly GraphicsPath FlagForegroundPath = GetFlagForeground();

        /// <summary>
        /// from https://commons.wikimedia.org/wiki/File:Flag_of_Europe.svg
        /// </summary>
        static GraphicsPath GetFlagForeground()
        {
            // Same figures as the single-line flag, moved down by 27 units: the ring is centred at
            // (7.7, 35) and the lower figures start at y 45.141 instead of 18.141, inside the flag
            // rectangle from y 28.2 to 57.8.
            var path = new GraphicsPath();
            
            const float CircleRadius = 1f;

            // Twelve 1 x 1 dots at 30-degree steps on a radius of 4; i = 0 gives (11.7, 35).
            for ( var i = 0; i < 12; ++i )
            {
                var x = (float)(7.7f + Math.Cos(Math.PI * 2 * i / 12d) * 4 );
                var y = (float)(35 + Math.Sin(Math.PI * 2 * i / 12d) * 4 );
                
                path.AddEllipse( x - CircleRadius/2, y - CircleRadius/2, CircleRadius, CircleRadius );
            }

            // These three closed figures share the path's default alternate fill, so the two
            // smaller ones inside the first are left unfilled.
            path.AddArc( 6.21f, 45.141f, 4.23f, 4.465f, 53, -148 );
            path.AddLines( new[]{ new PointF( 8.325f, 45.141f ), new PointF( 4.8f, 45.141f ), new PointF( 4.8f, 52.99f ), new PointF( 8.325f, 52.99f ) } );
            path.AddArc( 6.21f, 48.525f, 4.23f, 4.465f, 97, -148 );
            path.CloseFigure();

            path.AddLines( new[]{ new PointF( 7.62f, 46.41f ), new PointF( 5.975f, 46.41f ), new PointF( 5.975f, 48.525f ), new PointF( 7.62f, 48.525f ) } );
            path.AddArc( 7.385f, 46.41f, 1.880f, 2.115f, 90, -180 );
            path.CloseFigure();

            path.AddLines( new[]{ new PointF( 7.62f, 49.700f ), new PointF( 5.975f, 49.700f ), new PointF( 5.975f, 51.815f ), new PointF( 7.62f, 51.815f ) } );
            path.AddArc( 7.385f, 49.7f, 1.880f, 2.115f, 90, -180 );
            path.CloseFigure();

            return path;
        }

        /// <summary>
        /// Public and settable; reassigning Segments after construction does not rebuild
        /// _charPositions or SamplePlate.
        /// </summary>
        public Brush BackgroundBrush { get; set; }

        public Brush ForegroundBrush { get; set; }

        public Brush BorderBrush { get; set; }

        public Color ForegroundColor { get; set; }

        public bool IsEuFlagPresent { get; set; }

        public bool IsTwoLinePlate { get; set; }

        public override string SamplePlate { get; }

        public IReadOnlyList<PlateSegment> Segments { get; set; }
        
        /// <summary>
        /// One rectangle per position, five on the upper line and three on the lower for the
        /// recognised list; RenderPlate indexes it with a counter that advances over every
        /// position.
        /// </summary>
        readonly RectangleF[] _charPositions;
        
        public TwoLinesBeStencilImpl( BeStencilParameters parameters )
        {
            Argument.IsNotNull( parameters, nameof(parameters) );

            // A reference comparison: only the Brushes.White instance is replaced by the grey
            // gradient spanning the 100 x 59 region.
            if ( parameters.BackgroundBrush == Brushes.White )
            {
                BackgroundBrush = new LinearGradientBrush( DefaultPaintRect, Color.FromArgb( 251, 251, 251 ), Color.FromArgb( 227, 227, 227 ), LinearGradientMode.Vertical );
            }
            else
            {
                BackgroundBrush = parameters.BackgroundBrush;
            }

            ForegroundBrush = parameters.ForegroundBrush;
            BorderBrush = parameters.BorderBrush;

            ForegroundColor = parameters.ForegroundColor;

            IsEuFlagPresent = parameters.IsEuFlagPresent;

            // Must be assigned before the two calls below, which both read Segments.
            Segments = parameters.Segments;
            _charPositions = GetCharPositions();
            SamplePlate = GetSamplePlate();
        }

        /// <summary>
        /// '#' matches any type; otherwise the type decides between a literal dash, a char.IsNumber
        /// character or a char.IsLetter character.
        /// </summary>
        static bool MatchPosition( char type, char plateSymbol )
        {
            if ( plateSymbol == '#' )
                return true;

            switch ( type )
            {
                case '-':
                    return plateSymbol == '-';
                case '9':
                    return Char.IsNumber(plateSymbol);
                case 'X':
                    return Char.IsLetter(plateSymbol);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Checks a 6 or 7 character plate without dashes, or an 8 character plate with them, against
        /// the pattern; the two-line pattern has 8 positions including the dash.
        /// </summary>
        public override bool Validate( string plate )
        {
            if ( Segments == null || plate == null )
                return false;

            // Example with the registered list: "ABCD123" (7 characters) skips the dash and
            // matches a letter, three letters and three digits; "A-BCD123" (8) is checked with the
            // dash in place; any other length fails at once.
            switch ( plate.Length )
            {
                case 6:
                case 7:
                {
                    var index = 0;

                    foreach ( var segment in Segments )
                    {
                        if ( segment.Type == '-' )
                            continue;

                        for ( var i = 0; i < segment.Length; i++ )
                        {
                            // Running out of input before all non-dash positions are checked
                            // fails, so a 6-character input can pass only if the segments hold at
                            // most six such positions.
                            if ( index >= plate.Length )
                                return false;

                            if ( !MatchPosition( segment.Type, plate[ index ] ) )
                                return false;

                            index++;
                        }
                    }
                    break;
                }
                case 8:
                {
                    var index = 0;

                    foreach ( var segment in Segments )
                    {
                        for ( var i = 0; i < segment.Length; i++ )
                        {
                            if ( index >= plate.Length )
                                return false;

                            if ( !MatchPosition( segment.Type, plate[ index ] ) )
                                return false;

                            index++;
                        }
                    }
                    break;
                }
                default:
                    return false;
            }

            return true;
        }

        string GetSamplePlate()
        {
            if ( Segments == null )
                return String.Empty;

            var sb = new System.Text.StringBuilder();

            foreach ( var segment in Segments )
            {
                for ( var i = 0; i < segment.Length; i++ )
                {
                    sb.Append( segment.Type );
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Only the list 1 'X', dash, 3 'X', 3 '9' sets specialSegment to 4; for any other list no
        /// branch adds rectangles and the result is empty.
        /// </summary>
        RectangleF[] GetCharPositions()
        {

            if ( Segments == null )
                return Preallocated< RectangleF >.EmptyArray;

            var pcIndex = 0;
            List<RectangleF> positions = new List<RectangleF>();

            // Upper line: x = 19 + 15 * pcIndex at MainTextTopAlign 5, so the letter sits at 19,
            // the dash slot at 34 and the three letters at 49, 64 and 79.
            const float tXcoord = 19;

            var specialSegment = 0;

            if ( Segments.Count == 4 )
            {
                if ( Segments[ 0 ] == new PlateSegment( 1, 'X' ) && Segments[ 1 ] == new PlateSegment( '-' ) && Segments[ 2 ] == new PlateSegment( 3, 'X' ) && Segments[ 3 ] == new PlateSegment( 3, '9' ) )
                    specialSegment = 4;
            }

            var segmentIndex = 0;

            foreach ( var segment in Segments )
            {
                if ( specialSegment == 4 )
                {
                    if ( segmentIndex == 0 )
                    {
                        for ( var i = 0; i < segment.Length; i++ )
                        {
                            positions.Add( new RectangleF( new PointF( ( tXcoord ) + 15 * pcIndex, MainTextTopAlign ), SymbolSize ) );
                            pcIndex++;
                        }
                    }
                    else if ( segmentIndex == 1 )
                    {
                        for ( var i = 0; i < segment.Length; i++ )
                        {
                            positions.Add( new RectangleF( new PointF( ( tXcoord ) + 15 * pcIndex, MainTextTopAlign ), SymbolSize ) );
                            pcIndex++;
                        }
                    }
                    else if ( segmentIndex == 2 )
                    {
                        for ( var i = 0; i < segment.Length; i++ )
                        {
                            positions.Add( new RectangleF( new PointF( ( tXcoord ) + 15 * pcIndex, MainTextTopAlign), SymbolSize ) );
                            pcIndex++;
                        }
                    }
                    else if ( segmentIndex == 3 )
                    {
                        // pcIndex restarts for the lower line, where x = 19 * OuterRoundingRadius
                        // (2.5) = 47.5 plus 15 per digit, giving 47.5, 62.5 and 77.5 at
                        // SecondLineTopAlign 32.
                        pcIndex = 0;
                        for ( var i = 0; i < segment.Length; i++ )
                        {
                            positions.Add( new RectangleF(new PointF((tXcoord * OuterRoundingRadius) + 15 * pcIndex, SecondLineTopAlign), SymbolSize));
                            pcIndex++;
                        }
                    }
                }
                segmentIndex++;
            }

            return positions.ToArray();
        }
        
        /// <summary>
        /// Не использовать закрывающие операторы здесь!!
        /// </summary>
        protected static void RenderBorderBackground( Graphics gx, Brush b )
        {
            // Covers the whole 100 x 59 region with the outer rounding.
            FillRoundedRectangle( gx, b, DefaultPaintRectF, OuterRoundingRadius );
        }

        /// <summary>
        /// Не использовать закрывающие операторы здесь!!
        /// </summary>
        protected static void RenderMainPartBackground( Graphics gx, Brush b )
        {
            // Inset by 1.2 on each side to 97.6 x 56.6, leaving the border brush visible as a
            // ring.
            FillRoundedRectangle( gx, b, new RectangleF( BorderSize, BorderSize, MainPartWidth, MainPartHeight ), InnerRoundingRadius );
        }
        
        protected void RenderGlyph( Graphics g, Brush b, char c, RectangleF pos )
        {
            var path = GlyphFont.GetGlyph( c );

            if ( path != null )
            {
                SizeF size;

                if ( c == '-' )
                {
                    size = DashSize;
                    // Shifts only this copy, so the dash in the slot at x 34 is drawn from x 37.
                    pos.X += 3;
                }
                else
                {
                    size = Char.IsNumber( c ) ? SymbolSize : LetterSize;
                }

                FillGlyph( g, b, path, size, pos );
            }
        }

        protected void RenderPlate( Graphics gx, string plate )
        {
            // Separators are removed, so input characters fill only letter and digit positions
            // while dashes come from the segments.
            plate = plate.Replace( "-", "" );
            plate = plate.Replace( " ", "" );
            plate = plate.Replace( "_", "" );

            var pcIndex = 0;
            var segmentsIndex = 0;

            // Example: "A-BCD123" becomes "ABCD123"; A goes to position 0, the dash glyph to 1, B,
            // C and D to 2 to 4 on the upper line, and 1, 2, 3 to 5 to 7 on the lower line.
            foreach ( var segment in Segments )
            {
                if ( segment.Type == '-' )
                {
                    for ( var i = 0; i < segment.Length; i++ )
                    {
                        RenderGlyph( gx, ForegroundBrush, '-', _charPositions[ segmentsIndex ] );
                        segmentsIndex++;
                    }
                }
                else
                {
                    for ( var i = 0; i < segment.Length; i++ )
                    {
                        if ( pcIndex < plate.Length)
                        {
                            // Skips positions with no rectangle, as with an empty array from
                            // GetCharPositions; segmentsIndex still advances below.
                            if (_charPositions.Length >= segmentsIndex + 1)
                            {
                                RenderGlyph(gx, ForegroundBrush, plate[pcIndex], _charPositions[segmentsIndex]);
                                pcIndex++;
                            }
                        }
                        segmentsIndex++;
                    }
                }
            }
        }

        void RenderBackground( Graphics gx )
        {
            // With a border brush, the outer shape is filled with it and the inset area with the
            // background; otherwise the background fills the whole outer shape.
            if ( BorderBrush != null )
            {
                RenderBorderBackground( gx, BorderBrush );
                RenderMainPartBackground( gx, BackgroundBrush );
            }
            else
            {
                RenderBorderBackground( gx, BackgroundBrush );
            }
            
            if (IsEuFlagPresent)
            {
                // Painted last, over the lower-left corner, in design units scaled by the
                // transform set in Draw.
                gx.FillPath( FlagBackgroundBrush, FlagRects[0] );
                gx.FillPath( Brushes.White, FlagForegroundPath );
            }
        }

        public override void Draw( Graphics gx, Rectangle targetRect, string plate )
        {
            FixPaintRect( ref targetRect );

            // Graphics.Transform returns a copy, so savedMx preserves the caller's transform for
            // the finally block, which restores it even when drawing throws.
            var savedMx = gx.Transform;
            gx.Transform = SetScale( targetRect );

            try
            {
                RenderBackground(gx);

                if (!String.IsNullOrEmpty(plate) && _charPositions != null)
                {
                    RenderPlate(gx, plate);
                }
            }
            finally
            {
                gx.Transform = savedMx;
            }
        }
    }
}
