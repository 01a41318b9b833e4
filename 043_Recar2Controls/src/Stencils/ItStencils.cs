/*
 * Supplies the three Italian plate stencils to a stencil repository builder. ItStencilParameters
 * is a settable bag of brushes, a flag option and the plate's segment layout, and each stencil
 * implementation copies what it needs from it in its constructor. Register pairs each factory
 * lambda with a single name. Every invocation of a lambda builds a new parameter object and a new
 * stencil, so no parameter instance is shared between stencil objects.
 */
using System.Collections.Generic;
using Dalledor;

namespace Recar2.Controls.Stencils
{
    // ReSharper disable InconsistentNaming

    internal class ItStencilParameters
    {
        /// <summary>
        /// Brushes default to the shared static white and black system brushes. An object
        /// initializer can still override them, because it runs after this constructor.
        /// </summary>
        public ItStencilParameters()
        {
            BackgroundBrush = WhiteBackgroundBrush;
            ForegroundBrush = BlackForegroundBrush;
            BorderBrush = BlackBorderBrush;
        }

        public bool IsEuFlagPresent { get; set; }
        public static System.Drawing.Brush WhiteBackgroundBrush { get; } = System.Drawing.Brushes.White;
        public static System.Drawing.Brush BlackForegroundBrush { get; } = System.Drawing.Brushes.Black;
        public static System.Drawing.Brush BlackBorderBrush { get; } = System.Drawing.Brushes.Black;
        public System.Drawing.Brush BackgroundBrush { get; set; }
        public System.Drawing.Brush ForegroundBrush { get; set; }
        public System.Drawing.Brush BorderBrush { get; set; }
        public System.Drawing.Color ForegroundColor { get; set; }
        /// <summary>
        /// Ordered slot groups. In the two-line stencil an 'X' group matches letters, '9' matches
        /// digits and '-' matches a literal dash, and the sample plate repeats each group's type
        /// character, so two 'X' slots plus five '9' slots yield "XX99999".
        /// </summary>
        public IReadOnlyList<PlateSegment> Segments { get; set; }
    }

    internal static class ItStencils
    {
        public static void Register(IStencilsRepositoryBuilder builder)
        {
            // The builder argument is checked before any stencil is registered.
            Verify.Argument.IsNotNull(builder, nameof(builder));

            // Single-line layout of two letter slots, three digit slots and two letter slots with
            // the EU flag option on; the next registration uses the same layout with the option
            // left false.
            builder.RegisterStencil(() => new BaseItStencilImpl(new ItStencilParameters()
                                                                    {
                                                                        IsEuFlagPresent = true,
                                                                        Segments = new[]
                                                                                   {
                                                                                       new PlateSegment(2, 'X'),
                                                                                       new PlateSegment(3, '9'),
                                                                                       new PlateSegment(2, 'X')
                                                                                   }
                                                                    }), new[] { "ITA_N01_aa000aa" });

            builder.RegisterStencil(() => new BaseItStencilImpl(new ItStencilParameters()
                                                                    {
                                                                        Segments = new[]
                                                                                   {
                                                                                       new PlateSegment(2, 'X'),
                                                                                       new PlateSegment(3, '9'),
                                                                                       new PlateSegment(2, 'X')
                                                                                   }
                                                                    }), new[] { "ITA_N02_aa000aa" });

            // The only two-line stencil here; its 2-letter/5-digit layout is the one combination
            // for which TwoLinesItStencilImpl computes glyph positions.
            builder.RegisterStencil(() => new TwoLinesItStencilImpl(new ItStencilParameters()
                                                                        {
                                                                            Segments = new[]
                                                                                       {
                                                                                           new PlateSegment(2, 'X'),
                                                                                           new PlateSegment(5, '9')
                                                                                       }
                                                                        }), new[] { "ITA_N03_aa_00000" });
        }
    }
}
