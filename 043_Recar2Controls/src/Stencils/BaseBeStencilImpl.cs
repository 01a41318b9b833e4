/*
 * Draws a single-line plate stencil and checks plate strings against a list of segments. Each
 * segment is a type character repeated a number of times: 'X' for a letter, '9' for a digit or '-'
 * for a dash. The constructor takes brushes, the flag switch and the segments from a parameters
 * object. It then derives a sample string and one glyph rectangle per position from the segments,
 * so both depend on Segments being set first. Validate compares input with the segments position
 * by position. Draw sets a scaling transform, paints the border, background and optional flag,
 * places input characters into the precomputed rectangles, and then restores the caller's
 * transform.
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
    /// <summary>
    /// Used for the three single-line segment lists whose glyph layouts GetCharPositions knows; any
    /// other list yields no rectangles.
    /// </summary>
    class BaseBeStencilImpl : BaseBeStencil
    {
        /// <summary>
        /// Either the caller's background brush or, when that is the Brushes.White instance, a
        /// vertical light-grey gradient built in the constructor.
        /// </summary>
        protected Brush BackgroundBrush { get; }

        protected Brush ForegroundBrush { get; }

        /// <summary>
        /// May be null; RenderBackground then skips the separate border ring and fills the whole
        /// outer shape with BackgroundBrush.
        /// </summary>
        protected Brush BorderBrush { get; }

        protected bool IsEuFlagPresent { get; }

        static readonly Brush FlagBackgroundBrush = new SolidBrush( Color.FromArgb( 38, 98, 161 ) );

        /// <summary>
        /// from https://commons.wikimedia.org/wiki/File:Flag_of_Europe.svg
        /// </summary>
        static readonly GraphicsPath[] FlagRects = new GraphicsPath[] {
                GetRoundedRectangle( new RectangleF( 1.2f, 1.2f, 14f, 29.6f ), 1.5f, true, false, true, false )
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
            // All figures go into one path so that a single FillPath call paints them white over
            // the flag rectangle.
            var path = new GraphicsPath();

            const float CircleRadius = 1f;

            // Places 12 dots, each a 1 x 1 ellipse centred on its point, evenly on a circle of
            // radius 4 around (7.7, 10); i = 3 gives angle π/2, so x = 7.7 and y = 14.
            for ( var i = 0; i < 12; ++i )
            {
                var x = (float)( 7.7f + Math.Cos( Math.PI * 2 * i / 12d ) * 4 );
                var y = (float)( 10f + Math.Sin( Math.PI * 2 * i / 12d ) * 4 );
                
                path.AddEllipse( x - CircleRadius/2, y - CircleRadius/2, CircleRadius, CircleRadius );
            }

            // Below the ring, three closed figures are built from arcs and lines, each ended by
            // CloseFigure. With GraphicsPath's default alternate fill mode, the two smaller
            // figures, which lie inside the first, stay unfilled as holes.
            path.AddArc( 6.21f, 18.141f, 4.230f, 4.465f, 53, -148 );
            path.AddLines( new[]{ new PointF( 8.325f, 18.141f ), new PointF( 4.8f, 18.141f ), new PointF( 4.8f, 25.99f ), new PointF( 8.325f, 25.99f ) } );
            path.AddArc( 6.21f, 21.525f, 4.230f, 4.465f, 97, -148 );
            path.CloseFigure();

            path.AddLines( new[]{ new PointF( 7.62f, 19.410f ), new PointF( 5.975f, 19.410f ), new PointF( 5.975f, 21.525f ), new PointF( 7.62f, 21.525f ) } );
            path.AddArc( 7.385f, 19.41f, 1.88f, 2.115f, 90, -180 );
            path.CloseFigure();

            path.AddLines( new[]{ new PointF( 7.62f, 22.700f ), new PointF( 5.975f, 22.700f ), new PointF( 5.975f, 24.815f ), new PointF( 7.62f, 24.815f ) } );
            path.AddArc( 7.385f, 22.7f, 1.88f, 2.115f, 90, -180 );
            path.CloseFigure();

            return path;
        }

        /// <summary>
        /// Read by Validate, GetSamplePlate, GetCharPositions and RenderPlate; when null, the
        /// sample is empty, no rectangles exist and Validate returns false.
        /// </summary>
        protected IReadOnlyList< PlateSegment > Segments { get; }

        /// <summary>
        /// One rectangle per position in segment order, dashes included; RenderPlate indexes it
        /// with a counter that advances over every position, so its order must match Segments.
        /// </summary>
        readonly RectangleF[] _charPositions;

        /// <summary>
        /// Every segment's type character repeated Length times, e.g. XXX-999 for 3 'X', a
        /// one-character dash and 3 '9'; Validate uses its length to decide whether dashes are
        /// expected in the input.
        /// </summary>
        public override string SamplePlate { get; }

        public BaseBeStencilImpl( BeStencilParameters parameters )
        {
            Argument.IsNotNull( parameters, nameof(parameters) );

            // A reference comparison: only that exact instance is replaced by the gradient, and
            // any other white brush is used as given.
            if ( ( parameters.BackgroundBrush == Brushes.White ) )
            {
                BackgroundBrush = new LinearGradientBrush( DefaultPaintRect, Color.FromArgb( 251, 251, 251 ), Color.FromArgb( 227, 227, 227 ), LinearGradientMode.Vertical );
            }
            else
            {
                BackgroundBrush = parameters.BackgroundBrush;
            }

            ForegroundBrush = parameters.ForegroundBrush;
            BorderBrush = parameters.BorderBrush;

            IsEuFlagPresent = parameters.IsEuFlagPresent;

            // Must be assigned before the two calls below, which both read Segments.
            Segments = parameters.Segments;
            _charPositions = GetCharPositions();
            SamplePlate = GetSamplePlate();
        }

        /// <summary>
        /// A '#' in the input matches any segment type, a dash included. Otherwise '-' needs a
        /// literal dash, '9' a char.IsNumber character and 'X' a char.IsLetter character, and an
        /// unknown type never matches.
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
                    return Char.IsNumber( plateSymbol );
                case 'X':
                    return Char.IsLetter( plateSymbol );
                default:
                    return false;
            }
        }

        /// <summary>
        /// Returns true only for input that fills the pattern exactly. Input as long as the sample
        /// (which spells every segment) is checked with the dash segments, any other input without
        /// them.
        /// </summary>
        public override bool Validate( string plate )
        {
            if ( Segments == null || plate == null )
                return false;

            // Example with 3 'X', a one-character dash and 3 '9': "ABC-123" has the sample's
            // length 7 and is checked in full, while "ABC123" takes the other branch, skips the
            // dash and passes after six matches.
            switch ( plate.Length == SamplePlate.Length )
            {
                // Dash segments are skipped here, so input without separators is compared with the
                // letter and digit positions only.
                case false:
                {
                    var index = 0;

                    foreach ( var segment in Segments )
                    {
                        if ( segment.Type == '-' )
                            continue;

                        for ( var i = 0; i < segment.Length; i++ )
                        {
                            // Input shorter than the positions still to check fails here instead
                            // of reading past its end.
                            if ( index >= plate.Length )
                                return false;

                            if ( !MatchPosition( segment.Type, plate[ index ] ) )
                                return false;

                            index++;
                        }
                    }
                    // Rejects leftover input once all positions are consumed, e.g. "ABC12345"
                    // stops at index 6 of 8.
                    if ( index != plate.Length )
                        return false;
                    break;
                }
                // Every position, dashes included, must match here, so a space or other separator
                // in the dash's place fails.
                case true:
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
                    if ( index != plate.Length )
                        return false;
                    break;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns an empty string when Segments is null, which makes SamplePlate.Length 0 for
        /// Validate.
        /// </summary>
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
        /// Returns rectangles only for the three recognised layouts; for any other non-null list
        /// specialSegment stays 0, no branch adds anything and the array is empty.
        /// </summary>
        RectangleF[] GetCharPositions()
        {

            if ( Segments == null )
                return Preallocated< RectangleF >.EmptyArray;

            var pcIndex = 0;
            var positions = new List<RectangleF>();

            var specialSegment = 0;
            var segmentsCount = Segments.Count;

            // specialSegment names the layout: 1 for 3 'X', dash, 3 '9'; 2 for 1 '9', dash, 3 'X',
            // dash, 3 '9'; 3 for the same list with 1 'X' first. The tests use PlateSegment's ==
            // operator.
            switch ( segmentsCount )
            {
                case 3:
                    if ( Segments[ 0 ] == new PlateSegment( 3, 'X' ) && Segments[ 1 ] == new PlateSegment( '-' ) && Segments[ 2 ] == new PlateSegment( 3, '9' ) )
                        specialSegment = 1;
                    break;
                case 5:
                    if ( Segments[ 0 ] == new PlateSegment( 1, '9' ) && Segments[ 1 ] == new PlateSegment( '-' ) && Segments[ 2 ] == new PlateSegment( 3, 'X' ) && Segments[ 3 ] == new PlateSegment( '-' ) && Segments[ 4 ] == new PlateSegment( 3, '9' ) )
                        specialSegment = 2;
                    else if ( Segments[ 0 ] == new PlateSegment( 1, 'X' ) && Segments[ 1 ] == new PlateSegment( '-' ) && Segments[ 2 ] == new PlateSegment( 3, 'X' ) && Segments[ 3 ] == new PlateSegment( '-' ) && Segments[ 4 ] == new PlateSegment( 3, '9' ) )
                        specialSegment = 3;
                    break;
            }

            // Every rectangle gets x = offset + MainTextSpacing * pcIndex, where pcIndex counts
            // all positions placed so far, dashes included; all share MainTextTopAlign and
            // SymbolSize.
            var segmentIndex = 0;
            const float leftPadding = 17.5f;

            foreach ( var segment in Segments )
            {
                if ( specialSegment == 1 )
                {
                    // Layout 1 gives each segment its own offset: leftPadding *
                    // InnerRoundingRadius for the letters, 17.5 * 1.7 = 29.75 for the dash and
                    // 17.5 * 1.8 = 31.5 for the digits, so the first digit after a one-character
                    // dash sits at 31.5 + 4 * MainTextSpacing.
                    if ( segmentIndex == 0 )
                    {
                        for ( var i = 0; i < segment.Length; i++ )
                        {
                            positions.Add( new RectangleF( new PointF( leftPadding * InnerRoundingRadius + MainTextSpacing * pcIndex, MainTextTopAlign ), SymbolSize ) );
                            pcIndex++;
                        }
                    }
                    else if ( segmentIndex == 1 )
                    {
                        for ( var i = 0; i < segment.Length; i++ )
                        {
                            positions.Add( new RectangleF( new PointF( leftPadding * 1.7f + MainTextSpacing * pcIndex, MainTextTopAlign ), SymbolSize ) );
                            pcIndex++;
                        }
                    }
                    else if ( segmentIndex == 2 )
                    {
                        for ( var i = 0; i < segment.Length; i++ )
                        {
                            positions.Add( new RectangleF( new PointF( leftPadding * 1.8f + MainTextSpacing * pcIndex, MainTextTopAlign ), SymbolSize ) );
                            pcIndex++;
                        }
                    }
                }
                else if ( specialSegment == 2 || specialSegment == 3 )
                {
                    // Layouts 2 and 3 start every segment from leftPadding 17.5, except segment 2,
                    // the three letters, which uses 17.5 * 0.9 = 15.75 and so sits 1.75 units left
                    // of the common grid.
                    if ( segmentIndex == 0 )
                    {
                        for ( var i = 0; i < segment.Length; i++ )
                        {
                            positions.Add( new RectangleF( new PointF( leftPadding + MainTextSpacing * pcIndex, MainTextTopAlign ), SymbolSize ) );
                            pcIndex++;
                        }
                    }
                    else if ( segmentIndex == 1 )
                    {
                        for ( var i = 0; i < segment.Length; i++ )
                        {
                            positions.Add( new RectangleF( new PointF( leftPadding + MainTextSpacing * pcIndex, MainTextTopAlign ), SymbolSize ) );
                            pcIndex++;
                        }
                    }
                    else if ( segmentIndex == 2 )
                    {
                        for ( var i = 0; i < segment.Length; i++ )
                        {
                            positions.Add( new RectangleF( new PointF( leftPadding * 0.9f + MainTextSpacing * pcIndex, MainTextTopAlign ), SymbolSize ) );
                            pcIndex++;
                        }
                    }
                    else if ( segmentIndex == 3 )
                    {
                        for ( var i = 0; i < segment.Length; i++ )
                        {
                            positions.Add( new RectangleF( new PointF( leftPadding + MainTextSpacing * pcIndex, MainTextTopAlign ), SymbolSize ) );
                            pcIndex++;
                        }
                    }
                    else if ( segmentIndex == 4 )
                    {
                        for ( var i = 0; i < segment.Length; i++ )
                        {
                            positions.Add( new RectangleF( new PointF( leftPadding + MainTextSpacing * pcIndex, MainTextTopAlign ), SymbolSize ) );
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
            // Covers the whole draw region and forms the outer shape, which shows as the border
            // ring or as the whole plate.
            FillRoundedRectangle( gx, b, DefaultPaintRectF, OuterRoundingRadius );
        }

        /// <summary>
        /// Не использовать закрывающие операторы здесь!!
        /// </summary>
        protected static void RenderMainPartBackground( Graphics gx, Brush b )
        {
            // Inset by BorderSize on every side, so the brush filled beforehand by
            // RenderBorderBackground stays visible as a ring BorderSize wide.
            FillRoundedRectangle( gx, b, new RectangleF( BorderSize, BorderSize, MainPartWidth, MainPartHeight ), InnerRoundingRadius );
        }

        protected static void RenderGlyph( Graphics g, Brush b, char c, RectangleF pos )
        {
            // A character without a glyph gives a null path and is skipped without drawing.
            var path = GlyphFont.GetGlyph( c );

            if ( path != null )
            {
                SizeF size;

                if ( c == '-' )
                {
                    size = DashSize;
                    // pos is a copy of the caller's struct, so this 3-unit shift moves only this
                    // dash and leaves the stored rectangle unchanged.
                    pos.X += 3;
                }
                else
                {
                    // Digits use SymbolSize; every other non-dash character, letters included,
                    // uses LetterSize.
                    size = Char.IsNumber( c ) ? SymbolSize : LetterSize;
                }

                FillGlyph( g, b, path, size, pos );
            }
        }

        protected void RenderPlate( Graphics gx, string plate )
        {
            // Separators are stripped so that input characters map only onto letter and digit
            // positions; dash glyphs come from the segments, not from the input.
            plate = plate.Replace( "-", "" );
            plate = plate.Replace( " ", "" );
            plate = plate.Replace( "_", "" );

            var pcIndex = 0;
            var segmentsIndex = 0;

            // Characters fill non-dash positions left to right regardless of type. Example with 3
            // 'X', dash, 3 '9' and "AB-12": stripped to "AB12", A, B and 1 land in positions 0 to
            // 2, the dash in 3, 2 in 4, and positions 5 and 6 stay blank.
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
                        // Once the input runs out, later positions stay empty, but segmentsIndex
                        // still advances so any following dash keeps its slot; input beyond the
                        // last position is ignored.
                        if ( pcIndex < plate.Length)
                        {
                            // Skips a position that has no rectangle, as happens when
                            // GetCharPositions returned an empty array.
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

        /// <summary>
        /// Order matters: each fill paints over the previous one, so the flag lands on top of the
        /// background.
        /// </summary>
        void RenderBackground( Graphics gx )
        {
            if ( BorderBrush != null )
            {
                RenderBorderBackground( gx, BorderBrush );
                RenderMainPartBackground( gx, BackgroundBrush );
            }
            else
            {
                RenderBorderBackground( gx, BackgroundBrush );
            }

            if ( IsEuFlagPresent )
            {
                // Both flag paths are in design units, so the transform set by Draw scales them
                // with the rest.
                gx.FillPath( FlagBackgroundBrush, FlagRects[0] );
                gx.FillPath( Brushes.White, FlagForegroundPath );
            }
        }

        public override void Draw( Graphics gx, Rectangle targetRect, string plate )
        {
            // FixPaintRect may change targetRect before SetScale derives translation and scale
            // from it.
            FixPaintRect( ref targetRect );

            // Graphics.Transform returns a copy, so savedMx keeps the caller's transform for the
            // finally block, which restores it even when drawing throws.
            var savedMx = gx.Transform;
            gx.Transform = SetScale( targetRect );

            try
            {
                RenderBackground( gx );

                // A null or empty plate draws only the background and flag.
                if ( !String.IsNullOrEmpty( plate ) && _charPositions != null )
                {
                    RenderPlate( gx, plate );
                }
            }
            finally
            {
                gx.Transform = savedMx;
            }
        }
    }
}
