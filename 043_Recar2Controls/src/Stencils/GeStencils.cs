/*
 * Registers four plate stencils with the repository builder, each under a string key, as factories
 * that build new parameters and a new stencil each time they run. The two flagged entries share
 * the XX-999-XX layout, drawn by BaseGeStencilImpl and by TwoLinesGeStencil. The other two use
 * three letters and three digits, with a dash segment in the BaseGeStencilImpl form and without
 * one in the TwoLinesGeStencil form.
 */
using Dalledor;

namespace Recar2.Controls.Stencils;

static class GeStencils
{
    public static void Register(IStencilsRepositoryBuilder builder)
    {
        Dalledor.Verify.Argument.IsNotNull(builder, nameof(builder));

        builder.RegisterStencil(() =>
        {
            GeStencilParameters parameters = new GeStencilParameters
            {
                IsEuFlagPresent = true,
                Segments = new PlateSegment[]
                {
                    new PlateSegment(2, 'X'),
                    new PlateSegment('-'),
                    new PlateSegment(3, '9'),
                    new PlateSegment('-'),
                    new PlateSegment(2, 'X')
                },
            };
            // This layout matches the classId 1 case in GetCharPositions, so every slot gets a
            // position.
            return new BaseGeStencilImpl(parameters);
        }, "GE_N01_aa000aa");

        builder.RegisterStencil(() =>
        {
            GeStencilParameters parameters = new GeStencilParameters
            {
                IsEuFlagPresent = true,
                Segments = new PlateSegment[]
                {
                    new PlateSegment(2,'X'),
                    new PlateSegment('-'),
                    new PlateSegment(3, '9'),
                    new PlateSegment('-'),
                    new PlateSegment(2,'X')
                }
            };
            return new TwoLinesGeStencil(parameters);
        }, "GE_N02_aa_000aa");

        // Leaving IsEuFlagPresent unset keeps it false, so RenderBackground draws the plain bitmap
        // and black foreground instead of the blue strip.
        builder.RegisterStencil(() =>
        {
            GeStencilParameters parameters = new GeStencilParameters
            {
                Segments = new PlateSegment[]
                {
                    new PlateSegment(3, 'X'),
                    new PlateSegment('-'),
                    new PlateSegment(3, '9')
                }
            };
            // This layout matches the XXX-999 case in GetCharPositions, so its characters get
            // positions.
            return new BaseGeStencilImpl(parameters);
        }, "GE_N03_aaa000");

        // Unlike GE_N03, this layout has no dash segment between the letters and the digits.
        builder.RegisterStencil(() =>
        {
            GeStencilParameters parameters = new GeStencilParameters
            {
                Segments = new PlateSegment[]
                {
                    new PlateSegment(3, 'X'),
                    new PlateSegment(3, '9')
                }
            };
            return new TwoLinesGeStencil(parameters);
        }, "GE_N04_aaa_000");
    }
}
