/*
 * Registers four plate-stencil factories with a repository builder, each under several name keys.
 * Each factory builds fresh parameters and a new stencil whenever it is invoked, so keys do not
 * share stencil state. The first uses a single nine-digit segment with the one-row stencil. The
 * others use the two-row stencil, with a top segment of two, three or four digits over a
 * five-digit bottom segment.
 */
using Dalledor;

namespace Recar2.Controls.Stencils
{
    internal static class CISStencils
    {
        public static void Register(IStencilsRepositoryBuilder builder)
        {
            // The builder is checked before anything is registered.
            Verify.Argument.IsNotNull(builder, nameof(builder));
            // One nine-digit segment gives a sample plate of nine '9's and a single row of slots
            // with left edges from 14 to 134.
            builder.RegisterStencil(() =>
            {
                var parametrs = new CISStencilParameters()
                {
                    Segments = new[]
                    {
                        new PlateSegment(9, '9')
                    }
                };
                return new CISStencilImpl(parametrs);
            }, "LPR_CIS_X",
               "LPR_CIS_1L3",
               "LPR_CIS_1L4",
               "LPR_CIS_1L5",
               "LPR_CIS_1L6",
               "LPR_CIS_1L7",
               "LPR_CIS_1L8",
               "LPR_CIS_1L9");

            builder.RegisterStencil(() =>
            {
                var parametrs = new CISStencilParameters()
                {
                    Segments = new[]
                    {
                        new PlateSegment(2, '9'),
                        new PlateSegment(5, '9')
                    }
                };
                // Two digits go on the top row at x 28.75 and 43.75 and five below from x 12.5; a
                // 7-character digit plate must match every position exactly.
                return new TwoLinesCISStencil(parametrs);
            }, "LPR_CIS_2L_XX_X",
               "LPR_CIS_2L21",
               "LPR_CIS_2L22",
               "LPR_CIS_2L23",
               "LPR_CIS_2L24",
               "LPR_CIS_2L25");

            builder.RegisterStencil(() =>
            {
                var parametrs = new CISStencilParameters()
                {
                    Segments = new[]
                    {
                        new PlateSegment(3, '9'),
                        new PlateSegment(5, '9')
                    }
                };
                // Three top digits start at x 28.75, 43.75 and 58.75; an 8-character plate is
                // checked against all eight positions.
                return new TwoLinesCISStencil(parametrs);
            }, "LPR_CIS_2L_XXX_X",
               "LPR_CIS_2L31",
               "LPR_CIS_2L32",
               "LPR_CIS_2L33",
               "LPR_CIS_2L34",
               "LPR_CIS_2L35");

            builder.RegisterStencil(() =>
            {
                var parametrs = new CISStencilParameters
                {
                    Segments = new[]
                    {
                        new PlateSegment(4, '9'),
                        new PlateSegment(5, '9')
                    }
                };
                // Four top digits reach x 73.75 on the upper row; plates of nine characters are
                // matched exactly.
                return new TwoLinesCISStencil(parametrs);
            }, "LPR_CIS_2L_XXXX_X",
               "LPR_CIS_2L41",
               "LPR_CIS_2L42",
               "LPR_CIS_2L43",
               "LPR_CIS_2L44",
               "LPR_CIS_2L45");
        }
    }
}
