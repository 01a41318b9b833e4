/*
 * Registers a stencil type that has a parameterless constructor directly, by wrapping it in a
 * factory delegate that creates a new instance on each call under the given ids.
 */
using Dalledor;

namespace Recar2.Controls.Stencils {
    internal static class StencilsRepositoryBuilderExtensions {
        public static void RegisterStencil<T>(this IStencilsRepositoryBuilder builder, params string[] stencilId) where T : IPlateControlStencil, new() {
            Verify.Argument.IsNotNull(builder, nameof(builder));
            builder.RegisterStencil(() => new T(), stencilId);
        }
    }
}
