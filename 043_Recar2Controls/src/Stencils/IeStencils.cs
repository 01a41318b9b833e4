/*
 * Registers nine plate formats with a stencils repository builder, each as a factory lambda paired
 * with a one-element key array. Every factory builds an IeStencilParameters with the default
 * brushes and flag, sets a segment list, and wraps it in a BaseIeStencilImpl. The nine lists are
 * exactly the ones GetCharPositions recognises, in its layout order 1 to 9. A list added or
 * changed here needs a matching layout there, or the stencil gets no character slots and draws no
 * input.
 */
using Dalledor.Verify;

namespace Recar2.Controls.Stencils;

internal static class IeStencils {
    #region Non-public
    // ReSharper disable RedundantLambdaParameterType
    public static void Register(IStencilsRepositoryBuilder builder) {
        // A null builder is rejected before any registration.
        Argument.IsNotNull(builder, nameof(builder));

        // Layout 1: two digits, dash, one letter, dash, four digits. Validate accepts input either
        // with the dashes in place or without them.
        builder.RegisterStencil(() => {
            // The object initializer sets Segments after the constructor has applied the defaults,
            // so the segment list is the only thing that differs between formats.
            IeStencilParameters parameters = new() {
                Segments = new[] {
                                new PlateSegment(2, '9'),
                                new PlateSegment('-'),
                                new PlateSegment(1, 'X'),
                                new PlateSegment('-'),
                                new PlateSegment(4, '9')
                        }
            };

            // Each run of this factory builds a new parameters object and a new stencil.
            return new BaseIeStencilImpl(parameters);
        }, new[] { "IE_N01_00a0000" });

        // Layout 2: like layout 1, but with five trailing digits.
        builder.RegisterStencil(() => {
            IeStencilParameters parameters = new() {
                Segments = new[] {
                                new PlateSegment(2, '9'),
                                new PlateSegment('-'),
                                new PlateSegment(1, 'X'),
                                new PlateSegment('-'),
                                new PlateSegment(5, '9')
                        }
            };

            return new BaseIeStencilImpl(parameters);
        }, new[] { "IE_N02_00a00000" });

        // Layout 3: two letters between the dashes.
        builder.RegisterStencil(() => {
            IeStencilParameters parameters = new() {
                Segments = new[] {
                                new PlateSegment(2, '9'),
                                new PlateSegment('-'),
                                new PlateSegment(2, 'X'),
                                new PlateSegment('-'),
                                new PlateSegment(4, '9')
                        }
            };

            return new BaseIeStencilImpl(parameters);
        }, new[] { "IE_N03_00aa0000" });

        // Layout 4 has no dash segments, so SamplePlate ("999X99999") and the undashed form have
        // the same length, and Validate always takes the dashed branch.
        builder.RegisterStencil(() => {
            IeStencilParameters parameters = new() {
                Segments = new[] {
                                new PlateSegment(3, '9'),
                                new PlateSegment(1, 'X'),
                                new PlateSegment(5, '9')
                        }
            };

            return new BaseIeStencilImpl(parameters);
        }, new[] { "IE_N04_000a00000" });

        // Layout 5: three digits, two letters and three digits, separated by dashes.
        builder.RegisterStencil(() => {
            IeStencilParameters parameters = new() {
                Segments = new[] {
                                new PlateSegment(3, '9'),
                                new PlateSegment('-'),
                                new PlateSegment(2, 'X'),
                                new PlateSegment('-'),
                                new PlateSegment(3, '9')
                        }
            };

            return new BaseIeStencilImpl(parameters);
        }, new[] { "IE_N05_000aa000" });

        // Layout 6: undashed 3/2/4, which places the letter run with MainTextNumberSpacing.
        builder.RegisterStencil(() => {
            IeStencilParameters parameters = new() {
                Segments = new[] {
                                new PlateSegment(3, '9'),
                                new PlateSegment(2, 'X'),
                                new PlateSegment(4, '9')
                        }
            };

            return new BaseIeStencilImpl(parameters);
        }, new[] { "IE_N06_000aa0000" });

        // Layout 7: undashed 3/1/4. It differs from layout 4 only in its last run, so exact
        // segment comparison is what tells them apart.
        builder.RegisterStencil(() => {
            IeStencilParameters parameters = new() {
                Segments = new[] {
                                new PlateSegment(3, '9'),
                                new PlateSegment(1, 'X'),
                                new PlateSegment(4, '9')
                        }
            };

            return new BaseIeStencilImpl(parameters);
        }, new[] { "IE_N07_000a0000" });

        // Layout 8: dashed 2/2/3.
        builder.RegisterStencil(() => {
            IeStencilParameters parameters = new() {
                Segments = new[] {
                                new PlateSegment(2, '9'),
                                new PlateSegment('-'),
                                new PlateSegment(2, 'X'),
                                new PlateSegment('-'),
                                new PlateSegment(3, '9')
                        }
            };

            return new BaseIeStencilImpl(parameters);
        }, new[] { "IE_N08_00aa000" });

        // Layout 9: undashed 2/2/5.
        builder.RegisterStencil(() => {
            IeStencilParameters parameters = new() {
                Segments = new[] {
                                new PlateSegment(2, '9'),
                                new PlateSegment(2, 'X'),
                                new PlateSegment(5, '9')
                    }
            };

            return new BaseIeStencilImpl(parameters);
        }, new[] { "IE_N09_00aa00000" });
    }
    // ReSharper restore RedundantLambdaParameterType
    #endregion
}
