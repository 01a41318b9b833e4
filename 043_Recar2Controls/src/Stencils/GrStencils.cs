/*
 * Supplies the settings BaseGrStencilImpl reads and registers the Gr plate stencils by name.
 * GrStencilParameters starts with a white background, a black foreground and a black border, with
 * the brushes shared statically across instances. Because the default background is the
 * Brushes.White instance itself, stencils built from defaults get the gradient background.
 * Register adds three factories, two with a dash segment and one without, all with the flag band
 * enabled.
 */
using System.Collections.Generic;
using System.Drawing;
using Dalledor;

namespace Recar2.Controls.Stencils;

internal class GrStencilParameters
{
    public Brush BackgroundBrush { get; set; }

    public static Brush WhiteBackgroundBrush { get; } = Brushes.White;

    public Brush ForegroundBrush { get; set; }

    public static Brush BlackForegroundBrush { get; } = new SolidBrush(Color.FromArgb(0x00, 0x00, 0x00));

    public Brush BorderBrush { get; set; }

    public static Brush BlackBorderBrush { get; } = new SolidBrush(Color.FromArgb(0x00, 0x00, 0x00));

    public Color ForegroundColor { get; set; }

    public bool IsEuFlagPresent { get; set; }

    public IReadOnlyList<PlateSegment>? Segments { get; set; }

    public GrStencilParameters()
    {
        BackgroundBrush = WhiteBackgroundBrush;
        ForegroundBrush = BlackForegroundBrush;
        BorderBrush = BlackBorderBrush;
    }
}

internal static class GrStencils
{
    public static void Register(IStencilsRepositoryBuilder builder)
    {
        Verify.Argument.IsNotNull(builder);

        // Each lambda builds fresh parameters and a new stencil whenever it runs; the string is
        // the name the stencil is registered under.
        builder.RegisterStencil(() =>
        {
            var parameters = new GrStencilParameters();
            parameters.IsEuFlagPresent = true;
            // These lists must equal the layouts GetCharPositions recognises exactly, or no
            // characters get slots.
            parameters.Segments = new PlateSegment[]
            {
                new PlateSegment(3, 'X'), new PlateSegment('-'),
                new PlateSegment(4, '9')
            };
            return new BaseGrStencilImpl(parameters);
        }, "GR_N01_aaa0000");

        builder.RegisterStencil(() =>
        {
            var parameters = new GrStencilParameters();
            parameters.IsEuFlagPresent = true;
            parameters.Segments = new PlateSegment[]
            {
                new PlateSegment(1, 'X'), new PlateSegment('-'),
                new PlateSegment(5, '9')
            };
            return new BaseGrStencilImpl(parameters);
        }, "GR_N02_a00000");

        builder.RegisterStencil(() =>
        {
            var parameters = new GrStencilParameters();
            parameters.IsEuFlagPresent = true;
            parameters.Segments = new PlateSegment[]
            {
                new PlateSegment(3, 'X'),
                new PlateSegment(3, '9')
            };
            // This layout has no dash segment and is built by TwoLinesGrStencilImpl instead.
            return new TwoLinesGrStencilImpl(parameters);
        }, "GR_N03_aaa_000");
    }
}
