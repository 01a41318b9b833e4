/*
 * Registers one stencil factory that builds default SeStencilParameters, sets a three-letter,
 * three-digit layout and wraps it in BaseSeStencilImpl.
 */
using Dalledor;

namespace Recar2.Controls.Stencils {
    /// <summary>
    /// Трафареты шведских номерных знаков
    /// </summary>
    internal static class SeStencils {
        /// <summary>
        /// Регистрация трафаретов в репозитории
        /// </summary>
        public static void Register(IStencilsRepositoryBuilder builder) {
            Verify.Argument.IsNotNull(builder, nameof(builder));
            builder.RegisterStencil(() => {
                SeStencilParameters parameters = new SeStencilParameters();
                // This exact layout is the one BaseSeStencilImpl computes glyph positions for, and
                // its sample plate is "XXX999".
                parameters.Segments = new PlateSegment[] { new PlateSegment(3, 'X'), new PlateSegment(3, '9') };
                return new BaseSeStencilImpl(parameters);
            }, "SE_N01_aaa000");
        }
    }
}
