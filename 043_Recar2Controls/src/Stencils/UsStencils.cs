/*
 * Registers six plate layouts with the stencil repository. Each one is a factory that builds a new
 * stencil with its own parameters object, holding only a segment list, under a fixed key. Because
 * the registrations are lambdas, nothing is built until the repository calls one.
 */
using System.Drawing.Drawing2D;

using Dalledor;

namespace Recar2.Controls.Stencils;

internal static class UsStencils
{
    public static void Register(IStencilsRepositoryBuilder builder)
    {
        // A null builder is rejected before any layout is registered.
        Verify.Argument.IsNotNull(builder, nameof(builder));

        builder.RegisterStencil(() => new BaseUsStencilImpl(new UsStencilParameters
        {
            Segments = new PlateSegment[]
            {
                new(3, '9'),
                new(2, 'X'),
                new(1, '9'),
            },
        }), "US_N01_000aa0");
        builder.RegisterStencil(() => new BaseUsStencilImpl(new UsStencilParameters
        {
            Segments = new PlateSegment[]
            {
                new(4, '9'),
                new(2, 'X'),
            },
        }), "US_N02_0000aa");
        // The two letters are kept as two separate one-letter segments rather than one two-letter
        // segment, so the layout has four segments.
        builder.RegisterStencil(() => new BaseUsStencilImpl(new UsStencilParameters
        {
            Segments = new PlateSegment[]
            {
                new(2, '9'),
                new(1, 'X'),
                new(1, 'X'),
                new(2, '9'),
            },
        }), "US_N03_00aa00");
        builder.RegisterStencil(() => new BaseUsStencilImpl(new UsStencilParameters
        {
            Segments = new PlateSegment[]
            {
                new(1, '9'),
                new(2, 'X'),
                new(3, '9'),
            },
        }), "US_N04_0aa000");
        builder.RegisterStencil(() => new BaseUsStencilImpl(new UsStencilParameters
        {
            Segments = new PlateSegment[]
            {
                new(3, 'X'),
                new(2, '9'),
            },
        }), "US_N05_aaa00");
        builder.RegisterStencil(() => new BaseUsStencilImpl(new UsStencilParameters
        {
            Segments = new PlateSegment[]
            {
                new(3, 'X'),
                new(4, '9'),
            },
        }), "US_N06_aaa0000");
    }
}
