/*
 * Registers four LU plate stencils with the builder, each under a name key and as a factory that
 * builds fresh parameters per call. Each factory starts from the LuStencilParameters defaults
 * (yellow background, black characters and border, EU flag) and sets only the segment list, where
 * 'X' accepts letters and '9' digits.
 */
using Dalledor.Framework;
using Dalledor.Verify;

namespace Recar2.Controls.Stencils
{
    internal static class LuStencils
    {
        /// <summary>
        /// Регистрация шаблонов номерных знаков LU
        /// </summary>
        /// <param name="builder"></param>
        public static void Register(IStencilsRepositoryBuilder builder)
        {
            Argument.IsNotNull(builder, nameof(builder));

            builder.RegisterStencil(
                () =>
                {
                    var parameters = new LuStencilParameters();
                    // Two letters then four digits is PlateType 1 in GetCharPositions, so "AB1234"
                    // validates and the sample plate is "XX9999".
                    parameters.Segments = new[]
                    {
                        new PlateSegment(2, 'X'),
                        new PlateSegment(4, '9'),
                    };
                    // Segments must match one of GetCharPositions' three shapes, or no character
                    // positions exist and no plate text is drawn.
                    return new BaseLuStencilImpl(parameters);
                },
                "LU_N01_aa0000");


            builder.RegisterStencil(
                () =>
                {
                    var parameters = new LuStencilParameters();
                    // Five digits is PlateType 2.
                    parameters.Segments = new[]
                    {
                        new PlateSegment(5, '9'),
                    };
                    return new BaseLuStencilImpl(parameters);
                },
                "LU_N02_00000");


            builder.RegisterStencil(
                () =>
                {
                    var parameters = new LuStencilParameters();
                    // Four digits is PlateType 3.
                    parameters.Segments = new[]
                    {
                        new PlateSegment(4, '9'),
                    };
                    return new BaseLuStencilImpl(parameters);
                },
                "LU_N03_0000");


            builder.RegisterStencil(
                () =>
                {
                    var parameters = new LuStencilParameters();
                    parameters.Segments = new[]
                    {
                        new PlateSegment(2, 'X'),
                        new PlateSegment(4, '9'),
                    };
                    // Same segments as the first registration, handed to TwoLinesLuStencil
                    // instead.
                    return new TwoLinesLuStencil(parameters);
                },
                "LU_N04_aa_0000");

        }
    }
}
