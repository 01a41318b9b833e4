/*
 * Builds parameter objects and registers factories for four plate stencils under string keys.
 * BeStencilParameters supplies defaults that every factory keeps: white background, red foreground
 * and border, and the flag shown. Each factory therefore sets only Segments. Three factories
 * produce single-line stencils and the last one a two-line stencil.
 */
using System.Collections.Generic;
using System.Drawing;
using Dalledor.Verify;

namespace Recar2.Controls.Stencils
{
    class BeStencilParameters
    {
        /// <summary>
        /// The stencil constructors compare the background brush by reference against Brushes.White
        /// to decide whether to swap in their grey gradient.
        /// </summary>
        public static Brush WhiteBackgroundBrush { get; } = Brushes.White;

        /// <summary>
        /// Two separate SolidBrush instances of the same colour; both are static and shared by
        /// every parameters object.
        /// </summary>
        public static Brush RedForegroundBrush { get; } = new SolidBrush( Color.FromArgb( 178, 46, 44 ) );
        public static Brush RedBorderBrush { get; } = new SolidBrush( Color.FromArgb( 178, 46, 44 ) );

        public bool IsEuFlagPresent { get; set; }

        public Brush BackgroundBrush { get; set; }
        public Brush ForegroundBrush { get; set; }
        public Brush BorderBrush { get; set; }

        public Color ForegroundColor { get; set; }

        /// <summary>
        /// Left null by the constructor; a stencil built with null Segments returns false from
        /// Validate for every input.
        /// </summary>
        public IReadOnlyList<PlateSegment> Segments { get; set; }

        public BeStencilParameters()
        {
            BackgroundBrush = WhiteBackgroundBrush;
            ForegroundBrush = RedForegroundBrush;
            BorderBrush = RedBorderBrush;
            IsEuFlagPresent = true;
        }
    }

    static class BeStencils
    {
        /// <summary>
        /// Зарегистрировать белорусские штампы для номерных знаков
        /// </summary>
        /// <param name="builder"></param>
        public static void Register( IStencilsRepositoryBuilder builder )
        {
            Argument.IsNotNull( builder, nameof(builder) );

            // Each factory call builds fresh parameters and a new stencil; the second argument is
            // the key it is registered under.
            builder.RegisterStencil( () =>
            {
                // 3 letters, a dash and 3 digits, the list that BaseBeStencilImpl lays out as its
                // layout 1.
                var parameters = new BeStencilParameters
                {
                    Segments = new[]
                    {
                        new PlateSegment( 3, 'X' ),
                        new PlateSegment( '-' ),
                        new PlateSegment( 3, '9' )
                    }
                };

                  return new BaseBeStencilImpl( parameters );
            }, "BE_N01_aaa000" );

            builder.RegisterStencil( () =>
            {
                // Layout 2 in BaseBeStencilImpl: 1 digit, dash, 3 letters, dash, 3 digits.
                var parameters = new BeStencilParameters
                {
                    Segments = new[]
                    {
                        new PlateSegment( 1, '9' ),
                        new PlateSegment( '-' ),
                        new PlateSegment( 3, 'X' ),
                        new PlateSegment( '-' ),
                        new PlateSegment( 3, '9' )
                    }
                };

                  return new BaseBeStencilImpl( parameters );
            }, "BE_N02_0aaa000" );

            builder.RegisterStencil( () =>
            {
                // Layout 3: the same list with 1 letter in place of the leading digit.
                var parameters = new BeStencilParameters
                {
                    Segments = new[]
                    {
                        new PlateSegment( 1, 'X' ),
                        new PlateSegment( '-' ),
                        new PlateSegment( 3, 'X' ),
                        new PlateSegment( '-' ),
                        new PlateSegment( 3, '9' )
                    }
                };

                  return new BaseBeStencilImpl( parameters );
            }, "BE_N03_aaaa000" );

            builder.RegisterStencil( () =>
            {
                // No second dash: the three digits go to the lower line of TwoLinesBeStencilImpl,
                // which recognises only this list.
                var parameters = new BeStencilParameters
                {
                    Segments = new[]
                    {
                        new PlateSegment( 1, 'X' ),
                        new PlateSegment( '-' ),
                        new PlateSegment( 3, 'X' ),
                        new PlateSegment( 3, '9' )
                    }
                };

                return new TwoLinesBeStencilImpl( parameters );
            }, "BE_N04_aaaa000" );
        }
    }
}
