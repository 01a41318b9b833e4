/*
 * Registers ten plate stencils with the given builder, each as a factory lambda plus a string key.
 * Every lambda builds fresh default parameters, sets a digit mask and returns a new IsrStencilImpl
 * each time it runs. The first nine share one mask of two, three and two digits with separators
 * between the groups. The last uses three, two and three digits.
 */
using Dalledor;
using Dalledor.Framework;

using System.Drawing.Drawing2D;

namespace Recar2.Controls.Stencils;

internal static class IsrStencils {
    public static void Register(IStencilsRepositoryBuilder builder) {
        Verify.Argument.IsNotNull(builder, nameof(builder));

        builder.RegisterStencil(
                () => {
                    // Each call starts from the constructor defaults; the default brushes are
                    // static and therefore shared by every stencil.
                    var param = new IsrStencilParameters();
                    // IsrStencilImpl recognises this layout by position: two digits at 0, three at
                    // 2, a separator equal to new PlateSegment('-') at 3 and two digits at 4.
                    // Changing the count or any of those entries leaves PlateType at 0 and the
                    // stencil with no positions.
                    param.Segments = new PlateSegment[] {
                                new PlateSegment(2, '9'),
                                new PlateSegment('-'),
                                new PlateSegment(3, '9'),
                                new PlateSegment('-'),
                                new PlateSegment(2, '9'),
                            };
                    // The constructor computes positions, PlateType and the sample from these
                    // segments at once, so the segments must be assigned before this call.
                    return new IsrStencilImpl(param);
                },
                "ISR_N01_0000000");

        // Same mask as the first registration, so this stencil resolves to the same PlateType 9
        // layout and differs only by its key.
        builder.RegisterStencil(
                () => {
                    var param = new IsrStencilParameters();
                    param.Segments = new PlateSegment[] {
                                new PlateSegment(2, '9'),
                                new PlateSegment('-'),
                                new PlateSegment(3, '9'),
                                new PlateSegment('-'),
                                new PlateSegment(2, '9'),
                            };
                    return new IsrStencilImpl(param);
                },
                "ISR_N02_0000000");

        builder.RegisterStencil(
            () => {
                var param = new IsrStencilParameters();
                param.Segments = new PlateSegment[] {
                            new PlateSegment(2, '9'),
                            new PlateSegment('-'),
                            new PlateSegment(3, '9'),
                            new PlateSegment('-'),
                            new PlateSegment(2, '9'),
                            };
                return new IsrStencilImpl(param);
            },
                "ISR_N03_0000000");

        builder.RegisterStencil(
            () => {
                var param = new IsrStencilParameters();
                param.Segments = new PlateSegment[] {
                            new PlateSegment(2, '9'),
                            new PlateSegment('-'),
                            new PlateSegment(3, '9'),
                            new PlateSegment('-'),
                            new PlateSegment(2, '9'),
                            };
                return new IsrStencilImpl(param);
            },
                "ISR_N04_0000000");

        builder.RegisterStencil(
            () => {
                var param = new IsrStencilParameters();
                param.Segments = new PlateSegment[] {
                            new PlateSegment(2, '9'),
                            new PlateSegment('-'),
                            new PlateSegment(3, '9'),
                            new PlateSegment('-'),
                            new PlateSegment(2, '9'),
                            };
                return new IsrStencilImpl(param);
            },
                "ISR_N05_0000000");

        builder.RegisterStencil(
            () => {
                var param = new IsrStencilParameters();
                param.Segments = new PlateSegment[] {
                            new PlateSegment(2, '9'),
                            new PlateSegment('-'),
                            new PlateSegment(3, '9'),
                            new PlateSegment('-'),
                            new PlateSegment(2, '9'),
                            };
                return new IsrStencilImpl(param);
            },
                "ISR_N06_0000000");

        builder.RegisterStencil(
            () => {
                var param = new IsrStencilParameters();
                param.Segments = new PlateSegment[] {
                            new PlateSegment(2, '9'),
                            new PlateSegment('-'),
                            new PlateSegment(3, '9'),
                            new PlateSegment('-'),
                            new PlateSegment(2, '9'),
                            };
                return new IsrStencilImpl(param);
            },
                "ISR_N07_0000000");

        builder.RegisterStencil(
            () => {
                var param = new IsrStencilParameters();
                param.Segments = new PlateSegment[] {
                            new PlateSegment(2, '9'),
                            new PlateSegment('-'),
                            new PlateSegment(3, '9'),
                            new PlateSegment('-'),
                            new PlateSegment(2, '9'),
                            };
                return new IsrStencilImpl(param);
            },
                "ISR_N08_0000000");

        builder.RegisterStencil(
            () => {
                var param = new IsrStencilParameters();
                param.Segments = new PlateSegment[] {
                            new PlateSegment(2, '9'),
                            new PlateSegment('-'),
                            new PlateSegment(3, '9'),
                            new PlateSegment('-'),
                            new PlateSegment(2, '9'),
                            };
                return new IsrStencilImpl(param);
            },
                "ISR_N09_0000000");
        // The 3-2-3 mask matches the PlateType 10 check, which uses its own slot offsets and moves
        // the symbol bitmap to x 60.2. Its key has eight trailing zeros against seven for the
        // others, one per digit in the mask.
        builder.RegisterStencil(
            () => {
                var param = new IsrStencilParameters();
                param.Segments = new PlateSegment[] {
                            new PlateSegment(3, '9'),
                            new PlateSegment('-'),
                            new PlateSegment(2, '9'),
                            new PlateSegment('-'),
                            new PlateSegment(3, '9'),
                            };
                return new IsrStencilImpl(param);
            }, "ISR_N10_00000000");
    }
}
