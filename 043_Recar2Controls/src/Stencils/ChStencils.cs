/*
 * Registers seven plate stencils with a repository builder, each as a factory under a string key.
 * Each factory call builds fresh ChStencilParameters and a new stencil. Keys N01 to N04 use the
 * single-row BaseChStencilImpl, and N05 to N07 use the two-row TwoLinesChStencil. Brushes stay at
 * the parameter defaults throughout.
 */
using Dalledor;

namespace Recar2.Controls.Stencils
{
    internal static class ChStencils
    {
        public static void Register(IStencilsRepositoryBuilder builder)
        {
            Verify.Argument.IsNotNull(builder, nameof(builder));

            // Emblem 2+3+3. GetCharPositions picks type 1, and Validate accepts 8 characters such
            // as "ZH123456".
            builder.RegisterStencil(
                () =>
                {
                    var chStencilParameters = new ChStencilParameters
                    {
                        FlagType = ChFlagType.IsChEmblem,
                        Segments = new[]
                        {
                            new PlateSegment(segmentLength:2, 'X'),
                            new PlateSegment(segmentLength:3, '9'),
                            new PlateSegment(segmentLength:3, '9')
                        }
                    };
                    return new BaseChStencilImpl(chStencilParameters);
                },
                "CH_N01_aa000000");

            // Emblem 2+5. This gets type 2 positions and accepts 7 characters such as "ZH12345".
            builder.RegisterStencil(
                () =>
                {
                    var chStencilParameters = new ChStencilParameters
                    {
                        FlagType = ChFlagType.IsChEmblem,
                        Segments = new[]
                        {
                            new PlateSegment(segmentLength:2, 'X'),
                            new PlateSegment(segmentLength:5, '9')
                        }
                    };
                    return new BaseChStencilImpl(chStencilParameters);
                },
                "CH_N02_aa00000");

            // FlagType stays at the default None, so this layout gets the plain type 3 positions
            // and no emblems.
            builder.RegisterStencil(
                () =>
                {
                    var chStencilParameters = new ChStencilParameters
                    {
                        Segments = new[]
                        {
                            new PlateSegment(segmentLength:2, 'X'),
                            new PlateSegment(segmentLength:3, '9'),
                            new PlateSegment(segmentLength:3, '9')
                        }
                    };
                    return new BaseChStencilImpl(chStencilParameters);
                },
                "CH_N03_aa000000");

            // Plain 2+5, with type 4 positions and no emblems.
            builder.RegisterStencil(
                () =>
                {
                    var chStencilParameters = new ChStencilParameters
                    {
                        Segments = new[]
                        {
                            new PlateSegment(segmentLength:2, 'X'),
                            new PlateSegment(segmentLength:5, '9')
                        }
                    };
                    return new BaseChStencilImpl(chStencilParameters);
                },
                "CH_N04_aa00000");

            // Two-row 2+3+3, with two letters on the top row and six digits below. FlagType is
            // left unset because the two-row stencil draws emblems regardless.
            builder.RegisterStencil(
                () =>
                {
                    var chStencilParameters = new ChStencilParameters
                    {
                        Segments = new[]
                        {
                            new PlateSegment(segmentLength:2, 'X'),
                            new PlateSegment(segmentLength:3, '9'),
                            new PlateSegment(segmentLength:3, '9')
                        }
                    };
                    return new TwoLinesChStencil(chStencilParameters);
                },
                "CH_N05_aa_000000");

            // Two-row 2+4, with type 6 positions. Validate accepts 6 characters such as "ZH1234".
            builder.RegisterStencil(
                () =>
                {
                    var chStencilParameters = new ChStencilParameters
                    {
                        Segments = new[]
                        {
                            new PlateSegment(segmentLength:2, 'X'),
                            new PlateSegment(segmentLength:4, '9')
                        }
                    };
                    return new TwoLinesChStencil(chStencilParameters);
                },
                "CH_N06_aa_0000");

            // Two-row 2+5, with type 7 positions.
            builder.RegisterStencil(
                () =>
                {
                    var chStencilParameters = new ChStencilParameters
                    {
                        Segments = new[]
                        {
                            new PlateSegment(segmentLength:2, 'X'),
                            new PlateSegment(segmentLength:5, '9')
                        }
                    };
                    return new TwoLinesChStencil(chStencilParameters);
                },
                "CH_N07_aa_00000");
        }
    }
}
