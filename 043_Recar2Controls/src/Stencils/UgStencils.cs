/*
 * Registers two stencil factories under string keys, both using the pattern of three letters,
 * three digits, one letter. The first keeps the default white background. The second uses the
 * yellow preset with the two-line layout. Each factory builds fresh parameters and a new stencil
 * whenever it is invoked.
 */
namespace Recar2.Controls.Stencils;

internal static class UgStencils
{
    public static void Register(IStencilsRepositoryBuilder builder)
    {
        Verify.Argument.IsNotNull(builder, nameof(builder));

        builder
            .RegisterStencil(() =>
                {
                    var parameters = new UgStencilParameters()
                    {
                        Segments = new PlateSegment[]
                        {
                            new(3, 'X'),
                            new(3, '9'),
                            new(1, 'X'),
                        },
                    };
                    return new BaseUgStencilImpl(parameters);
                },
                "UG_N01_aaa000a");

        builder
            .RegisterStencil(() =>
                {
                    // The segment array is created inside the lambda, so stencils built by
                    // separate calls do not share a pattern list.
                    var parameters = new UgStencilParameters()
                    {
                        BackgroundBrush = UgStencilParameters.YellowBackgroundBrush,
                        Segments = new PlateSegment[]
                        {
                            new(3, 'X'),
                            new(3, '9'),
                            new(1, 'X'),
                        },
                    };
                    return new TwoLinesUgStencilImpl(parameters);
                },
                "UG_N02_aaa_000a");
    }
}
