/*
 * Registers fourteen TJ stencils with a repository builder, each under a key made of "TJ_" plus a
 * suffix. Each registration passes a factory lambda. The lambda builds a fresh
 * TjStencilParameters, changes some defaults through an object initializer and wraps the result in
 * a new BaseTjStencilImpl. The entries differ in their colours, in the IsFlag, IsRegionLine and
 * IsTransit switches, and in the segment list. For example, N01 has groups of four, two and two
 * characters.
 */
namespace Recar2.Controls.Stencils
{
    using Dalledor;

    /// <summary>
    /// Holds no instance state; its only members are the Prefix constant and Register. Stencil
    /// objects are created only when one of the factory lambdas is invoked, not while Register
    /// runs.
    /// </summary>
    internal static class TjStencils
    {
        /// <summary>
        /// Put in front of every suffix, so the keys run from TJ_N01_0000aa00 to TJ_N14_00a0000a,
        /// with N01 to N14 each used once.
        /// </summary>
        private const string Prefix = "TJ_";

        /// <summary>
        /// Each lambda makes a new parameters object on every call, so no two stencils share one,
        /// though they do share the static brushes. Brushes that are not set stay at a white
        /// background, black foreground and black border. The purple (N04), green (N05), yellow
        /// (N06), red (N07, N08) and black (N13) backgrounds each come with a white foreground and
        /// a white border. N02 changes only the foreground. IsFlag is set on N01 to N04 and N14,
        /// IsRegionLine on N09 to N13, and IsTransit only on N14. N07 and N08 have identical
        /// parameters and differ only in their key.
        /// </summary>
        public static void Register(IStencilsRepositoryBuilder builder)
        {
            // The argument check comes first, ahead of all fourteen registrations.
            Verify.Argument.IsNotNull(builder, nameof(builder));

            // https://ru.numberplate.ru/numbers/18448
            builder.RegisterStencil(() => new BaseTjStencilImpl(new TjStencilParameters()
            {
                IsFlag = true,
                Segments = new PlateSegment[]
                {
                    new PlateSegment(4, '9'),
                    new PlateSegment(2, 'X'),
                    new PlateSegment(2, '9')
                }
            }), Prefix + "N01_0000aa00");

            // https://ru.numberplate.ru/numbers/20766
            builder.RegisterStencil(() => new BaseTjStencilImpl(new TjStencilParameters()
            {
                ForegroundBrush = TjStencilParameters.LigthForegroundBrush,
                IsFlag = true,
                Segments = new PlateSegment[]
                {
                    new PlateSegment(4, '9'),
                    new PlateSegment(2, 'X'),
                    new PlateSegment(2, '9')
                }
            }), Prefix + "N02_0000aa00");

            // https://ru.numberplate.ru/numbers/18837
            builder.RegisterStencil(() => new BaseTjStencilImpl(new TjStencilParameters()
            {
                IsRegionLine = false,
                IsFlag = true,
                Segments = new PlateSegment[]
                {
                    new PlateSegment(3, '9'),
                    new PlateSegment(2, 'X'),
                    new PlateSegment(2, '9')
                }
            }), Prefix + "N03_000aa00");

            // https://ru.numberplate.ru/numbers/18809
            builder.RegisterStencil(() => new BaseTjStencilImpl(new TjStencilParameters()
            {
                IsFlag = true,
                BackgroundBrush = TjStencilParameters.PurpleBackgroundBrush,
                ForegroundBrush = TjStencilParameters.WhiteForegroundBrush,
                BorderBrush = TjStencilParameters.WhiteBorderBrush,
                Segments = new PlateSegment[]
                {
                    new PlateSegment(4, '9'),
                    new PlateSegment(1, 'X'),
                    new PlateSegment(2, '9')
                }
            }), Prefix + "N04_0000a00");

            // https://ru.numberplate.ru/numbers/16253
            builder.RegisterStencil(() => new BaseTjStencilImpl(new TjStencilParameters()
            {
                BackgroundBrush = TjStencilParameters.GreenBackgroundBrush,
                ForegroundBrush = TjStencilParameters.WhiteForegroundBrush,
                BorderBrush = TjStencilParameters.WhiteBorderBrush,
                Segments = new PlateSegment[]
                {
                    new PlateSegment(3, 'X'),
                    new PlateSegment(1, 'X'),
                    new PlateSegment(3, '9')                    
                }
            }), Prefix + "N05_000a000");

            // https://ru.numberplate.ru/numbers/20235
            builder.RegisterStencil(() => new BaseTjStencilImpl(new TjStencilParameters()
            {
                BackgroundBrush = TjStencilParameters.YellowBackgroundBrush,
                ForegroundBrush = TjStencilParameters.WhiteForegroundBrush,
                BorderBrush = TjStencilParameters.WhiteBorderBrush,
                Segments = new PlateSegment[]
                {
                    new PlateSegment(3, 'X'),
                    new PlateSegment(1, 'X'),
                    new PlateSegment(3, '9')                    
                }
            }), Prefix + "N06_000a000");

            // https://ru.numberplate.ru/numbers/18755
            builder.RegisterStencil(() => new BaseTjStencilImpl(new TjStencilParameters()
            {
                BackgroundBrush = TjStencilParameters.RedBackgroundBrush,
                ForegroundBrush = TjStencilParameters.WhiteForegroundBrush,
                BorderBrush = TjStencilParameters.WhiteBorderBrush,
                Segments = new PlateSegment[]
                {
                    new PlateSegment(3, 'X'),
                    new PlateSegment(1, 'X'),
                    new PlateSegment(3, '9')
                }
            }), Prefix + "N07_000a000");

            // https://ru.numberplate.ru/numbers/16119
            builder.RegisterStencil(() => new BaseTjStencilImpl(new TjStencilParameters()
            {
                BackgroundBrush = TjStencilParameters.RedBackgroundBrush,
                ForegroundBrush = TjStencilParameters.WhiteForegroundBrush,
                BorderBrush = TjStencilParameters.WhiteBorderBrush,
                Segments = new PlateSegment[]
                {
                    new PlateSegment(3, 'X'),
                    new PlateSegment(1, 'X'),
                    new PlateSegment(3, '9')
                }
            }), Prefix + "N08_000a000");

            // https://ru.numberplate.ru/numbers/17815
            builder.RegisterStencil(() => new BaseTjStencilImpl(new TjStencilParameters()
            {
                IsRegionLine = true,
                Segments = new PlateSegment[]
                {
                    new PlateSegment(1, 'X'),
                    new PlateSegment(4, '9'),
                    new PlateSegment(2, '9')
                }
            }), Prefix + "N09_a000000");

            // https://ru.numberplate.ru/numbers/17799
            builder.RegisterStencil(() => new BaseTjStencilImpl(new TjStencilParameters()
            {
                IsRegionLine = true,
                Segments = new PlateSegment[]
                {
                    new PlateSegment(2, 'X'),
                    new PlateSegment(4, '9'),
                    new PlateSegment(2, '9')
                }
            }), Prefix + "N10_aa000000");

            // https://ru.numberplate.ru/numbers/17824
            builder.RegisterStencil(() => new BaseTjStencilImpl(new TjStencilParameters()
            {
                IsRegionLine = true,
                Segments = new PlateSegment[]
                {
                    new PlateSegment(4, '9'),
                    new PlateSegment(1, 'X'),
                    new PlateSegment(2, '9')
                }
            }), Prefix + "N11_0000a00");

            // https://ru.numberplate.ru/numbers/17880
            builder.RegisterStencil(() => new BaseTjStencilImpl(new TjStencilParameters()
            {
                IsRegionLine = true,
                Segments = new PlateSegment[]
                {
                    new PlateSegment(1, 'X'),
                    new PlateSegment(4, '9'),
                    new PlateSegment(1, 'X'),
                    new PlateSegment(2, '9')
                }
            }), Prefix + "N12_a0000a00");

            // https://ru.numberplate.ru/numbers/18358
            builder.RegisterStencil(() => new BaseTjStencilImpl(new TjStencilParameters()
            {
                BackgroundBrush = TjStencilParameters.BlackBackgroundBrush,
                ForegroundBrush = TjStencilParameters.WhiteForegroundBrush,
                BorderBrush = TjStencilParameters.WhiteBorderBrush,
                IsRegionLine = true,
                Segments = new PlateSegment[]
                {
                    new PlateSegment(3, '9'),
                    new PlateSegment(2, 'X'),
                    new PlateSegment(2, '9')
                }
            }), Prefix + "N13_000aa00");

            // https://ru.numberplate.ru/numbers/9412#comments-list
            builder.RegisterStencil(() => new BaseTjStencilImpl(new TjStencilParameters()
            {
                IsTransit = true,
                IsFlag = true,
                Segments = new PlateSegment[]
                {
                    new PlateSegment(2, '9'),
                    new PlateSegment(1, 'X'),
                    new PlateSegment(4, '9'),
                    new PlateSegment(1, 'X')
                }
            }), Prefix + "N14_00a0000a");
        }
    }
}
