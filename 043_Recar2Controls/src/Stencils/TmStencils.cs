/*
 * Registers five TM stencils under keys made of "TM_" plus a suffix. Each goes through a lambda
 * that builds fresh TmStencilParameters, changes some defaults and wraps them in a new
 * TmStencilImpl. Each segment list matches one of the five layouts that
 * TmStencilImpl.GetCharPositions recognizes: N01 to N05 take formats 1 to 5 in turn, so every
 * registered stencil gets character slots.
 */
using Dalledor;

namespace Recar2.Controls.Stencils
{
    internal static class TmStencils
    {
        private const string Prefix = "TM_";

        /// <summary>
        /// N01 and N02 keep the default Brushes.White background, so they get the grey gradient.
        /// N04 has a yellow background but keeps the black border and foreground. N03 and N05 use
        /// green and blue with a white border and foreground and set IsInvertPlate, which turns the
        /// flag figures white. Only N03 sets IsMoonFlagPresent, so it draws the moon path instead
        /// of the flag bitmap.
        /// </summary>
        public static void Register(IStencilsRepositoryBuilder builder)
        {
            Verify.Argument.IsNotNull(builder, nameof(builder));

            // https://ru.numberplate.ru/numbers/16319
            builder.RegisterStencil(() => new TmStencilImpl(new TmStencilParameters()
            {
                Segments = new PlateSegment[]
                {
                    new PlateSegment(2, 'X'),
                    new PlateSegment(4, '9'),
                    new PlateSegment(2, 'X')
                }
            }), Prefix + "N01_aa0000aa");

            // https://ru.numberplate.ru/numbers/18479
            builder.RegisterStencil(() => new TmStencilImpl(new TmStencilParameters()
            {
                Segments = new PlateSegment[]
                {
                    new PlateSegment(1, 'X'),
                    new PlateSegment(2, '9'),
                    new PlateSegment(2, '9'),
                    new PlateSegment(2, 'X')
                }
            }), Prefix + "N02_a0000aa");

            // https://ru.numberplate.ru/numbers/17841
            builder.RegisterStencil(() => new TmStencilImpl(new TmStencilParameters()
            {
                BackgroundBrush = TmStencilParameters.GreenBackgroundBrush,
                BorderBrush = TmStencilParameters.WhiteBorderBrush,
                ForegroundBrush = TmStencilParameters.WhiteForegroundBrush,
                IsInvertPlate = true,
                IsMoonFlagPresent = true,
                Segments = new PlateSegment[]
                {
                    new PlateSegment(2, '9'),
                    new PlateSegment(2, '9'),
                    new PlateSegment(3, 'X')
                }
            }), Prefix + "N03_0000aaa");

            // https://ru.numberplate.ru/numbers/15458
            builder.RegisterStencil(() => new TmStencilImpl(new TmStencilParameters()
            {
                BackgroundBrush = TmStencilParameters.YellowBackgroundBrush,
                Segments = new PlateSegment[]
                {
                    new PlateSegment(2, 'X'),
                    new PlateSegment(2, '9'),
                    new PlateSegment(3, 'X')
                }
            }), Prefix + "N04_00aa000");

            // https://ru.numberplate.ru/numbers/16475
            builder.RegisterStencil(() => new TmStencilImpl(new TmStencilParameters()
            {
                BackgroundBrush = TmStencilParameters.BlueBackgroundBrush,
                BorderBrush = TmStencilParameters.WhiteBorderBrush,
                ForegroundBrush = TmStencilParameters.WhiteForegroundBrush,
                IsInvertPlate = true,
                Segments = new PlateSegment[]
                {
                    new PlateSegment(2, '9'),
                    new PlateSegment(2, 'X'),
                    new PlateSegment(3, '9')
                }
            }), Prefix + "N05_0aa0000");
        }
    }
}
