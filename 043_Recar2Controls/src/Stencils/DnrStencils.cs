/*
 * Registers the one DNR stencil under its key; the factory builds new parameters with the flag on
 * and the 1 X, 3 9, 2 X segments, and returns a new DnrStencilImpl each time it runs.
 */
using Dalledor;

namespace Recar2.Controls.Stencils
{
    /// <summary>
    /// Регистрация стилей для генерации изображений трафаретов.
    /// </summary>
    internal static class DnrStencils
    {
        public static void Register(IStencilsRepositoryBuilder builder)
        {
            Verify.Argument.IsNotNull(builder, nameof(builder));

            builder.RegisterStencil(() =>
        {
            var parameters = new DnrStencilParameters();
            parameters.IsFlagPresent = true;
            parameters.Segments = new[] { new PlateSegment(1, 'X'), new PlateSegment(3, '9'), new PlateSegment(2, 'X') };
            return new DnrStencilImpl(parameters);
        }, "DNR_N01_a000aa");
        }
    }
}
