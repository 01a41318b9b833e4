/*
 * Registers three stencil factories under their ids. Each factory creates new RoStencilParameters
 * with the default white, black and flag settings, sets a letter, digit, letter segment layout and
 * builds an RoStencilImpl from it.
 */
using Dalledor;

namespace Recar2.Controls.Stencils {
    /// <summary>
    /// Трафареты румынских номерных знаков
    /// </summary>
    internal static class RoStencils {
        /// <summary>
        /// Регистрация трафаретов в репозитории
        /// </summary>
        public static void Register(IStencilsRepositoryBuilder builder) {
            Verify.Argument.IsNotNull(builder, nameof(builder));
            builder.RegisterStencil(() => {
                RoStencilParameters parameters = new RoStencilParameters();
                // One letter, two digits, three letters. This layout and the next two are the
                // three that RoStencilImpl assigns glyph positions to.
                parameters.Segments = new PlateSegment[] { new PlateSegment(1, 'X'), new PlateSegment(2, '9'), new PlateSegment(3, 'X') };
                return new RoStencilImpl(parameters);
            }, "RO_N01_a00aaa");
            builder.RegisterStencil(() => {
                RoStencilParameters parameters = new RoStencilParameters();
                parameters.Segments = new PlateSegment[] { new PlateSegment(2, 'X'), new PlateSegment(2, '9'), new PlateSegment(3, 'X') };
                return new RoStencilImpl(parameters);
            }, "RO_N02_aa00aaa");
            builder.RegisterStencil(() => {
                RoStencilParameters parameters = new RoStencilParameters();
                parameters.Segments = new PlateSegment[] { new PlateSegment(1, 'X'), new PlateSegment(3, '9'), new PlateSegment(3, 'X') };
                return new RoStencilImpl(parameters);
            }, "RO_N03_a000aaa");
        }
    }
}
