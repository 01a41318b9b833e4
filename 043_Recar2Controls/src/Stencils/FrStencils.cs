/*
 * Registers five French plate stencils, each as a factory lambda paired with a key name. Every
 * factory call builds new parameters and a new stencil, with the segment template set explicitly.
 * All other settings keep the FrStencilParameters defaults unless overridden. Each template is one
 * that the chosen stencil's GetCharPositions recognises, so every stencil gets a layout.
 */
using Dalledor.Verify;

namespace Recar2.Controls.Stencils;

internal static class FrStencils
{
    /// <summary>
    /// Registers FR stencils in specified <paramref name="builder"/>.
    /// </summary>
    public static void Register(IStencilsRepositoryBuilder builder)
    {
        // A null builder throws before anything is registered.
        Argument.IsNotNull(builder, nameof(builder));

        builder.RegisterStencil(() =>
        {
            var param = new FrStencilParameters
            {
                Segments = new[]
                {
                    new PlateSegment(2, 'X'),
                    new PlateSegment('-'),
                    new PlateSegment(3, '9'),
                    new PlateSegment('-'),
                    new PlateSegment(2, 'X')
                }
            };

            return new BaseFrStencilImpl(param);
        }, "FR_N01_aa000aa");

        builder.RegisterStencil(() =>
        {
            var param = new FrStencilParameters
            {
                Segments = new[]
                {
                    new PlateSegment(4, '9'),
                    new PlateSegment(2, 'X'),
                    new PlateSegment(2, '9'),
                }
            };

            return new BaseFrStencilImpl(param);
        }, "FR_N02_0000aa00");

        builder.RegisterStencil(() =>
        {
            var param = new FrStencilParameters
            {
                Segments = new[]
                {
                    new PlateSegment(3, '9'),
                    new PlateSegment(2, 'X'),
                    new PlateSegment(2, '9'),
                }
            };

            return new BaseFrStencilImpl(param);
        }, "FR_N03_000aa00");

        // The same letters-digits-letters sequence as FR_N01, but without dash segments, goes to
        // the two-line stencil, which puts the first letter pair on the top line.
        builder.RegisterStencil(() =>
        {
            var param = new FrStencilParameters
            {
                Segments = new[]
                {
                    new PlateSegment(2, 'X'),
                    new PlateSegment(3, '9'),
                    new PlateSegment(2, 'X')
                }
            };

            return new TwoLinesFrStencil(param);
        }, "FR_N04_aa_000aa");

        builder.RegisterStencil(() =>
        {
            var param = new FrStencilParameters
            {
                BackgroundBrush = FrStencilParameters.YellowBackgroundBrush,
                Segments = new[]
                {
                    new PlateSegment(3,'9'),
                    new PlateSegment(3, 'X'),
                    new PlateSegment(2, '9')
                }
            };

            return new BaseFrStencilImpl(param);
        }, "FR_N05_000aaa00");
    }
}
