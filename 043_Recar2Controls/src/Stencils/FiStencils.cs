namespace Recar2.Controls.Stencils
{
    using Dalledor;

    internal static class FiStencils
    {
        /// <summary>
        /// Регистрация заменителей
        /// </summary>
        /// <param name="builder">Принимающий построитель</param>
        public static void Register(IStencilsRepositoryBuilder builder)
        {
            Verify.Argument.IsNotNull(builder, nameof(builder));

            builder.RegisterStencil(() =>
            {
                var p = new FiStencilParameters();
                p.Segments = new PlateSegment[]
                {
                    new(3,'X'), new('-'), new(3,'9'),
                };
                // Every call of this factory builds a new stencil with its own slots and brush.
                return new FiStencilImpl(p);
            }, "FI_N01_aaa000");
        }
    }
}
