/*
 * Registers six plate stencil factories under string keys, pairing each segment pattern with
 * either the single-line or the two-line stencil class. Each factory builds new parameters and a
 * new stencil whenever it is called. A separate class holds three PNG resources that are loaded
 * lazily and shared; drawing reads them through Value.
 */
using System.Drawing;
using Dalledor.Verify;

namespace Recar2.Controls.Stencils;

internal static class LtStencilResources
{
    /// <summary>
    /// Lazy&lt;Bitmap&gt; loads each image on the first read of Value and hands the same Bitmap to
    /// every stencil after that.
    /// </summary>
    public static Lazy<Bitmap> SvgLtHologram1 { get; } =
        Utility.LazyLoadBitmap("Recar2.Resources.LtHologram1.png");

    public static Lazy<Bitmap> SvgLtHologram2 { get; } =
        Utility.LazyLoadBitmap("Recar2.Resources.LtHologram2.png");

    public static Lazy<Bitmap> SvgLtFlag { get; } =
        Utility.LazyLoadBitmap("Recar2.Resources.LtFlag.png");
}

internal static class LtStencils
{
    public static void Register(IStencilsRepositoryBuilder builder)
    {
        Argument.IsNotNull(builder, nameof(builder));

        // Three letters and three digits with the default flag on, which gives layout type 1 and
        // holograms at x 76.2.
        builder.RegisterStencil(
            () =>
            {
                var parameters = new LtStencilParameters
                {
                    FlagType = LtFlagType.None, 
                    Segments = new[] { new PlateSegment(3, 'X'), new PlateSegment(3, '9') },
                };

                return new LtStencilImpl(parameters);
            },
            "LT_N01_aaa000");

        // Same segments as the first entry, handed to the two-line stencil class.
        builder.RegisterStencil(
            () =>
            {
                var parameters = new LtStencilParameters
                {
                    FlagType = LtFlagType.None,
                    Segments = new[] { new PlateSegment(3, 'X'), new PlateSegment(3, '9') }
                };

                return new TwoLinesLtStencilImpl(parameters);
            },
            "LT_N02_aaa000");

        // The flag is turned off, so the same pattern gets layout type 3 and the strip with the
        // abbreviation and flag bitmap.
        builder.RegisterStencil(
            () =>
            {
                var parameters = new LtStencilParameters  
                { 
                    IsEuFlagPresent = false,
                    FlagType = LtFlagType.IsLtFlag,
                    Segments = new[] { new PlateSegment(3, 'X'), new PlateSegment(3, '9') }
                };

                return new LtStencilImpl(parameters);
            },
            "LT_N03_aaa000");


        // The yellow brush is not Brushes.White, so it is used as the background as given without
        // the gradient. One letter and five digits gives layout type 4.
        builder.RegisterStencil(
            () =>
            {
                var parameters = new LtStencilParameters
                {
                    FlagType = LtFlagType.None,
                    BackgroundBrush = LtStencilParameters.YellowBorderBrush,
                    Segments = new[] { new PlateSegment(1, 'X'), new PlateSegment(5, '9') }
                };

                return new LtStencilImpl(parameters);
            },
            "LT_N04_a00000");

        // Two letters and three digits gives layout type 5.
        builder.RegisterStencil(
            () =>
            {
                var parameters = new LtStencilParameters
                {
                    FlagType = LtFlagType.None,
                    Segments = new[] { new PlateSegment(2, 'X'), new PlateSegment(3, '9') }
                };

                return new LtStencilImpl(parameters);
            },
            "LT_N05_aa000");

        // Digits come before letters here, and these segments go to the two-line stencil class.
        builder.RegisterStencil(
            () =>
            {
                var parameters = new LtStencilParameters
                {
                    FlagType = LtFlagType.None,
                    Segments = new[] { new PlateSegment(3, '9'), new PlateSegment(2, 'X') }
                };

                return new TwoLinesLtStencilImpl(parameters);
            },
            "LT_N06_000aa");

    }
}
