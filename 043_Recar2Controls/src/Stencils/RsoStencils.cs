using Dalledor;

namespace Recar2.Controls.Stencils {
    /// <summary>
    /// Трафареты формата RSO
    /// </summary>
    internal static class RsoStencils {
        /// <summary>
        /// Регистрация трафаретов в репозитории
        /// </summary>
        public static void Register(IStencilsRepositoryBuilder builder) {
            Verify.Argument.IsNotNull(builder, nameof(builder));
            // No identifier is passed, so the stencil is registered with an empty identifier list.
            builder.RegisterStencil<DefaultRsoStencil>();  //RSO
        }
    }
}
