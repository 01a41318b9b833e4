/*
 * Registers eleven stencil factories with a repository builder, each under its own string key.
 * When invoked, each factory builds fresh EsStencilParameters and wraps them in a new stencil
 * object. Ten of them use BaseEsStencilImpl, and "ES_N09_0000_aaa" uses TwoLinesEsStencil. For the
 * BaseEsStencilImpl entries, the segments and settings select the numbered layouts in
 * GetCharPositions: N01 to 1, N02 through N08 to 2 through 8, and N10 and N11 to 10 and 11.
 */
using Dalledor;

namespace Recar2.Controls.Stencils {
    internal static class EsStencils {
        public static void Register(IStencilsRepositoryBuilder builder) {
            // A null builder throws before anything is registered.
            Verify.Argument.IsNotNull(builder, nameof(builder));
            // Four digits then three letters with the flag is the only two-segment pattern
            // BaseEsStencilImpl recognises, and it gives layout 1.
            builder.RegisterStencil(() =>
            {
                EsStencilParameters p = new() {
                    IsEuFlagPresent = true,
                    Segments = new[] {
                        new PlateSegment(4, '9'), new PlateSegment(3, 'X')
                    }
                };
                return new BaseEsStencilImpl(p);
            },
                "ES_N01_0000aaa"
                );
            builder.RegisterStencil(() =>
            {
                EsStencilParameters p = new() {
                    IsEuFlagPresent = true,
                    Segments = new[] {
                        new PlateSegment(1, 'X'), new PlateSegment(4, '9'), new PlateSegment(2, 'X')
                    }
                };
                return new BaseEsStencilImpl(p);
            },
                "ES_N02_a0000aa"
                );
            builder.RegisterStencil(() =>
            {
                EsStencilParameters p = new() {
                    IsEuFlagPresent = false,
                    Segments = new[] {
                        new PlateSegment(1, 'X'), new PlateSegment(4, '9'), new PlateSegment(2, 'X')
                    }
                };
                return new BaseEsStencilImpl(p);
            },
                "ES_N03_a0000aa"
                );
            builder.RegisterStencil(() =>
            {
                EsStencilParameters p = new() {
                    IsEuFlagPresent = true,
                    Segments = new[] {
                        new PlateSegment(2, 'X'), new PlateSegment(4, '9'), new PlateSegment(1, 'X')
                    }
                };
                return new BaseEsStencilImpl(p);
            },
                "ES_N04_aa0000a"
                );
            // IsEuFlagPresent is not set here, so the default of false selects the layout without
            // the flag, layout 5.
            builder.RegisterStencil(() =>
            {
                EsStencilParameters p = new() {
                    Segments = new[] {
                        new PlateSegment(2, 'X'), new PlateSegment(4, '9'), new PlateSegment(1, 'X')
                    }
                };
                return new BaseEsStencilImpl(p);
            },
                "ES_N05_aa0000a"
                );
            builder.RegisterStencil(() =>
            {
                EsStencilParameters p = new() {
                    IsEuFlagPresent = true,
                    Segments = new[] {
                        new PlateSegment(2, 'X'), new PlateSegment(4, '9'), new PlateSegment(2, 'X')
                    }
                };
                return new BaseEsStencilImpl(p);
            },
                "ES_N06_aa0000aa"
                );
            builder.RegisterStencil(() =>
            {
                EsStencilParameters p = new() {
                    IsEuFlagPresent = false,
                    Segments = new[] {
                        new PlateSegment(2, 'X'), new PlateSegment(4, '9'), new PlateSegment(2, 'X')
                    }
                };
                return new BaseEsStencilImpl(p);
            },
                "ES_N07_aa0000aa"
                );
            // Red background with a black border. RenderBackground paints the border and then the
            // red main part inset inside it. GetCharPositions picks layout 8 from the red brush
            // reference before it looks at the flag, which stays false by default.
            builder.RegisterStencil(() =>
            {
                EsStencilParameters p = new() {
                    BorderBrush = EsStencilParameters.BlackBorderBrush,
                    BackgroundBrush = EsStencilParameters.RedBackgroundBrush,
                    Segments = new[] {
                        new PlateSegment(1, 'X'), new PlateSegment(4, '9'), new PlateSegment(3, 'X')
                    }
                };
                return new BaseEsStencilImpl(p);
            },
                "ES_N08_a0000aaa"
                );
            // The parameters are the same as N01's, but the stencil is a TwoLinesEsStencil instead
            // of a BaseEsStencilImpl.
            builder.RegisterStencil(() =>
            {
                EsStencilParameters p = new() {
                    IsEuFlagPresent = true,
                    Segments = new[] {
                        new PlateSegment(4, '9'),
                        new PlateSegment(3, 'X')
                    }
                };
                return new TwoLinesEsStencil(p);
            },
                "ES_N09_0000_aaa"
                );
            // Layout 10 applies only because the background is not the red brush; with the red
            // brush, the layout 8 test would win.
            builder.RegisterStencil(() =>
            {
                EsStencilParameters p = new() {
                    IsEuFlagPresent = true,
                    Segments = new[] {
                        new PlateSegment(1, 'X'), new PlateSegment(4, '9'), new PlateSegment(3, 'X')
                    }
                };
                return new BaseEsStencilImpl(p);
            },
                "ES_N10_a0000aaa"
                );
            // The same pattern without the flag and with the default white background gives layout
            // 11.
            builder.RegisterStencil(() =>
            {
                EsStencilParameters p = new() {
                    IsEuFlagPresent = false,
                    Segments = new[] {
                        new PlateSegment(1, 'X'),
                        new PlateSegment(4, '9'), new PlateSegment(3, 'X')
                    }
                };
                return new BaseEsStencilImpl(p);
            },
                "ES_N11_a0000aaa"
                );
        }
    }
}
