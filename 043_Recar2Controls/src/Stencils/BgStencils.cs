/*
 * Registers five plate layouts with a stencil repository builder, each under its own name with a
 * factory delegate. Every factory builds fresh parameters that keep the default brushes and flag
 * and set only the segment list, then wraps them in a one-line or two-line stencil. The first two
 * layouts use BaseBgStencilImpl, whose character placement recognises exactly their segment lists;
 * the other three use TwoLinesBgStencilImpl.
 */
using Dalledor.Verify;

namespace Recar2.Controls.Stencils;

internal static class BgStencils
{
    public static void Register(IStencilsRepositoryBuilder builder)
    {
        // A null builder is checked before anything is registered.
        Argument.IsNotNull(builder, nameof(builder));

        // Because a delegate is passed, each call of it yields a new stencil with its own
        // parameters and gradient brush rather than a shared instance.
        builder.RegisterStencil(() =>
        {
            var parameters = new BgStencilParameters
            {
                Segments = new[]
                {
                    new PlateSegment(2, 'X'),
                    new PlateSegment(4, '9'),
                    new PlateSegment(2, 'X')
                }
            };

            return new BaseBgStencilImpl(parameters);
        }, "BG_N01_aa0000aa");
        builder.RegisterStencil(() =>
        {
            var parameters = new BgStencilParameters
            {
                Segments = new[]
                {
                    new PlateSegment(1, 'X'),
                    new PlateSegment(4, '9'),
                    new PlateSegment(2, 'X')
                }
            };

            return new BaseBgStencilImpl(parameters);
        }, "BG_N02_a0000aa");
        builder.RegisterStencil(() =>
        {
            var parameters = new BgStencilParameters
            {
                Segments = new[]
                {
                    new PlateSegment(1, 'X'),
                    new PlateSegment(4, '9'),
                    new PlateSegment(2, 'X')
                }
            };

            return new TwoLinesBgStencilImpl(parameters);
        }, "BG_N03_a_0000_aa");
        builder.RegisterStencil(() =>
        {
            var parameters = new BgStencilParameters
            {
                Segments = new[]
                {
                    new PlateSegment(2, 'X'),
                    new PlateSegment(4, '9'),
                    new PlateSegment(2, 'X')
                }
            };

            return new TwoLinesBgStencilImpl(parameters);
        }, "BG_N04_aa_0000_aa");
        builder.RegisterStencil(() =>
        {
            var parameters = new BgStencilParameters
            {
                Segments = new[]
                {
                    new PlateSegment(2, 'X'),
                    new PlateSegment(4, '9'),
                    new PlateSegment(1, 'X')
                }
            };

            return new TwoLinesBgStencilImpl(parameters);
        }, "BG_N05_aa_0000_a");
    }
}
