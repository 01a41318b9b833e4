/*
 * Registers fourteen plate layouts with a stencil repository builder, each under its own key
 * string. Each registration passes a factory lambda that fills a DeStencilParameters with three
 * segments and builds a BaseDeStencilImpl from it. The default brushes and the EU flag are kept.
 * The segment triples follow the fourteen layouts that BaseDeStencilImpl tests for, in the same
 * order. Variation N therefore gets PlateType N, with the character offsets and hologram position
 * coded for it.
 */
using Dalledor;

namespace Recar2.Controls.Stencils;

/// <summary>
/// Represents functionality that can register this stencil type in the stencil repository.
/// </summary>
internal static class DeStencils
{
    #region Public Methods

    /// <summary>
    /// Registers the DeStencil plate in the specified stencil repository.
    /// </summary>
    /// <param name="builder">The builder to register DeStencil plates in.</param>
    public static void Register(IStencilsRepositoryBuilder builder)
    {
        Verify.Argument.IsNotNull(builder, nameof(builder));

        // Variation 01
        builder.RegisterStencil(
            () =>
            {
                // Only Segments is set, so the constructor defaults stay: a white background,
                // black foreground and border brushes, and the EU flag shown.
                DeStencilParameters parameters = new DeStencilParameters
                {
                    Segments = new[]
                    {
                       new PlateSegment(1, 'X'),
                       new PlateSegment(1, 'X'),
                       new PlateSegment(4, '9'),
                    },
                };

                // This layout is letter, letter, four digits: SamplePlate "XX9999".
                return new BaseDeStencilImpl(parameters);
            },
			"DE_N01_aa0000");

        // Variation 02
        builder.RegisterStencil(
            () =>
            {
                // One letter, two letters, three digits: the sample is "XXX999", six characters,
                // PlateType 2, with the holograms at x 37.2.
                DeStencilParameters parameters = new DeStencilParameters
                {
                    Segments = new[]
                    {
                        new PlateSegment(1, 'X'),
                        new PlateSegment(2, 'X'),
                        new PlateSegment(3, '9'),
                    },
                };

                return new BaseDeStencilImpl(parameters);
            },
			"DE_N02_aaa000");

        // Variation 03
        builder.RegisterStencil(
            () =>
            {
                // Seven characters with sample "XXX9999"; as PlateType 3, the digit block starts
                // from the 2.25 multiplier.
                DeStencilParameters parameters = new DeStencilParameters
                {
                    Segments = new[]
                    {
                        new PlateSegment(1, 'X'),
                        new PlateSegment(2, 'X'),
                        new PlateSegment(4, '9'),
                    },
                };

                return new BaseDeStencilImpl(parameters);
            },
			"DE_N03_aaa0000");

        // Variation 04
        builder.RegisterStencil(
            () =>
            {
                // Same sample as variation 02, "XXX999", so Validate accepts the same plates. Only
                // the spacing differs: this is PlateType 4, with the holograms at x 52.2.
                DeStencilParameters parameters = new DeStencilParameters
                {
                    Segments = new[]
                    {
                        new PlateSegment(2, 'X'),
                        new PlateSegment(1, 'X'),
                        new PlateSegment(3, '9'),
                    },
                };

                return new BaseDeStencilImpl(parameters);
            },
			"DE_N04_aaa000");

        // Variation 05
        builder.RegisterStencil(
            () =>
            {
                // Same character sequence as variation 03, "XXX9999", but laid out with PlateType
                // 5 spacing.
                DeStencilParameters parameters = new DeStencilParameters
                {
                    Segments = new[]
                    {
                        new PlateSegment(2, 'X'),
                        new PlateSegment(1, 'X'),
                        new PlateSegment(4, '9'),
                    },
                };

                return new BaseDeStencilImpl(parameters);
            },
			"DE_N05_aaa0000");

        // Variation 06
        builder.RegisterStencil(
            () =>
            {
                // Four letters and one digit, "XXXX9", the shortest layout at five characters;
                // PlateType 6.
                DeStencilParameters parameters = new DeStencilParameters
                {
                    Segments = new[]
                    {
                        new PlateSegment(2, 'X'),
                        new PlateSegment(2, 'X'),
                        new PlateSegment(1, '9'),
                    },
                };

                return new BaseDeStencilImpl(parameters);
            },
			"DE_N06_aaaa0");

        // Variation 07
        builder.RegisterStencil(
            () =>
            {
                // Sample "XXXX99"; as PlateType 7, the digit block starts from the 2.73
                // multiplier.
                DeStencilParameters parameters = new DeStencilParameters
                {
                    Segments = new[]
                    {
                        new PlateSegment(2, 'X'),
                        new PlateSegment(2, 'X'),
                        new PlateSegment(2, '9'),
                    },
                };

                return new BaseDeStencilImpl(parameters);
            },
			"DE_N07_aaaa00");

        // Variation 08
        builder.RegisterStencil(
            () =>
            {
                // Sample "XXXX999"; this is PlateType 8, the only layout using the 2.35
                // multiplier.
                DeStencilParameters parameters = new DeStencilParameters
                {
                    Segments = new[]
                    {
                        new PlateSegment(2, 'X'),
                        new PlateSegment(2, 'X'),
                        new PlateSegment(3, '9'),
                    },
                };

                return new BaseDeStencilImpl(parameters);
            },
			"DE_N08_aaaa000");

        // Variation 09
        builder.RegisterStencil(
            () =>
            {
                // Eight characters, "XXXX9999", so Validate takes its length-eight branch and
                // checks every segment; PlateType 9.
                DeStencilParameters parameters = new DeStencilParameters
                {
                    Segments = new[]
                    {
                        new PlateSegment(2, 'X'),
                        new PlateSegment(2, 'X'),
                        new PlateSegment(4, '9'),
                    },
                };

                return new BaseDeStencilImpl(parameters);
            },
			"DE_N09_aaaa0000");

        // Variation 10
        builder.RegisterStencil(
            () =>
            {
                // Same sequence as variation 08, "XXXX999", laid out as PlateType 10 with the
                // holograms at the fallback x 66.2.
                DeStencilParameters parameters = new DeStencilParameters
                {
                    Segments = new[]
                    {
                        new PlateSegment(3, 'X'),
                        new PlateSegment(1, 'X'),
                        new PlateSegment(3, '9'),
                    },
                };

                return new BaseDeStencilImpl(parameters);
            },
			"DE_N10_aaaa000");

        // Variation 11
        builder.RegisterStencil(
            () =>
            {
                // Eight characters, "XXXX9999", like variation 09. PlateType 11 shares its
                // character offsets but puts the holograms at x 61.2.
                DeStencilParameters parameters = new DeStencilParameters
                {
                    Segments = new[]
                    {
                        new PlateSegment(3, 'X'),
                        new PlateSegment(1, 'X'),
                        new PlateSegment(4, '9'),
                    },
                };

                return new BaseDeStencilImpl(parameters);
            },
			"DE_N11_aaaa0000");

        // Variation 12
        builder.RegisterStencil(
            () =>
            {
                // Sample "XXXXX9"; PlateType 12 shares its character offsets with type 7.
                DeStencilParameters parameters = new DeStencilParameters
                {
                    Segments = new[]
                    {
                        new PlateSegment(3, 'X'),
                        new PlateSegment(2, 'X'),
                        new PlateSegment(1, '9'),
                    },
                };

                return new BaseDeStencilImpl(parameters);
            },
			"DE_N12_aaaaa0");

        // Variation 13
        builder.RegisterStencil(
            () =>
            {
                // Sample "XXXXX99", seven characters; PlateType 13 shares its character offsets
                // with type 5.
                DeStencilParameters parameters = new DeStencilParameters
                {
                    Segments = new[]
                    {
                        new PlateSegment(3, 'X'),
                        new PlateSegment(2, 'X'),
                        new PlateSegment(2, '9'),
                    },
                };

                return new BaseDeStencilImpl(parameters);
            },
			"DE_N13_aaaaa00");

        // Variation 14
        builder.RegisterStencil(
            () =>
            {
                // Sample "XXXXX999", the third eight-character layout. PlateType 14 shares its
                // character offsets and hologram position with type 11.
                DeStencilParameters parameters = new DeStencilParameters
                {
                    Segments = new[]
                    {
                        new PlateSegment(3, 'X'),
                        new PlateSegment(2, 'X'),
                        new PlateSegment(3, '9'),
                    },
                };

                return new BaseDeStencilImpl(parameters);
            },
			"DE_N14_aaaaa000");
    }

    #endregion Public Methods
}
