namespace Recar2.Controls.Stencils
{
    using Dalledor.Verify;

    internal static class QaStencils
    {
        #region Публичные методы

        public static void Register(IStencilsRepositoryBuilder builder)
        {
            // A null builder fails here, before any stencil is registered.
            Argument.IsNotNull(builder, nameof(builder));

            // Each lambda builds a fresh parameter object and stencil whenever it is invoked, so
            // no stencil instances or brushes are created at registration time.
            builder.RegisterStencil(() =>
            {
                var parameters = new QaStencilParameters
                {
                    Segments = new[] { new PlateSegment(7, '9') }
                };
                return new BaseQaStencilImpl(parameters);
            }, "QA_N01_000000");
            builder.RegisterStencil(() =>
            {
                var parameters = new QaStencilParameters
                {
                    Segments = new[] { new PlateSegment(6, '9') }
                };
                return new BaseQaStencilImpl(parameters);
            }, "QA_N02_00000");
            builder.RegisterStencil(() =>
            {
                var parameters = new QaStencilParameters
                {
                    Segments = new[] { new PlateSegment(5, '9') }
                };
                return new BaseQaStencilImpl(parameters);
            }, "QA_N03_0000");
            builder.RegisterStencil(() =>
            {
                var parameters = new QaStencilParameters
                {
                    Segments = new[] { new PlateSegment(4, '9') }
                };
                return new BaseQaStencilImpl(parameters);
            }, "QA_N04_000");
            // From here on the two-line implementation is used, with the same digit-only segment
            // shape as above.
            builder.RegisterStencil(() =>
            {
                var parameters = new QaStencilParameters
                {
                    Segments = new[] { new PlateSegment(6, '9') }
                };
                return new TwoLinesQaStencilImpl(parameters);
            }, "QA_N05_000000");
            builder.RegisterStencil(() =>
            {
                var parameters = new QaStencilParameters
                {
                    Segments = new[] { new PlateSegment(5, '9') }
                };
                return new TwoLinesQaStencilImpl(parameters);
            }, "QA_N06_00000");
            builder.RegisterStencil(() =>
            {
                var parameters = new QaStencilParameters
                {
                    Segments = new[] { new PlateSegment(4, '9') }
                };
                return new TwoLinesQaStencilImpl(parameters);
            }, "QA_N07_0000");
            // Only this entry overrides the brushes; the other entries keep QaStencilParameters'
            // default colours.
            builder.RegisterStencil(() =>
            {
                var parameters = new QaStencilParameters
                {
                    BorderBrush = QaStencilParameters.WhiteBorderBrush,
                    BackgroundBrush = QaStencilParameters.BlackBackgroundBrush,
                    ForegroundBrush = QaStencilParameters.WhiteForegroundBrush,
                    Segments = new[] { new PlateSegment(6, '9') }
                };
                return new TwoLinesQaStencilImpl(parameters);
            }, "QA_N08_000000");
        }
        #endregion
    }
}
