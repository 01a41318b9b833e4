/*
 * Registers seven OS stencil factories with the repository builder, each under one name. Six of
 * the factories build an OsStencilParameters with a segment pattern and a few overrides, then wrap
 * it in OsStencilImpl. The last one returns a TwoLinesOsStencil without parameters. Each lambda
 * creates fresh parameters and a new stencil every time it runs, so stencils share nothing beyond
 * the static brushes.
 */
namespace Recar2.Controls.Stencils
{
    using Dalledor;

    internal static class OsStencils
    {
        /// <summary>Registers the stencils.</summary>
        /// <param name="builder">The builder.</param>
        public static void Register(IStencilsRepositoryBuilder builder)
        {
            // protect from null references
            Verify.Argument.IsNotNull(builder, "builder");

            // Pattern of one letter, three digits and two letters. IsRSOGlyphs is set here and for
            // the second, third and sixth entries, but not for the fourth or fifth.
            builder.RegisterStencil(() =>
            {
                OsStencilParameters parameters = new OsStencilParameters
                {
                    IsRegionLine = true,
                    IsFlagPresent = true,
                    IsRSOGlyphs = true,
                    Segments = new PlateSegment[] { new PlateSegment(1, 'X'), new PlateSegment(3, '9'), new PlateSegment(2, 'X') },
                };

                return new OsStencilImpl(parameters);
            }, new string[] { "OS_N01_a000aa" });

            builder.RegisterStencil(() =>
            {
                OsStencilParameters parameters = new OsStencilParameters
                {
                    IsRegionLine = true,
                    IsFlagPresent = true,
                    IsRSOGlyphs = true,
                    Segments = new PlateSegment[] { new PlateSegment(2, 'X'), new PlateSegment(3, '9'), new PlateSegment(1, 'X') },
                };

                return new OsStencilImpl(parameters);
            }, new string[] { "OS_N02_aa000a" });

            builder.RegisterStencil(() =>
            {
                OsStencilParameters parameters = new OsStencilParameters
                {
                    IsRegionLine = true,
                    IsFlagPresent = true,
                    IsRSOGlyphs = true,
                    Segments = new PlateSegment[] { new PlateSegment(2, 'X'), new PlateSegment(4, '9') },
                };

                return new OsStencilImpl(parameters);
            }, new string[] { "OS_N03_aa0000" });

            // First pattern that starts with digits. Unset properties keep the constructor
            // defaults, so IsRSOGlyphs stays false.
            builder.RegisterStencil(() =>
            {
                OsStencilParameters parameters = new OsStencilParameters
                {
                    IsRegionLine = true,
                    IsFlagPresent = true,
                    Segments = new PlateSegment[] { new PlateSegment(3, '9'), new PlateSegment(3, 'X') },
                };

                return new OsStencilImpl(parameters);
            }, new string[] { "OS_N04_000aaa" });

            // BackgroundBrush is given BlackBorderBrush, the plain black brush, so this stencil
            // has white characters on black while the border keeps its default black.
            builder.RegisterStencil(() =>
            {
                OsStencilParameters parameters = new OsStencilParameters
                {
                    IsRegionLine = true,
                    IsFlagPresent = true,
                    BackgroundBrush = OsStencilParameters.BlackBorderBrush,
                    ForegroundBrush = OsStencilParameters.WhiteForegroundBrush,
                    Segments = new PlateSegment[] { new PlateSegment(4, '9'), new PlateSegment(2, 'X') },
                };

                return new OsStencilImpl(parameters);
            }, new string[] { "OS_N05_0000aa" });

            // Overrides all three brushes, giving a white border, a blue background and white
            // characters; its five-character pattern is the shortest among these entries.
            builder.RegisterStencil(() =>
            {
                OsStencilParameters parameters = new OsStencilParameters
                {
                    IsRegionLine = true,
                    IsFlagPresent = true,
                    IsRSOGlyphs = true,
                    BorderBrush = OsStencilParameters.WhiteBorderBrush,
                    BackgroundBrush = OsStencilParameters.BlueBackgroundBrush,
                    ForegroundBrush = OsStencilParameters.WhiteForegroundBrush,
                    Segments = new PlateSegment[] { new PlateSegment(3, '9'), new PlateSegment(2, 'X') },
                };

                return new OsStencilImpl(parameters);
            }, new string[] { "OS_N06_000aa" });

            builder.RegisterStencil(() =>
            {
                return new TwoLinesOsStencil();
            }, new string[] { "OS_N07_0000_aa" });
        }
    }
}
