/*
 * Registers eight Kuwait stencil factories with a repository builder, each under its own string
 * key. The first four build one-line stencils whose three segments are digits, a dash and digits.
 * The last four build two-line stencils from two digit groups with no dash. Each factory creates
 * new parameters and a new stencil every time it is invoked.
 */
namespace Recar2.Controls.Stencils
{
    static class KwStencils
    {
        public static void Register(IStencilsRepositoryBuilder builder)
        {
            // Fails at once on a null builder.
            Dalledor.Verify.Argument.IsNotNull(builder, nameof(builder));

            // Two digits, a dash and five digits is the layout that GetCharPositions treats as
            // type 1, starting at x = 37.
            builder.RegisterStencil(
                () =>
                {
                    // Only Segments is set, so brushes and letter size keep the
                    // KwStencilParameters defaults, including the white background that becomes a
                    // gradient.
                    var p = new KwStencilParameters
                    {
                        Segments = new[] { new PlateSegment(2, '9'), new PlateSegment('-'), new PlateSegment(5, '9') }
                    };
                    return new BaseKwStencilImpl(p);
                },
                "KW_N01_0000000");

            // One digit, a dash and five digits is type 2, drawn 10 units further right.
            builder.RegisterStencil(
                () =>
                {
                    var p = new KwStencilParameters
                    {
                        Segments = new[] { new PlateSegment(1, '9'), new PlateSegment('-'), new PlateSegment(5, '9') }
                    };
                    return new BaseKwStencilImpl(p);
                },
                "KW_N02_000000");

            // Two digits, a dash and four digits is type 3.
            builder.RegisterStencil(
                () =>
                {
                    var p = new KwStencilParameters
                    {
                        Segments = new[] { new PlateSegment(2, '9'), new PlateSegment('-'), new PlateSegment(4, '9') }
                    };
                    return new BaseKwStencilImpl(p);
                },
                "KW_N03_000000");

            // One digit, a dash and four digits is type 4. These four lists match exactly the
            // layouts for which cells are produced.
            builder.RegisterStencil(
                () =>
                {
                    var p = new KwStencilParameters
                    {
                        Segments = new[] { new PlateSegment(1, '9'), new PlateSegment('-'), new PlateSegment(4, '9') }
                    };
                    return new BaseKwStencilImpl(p);
                },
                "KW_N04_00000");
            
            // The dash segment is omitted here, and the list goes to TwoLinesKwStencilImpl
            // instead.
            builder.RegisterStencil(
                () =>
                {
                    var p = new KwStencilParameters
                    {
                        Segments = new[] { new PlateSegment(2, '9'), new PlateSegment(5, '9') }
                    };
                    return new TwoLinesKwStencilImpl(p);
                },
                "KW_N05_00_00000");

            builder.RegisterStencil(
                () =>
                {
                    var p = new KwStencilParameters
                    {
                        Segments = new[] { new PlateSegment(1, '9'), new PlateSegment(5, '9') }
                    };
                    return new TwoLinesKwStencilImpl(p);
                },
                "KW_N06_0_00000");

            builder.RegisterStencil(
                () =>
                {
                    var p = new KwStencilParameters
                    {
                        Segments = new[] { new PlateSegment(2, '9'), new PlateSegment(4, '9') }
                    };
                    return new TwoLinesKwStencilImpl(p);
                },
                "KW_N07_00_0000");

            builder.RegisterStencil(
                () =>
                {
                    var p = new KwStencilParameters
                    {
                        Segments = new[] { new PlateSegment(1, '9'), new PlateSegment(4, '9') }
                    };
                    return new TwoLinesKwStencilImpl(p);
                },
                "KW_N08_0_0000");
        }
    }
}
