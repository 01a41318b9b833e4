/*
 * Registers four KR plate stencils with the repository builder, each under its own key as a
 * factory that builds fresh parameters and a new stencil. All four use the same layout of two
 * digits, one letter and four digits. They differ in stencil class and in whether the shared
 * yellow background brush is set.
 */
using Dalledor.Verify;

namespace Recar2.Controls.Stencils;

internal static class KrStencils
{
    public static void Register(IStencilsRepositoryBuilder builder)
    {
        Argument.IsNotNull(builder, nameof(builder));

        builder.RegisterStencil(
            () =>
            {
                // Default parameters give a white background, which the base stencil turns into a
                // grey gradient, with black text and border.
                var parameters = new KrStencilParameters();
                parameters.Segments = new PlateSegment[]
                {
                    new PlateSegment(2, '9'),
                    new PlateSegment(1, 'X'),
                    new PlateSegment(4, '9')
                };
                return new BaseKrStencilImpl(parameters);
            }, "KR_N01_00a0000");

        builder.RegisterStencil(
            () =>
            {
                var parameters = new KrStencilParameters();
                parameters.Segments = new PlateSegment[]
                {
                    new PlateSegment(2, '9'),
                    new PlateSegment(1, 'X'),
                    new PlateSegment(4, '9')
                };
                return new USSizeKrStencilImpl(parameters);
            }, "KR_N02_00a0000");

        builder.RegisterStencil(
            () =>
            {
                var parameters = new KrStencilParameters();
                // The shared yellow brush makes the base stencil choose taxi positions and draw
                // the taxi bitmap.
                parameters.BackgroundBrush = KrStencilParameters.YellowBackgroundBrush;
                parameters.IsJamosFlagPresent = true;
                parameters.Segments = new PlateSegment[]
                {
                    new PlateSegment(2, '9'),
                    new PlateSegment(1, 'X'),
                    new PlateSegment(4, '9')
                };
                return new BaseKrStencilImpl(parameters);
            }, "KR_N03_00a0000");

        builder.RegisterStencil(
            () =>
            {
                var parameters = new KrStencilParameters();
                parameters.BackgroundBrush = KrStencilParameters.YellowBackgroundBrush;
                parameters.Segments = new PlateSegment[]
                {
                    new PlateSegment(2, '9'),
                    new PlateSegment(1, 'X'),
                    new PlateSegment(4, '9')
                };
                // Yellow here makes the two-line stencil draw the bus bitmap; its glyph positions
                // depend only on the segments.
                return new TwoLinesKrStencilImpl(parameters);
            }, "KR_N04_00_a0000");
    }
}
