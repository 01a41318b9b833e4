/*
 * Registers four Estonian stencils, each under its key with a factory that builds fresh parameters
 * and a new stencil when run. Only the segments differ; all keep the default white background,
 * black brushes and EU flag.
 */
using Dalledor;

namespace Recar2.Controls.Stencils
{
    /// <summary>
    /// Регистрация стилей для генерации изображений трафаретов.
    /// </summary>
    internal static class EstStencils
    {
        public static void Register(IStencilsRepositoryBuilder builder)
        {
            Verify.Argument.IsNotNull(builder, nameof(builder));

            builder.RegisterStencil(() =>
        {
            var parameters = new EstStencilParameters();
            parameters.Segments = new[] { new PlateSegment(3, '9'), new PlateSegment(3, 'X') };
            return new EstStencilImpl(parameters);
        }, "EST_N01_000aaa");
            builder.RegisterStencil(() =>
        {
            var parameters = new EstStencilParameters();
            parameters.Segments = new[] { new PlateSegment(2, '9'), new PlateSegment(3, 'X') };
            // Two-digit layouts use TwoLinesEstStencilImpl; EstStencilImpl has positions only for
            // three digits followed by three or two letters.
            return new TwoLinesEstStencilImpl(parameters);
        }, "EST_N02_00aaa");

            builder.RegisterStencil(() =>
        {
            var parameters = new EstStencilParameters();
            parameters.Segments = new[] { new PlateSegment(3, '9'), new PlateSegment(2, 'X') };
            return new EstStencilImpl(parameters);
        }, "EST_N03_000aa");

            builder.RegisterStencil(() =>
        {
            var parameters = new EstStencilParameters();
            parameters.Segments = new[] { new PlateSegment(2, '9'), new PlateSegment(2, 'X') };
            return new TwoLinesEstStencilImpl(parameters);
        }, "EST_N04_00aa");
        }
    }
}
