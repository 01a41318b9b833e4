/*
 * Adds three stencil factories to a repository builder under fixed keys. Each factory call builds
 * new parameters and a new stencil, so stencil instances never share a parameter object.
 */
using Dalledor;

namespace Recar2.Controls.Stencils;

/// <summary>
/// Регистрация трафаретов МНГ
/// </summary>
static class MngStencils
{
    /// <summary>
    /// Регистрация трафаретов
    /// </summary>
    public static void Register(IStencilsRepositoryBuilder builder)
    {
        Verify.Argument.IsNotNull(builder);

        builder.RegisterStencil(() =>
        {
            var p = new MngStencilParameters();
            // All three registrations use four digit slots followed by three letter slots, the
            // only pattern MngStencilImpl gives a slot layout.
            p.Segments = new[] {new PlateSegment(4, '9'), new PlateSegment(3, 'X')};
            return new MngStencilImpl(p);
        }, "MNG_N01_0000aaa");

        builder.RegisterStencil(() =>
        {
            var p = new MngStencilParameters();
            p.FlagType = MngFlagType.IsMngAbbreviation;
            p.Segments = new[] { new PlateSegment(4, '9'), new PlateSegment(3, 'X') };
            return new TwoLinesMngStencilImpl(p);
        }, "MNG_N02_0000_aaa");

        builder.RegisterStencil(() =>
        {
            var p = new MngStencilParameters();
            p.Segments = new[] { new PlateSegment(4, '9'), new PlateSegment(3, 'X') };
            return new TwoLinesMngStencilImpl(p);
        }, "MNG_N03_0000_aaa");
    }
}
