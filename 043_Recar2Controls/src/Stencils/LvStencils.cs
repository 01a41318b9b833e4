/*
 * Registers five Lv plate stencils with the builder. Each is a factory that creates a new stencil
 * from default parameters plus a segment layout, under its key. The first four are single-line
 * layouts of letters, a dash and digits, which LvStencilImpl positions. The last has two letters
 * and two digits without a dash and uses TwoLinesLvStencilImpl.
 */
using Dalledor.Verify;

namespace Recar2.Controls.Stencils;

internal static class LvStencils
{
    public static void Register(IStencilsRepositoryBuilder builder)
    {
        Argument.IsNotNull(builder);

        // AA_9999
        builder.RegisterStencil(
            () => new LvStencilImpl(new LvStencilParameters
            {
                Segments = new PlateSegment[] { new(2, 'X'), new('-'), new(4, '9') },
            }),
            "LV_N01_aa0000");

        // AA_999
        builder.RegisterStencil(
            () => new LvStencilImpl(new LvStencilParameters
            {
                Segments = new PlateSegment[] { new(2, 'X'), new('-'), new(3, '9') },
            }),
            "LV_N02_aa000");

        // A_9999
        builder.RegisterStencil(
            () => new LvStencilImpl(new LvStencilParameters
            {
                Segments = new PlateSegment[] { new(1, 'X'), new('-'), new(4, '9') },
            }),
            "LV_N03_a0000");

        // AA_99
        builder.RegisterStencil(
            () => new LvStencilImpl(new LvStencilParameters
            {
                Segments = new PlateSegment[] { new(2, 'X'), new('-'), new(2, '9') },
            }),
            "LV_N04_aa00");

        // 'AA_99'
        builder.RegisterStencil(
            () => new TwoLinesLvStencilImpl(new LvStencilParameters
            {
                Segments = new PlateSegment[] { new(2, 'X'), new(2, '9') },
            }),
            "LV_N05_aa00");
    }
}
