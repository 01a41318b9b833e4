/*
 * Registers eight plate stencils with a repository builder, each as a factory lambda paired with
 * an identifier string. Every factory builds fresh parameters with the default brushes, and the
 * factories differ only in segment list, flag switch and stencil type. The segment lists given to
 * BaseCzStencilImpl match the layouts its GetCharPositions recognizes, so those stencils get
 * character positions; a list outside those layouts would get none.
 */
using Dalledor;

namespace Recar2.Controls.Stencils;

internal static class CzStencils
{
    public static void Register(IStencilsRepositoryBuilder builder)
    {
        Verify.Argument.IsNotNull(builder, nameof(builder));

        builder.RegisterStencil(() =>
        {
            // The object initializer runs after the constructor, so Segments is set on top of the
            // default brushes and flag.
            var parameters = new CzStencilParameters()
            {
                Segments = new[]
                {
                    new PlateSegment(1, '9'),
                    new PlateSegment(1, 'X'),
                    new PlateSegment(1, '9'),
                    new PlateSegment(4, '9')
                }
            };

            return new BaseCzStencilImpl(parameters);
        }, "CZ_N01_0a00000");

        builder.RegisterStencil(() =>
        {
            var parameters = new CzStencilParameters()
            {
                Segments = new[]
                {
                    new PlateSegment(1, '9'),
                    new PlateSegment(2, 'X'),
                    new PlateSegment(4, '9')
                }
            };

            return new BaseCzStencilImpl(parameters);
        }, "CZ_N02_0aa0000");

        builder.RegisterStencil(() =>
        {
            var parameters = new CzStencilParameters()
            {
                Segments = new[]
                {
                    new PlateSegment(2, '9'),
                    new PlateSegment(1, 'X'),
                    new PlateSegment(4, '9')
                }
            };

            return new BaseCzStencilImpl(parameters);
        }, "CZ_N03_00a0000");

        // This is the only layout with a literal dash segment and the only one registered without
        // the flag. With a one-position dash, Validate accepts both "ABC12-34" and "ABC1234".
        builder.RegisterStencil(() =>
        {
            var parameters = new CzStencilParameters()
            {
                IsEuFlagPresent = false,
                Segments = new[]
                {
                    new PlateSegment(3, 'X'),
                    new PlateSegment(2, '9'),
                    new PlateSegment('-'),
                    new PlateSegment(2, '9')
                }
            };

            return new BaseCzStencilImpl(parameters);
        }, "CZ_N04_aaa0000");

        builder.RegisterStencil(() =>
        {
            var parameters = new CzStencilParameters()
            {
                Segments = new[]
                {
                    new PlateSegment(1, 'X'),
                    new PlateSegment(1, '9'),
                    new PlateSegment(4, '9')
                }
            };

            return new BaseCzStencilImpl(parameters);
        }, "CZ_N05_a00000");

        // Same segments as the first stencil, but built as TwoLinesCzStencil instead of
        // BaseCzStencilImpl.
        builder.RegisterStencil(() =>
        {
            var parameters = new CzStencilParameters()
            {
                Segments = new[]
                {
                    new PlateSegment(1, '9'),
                    new PlateSegment(1, 'X'),
                    new PlateSegment(4, '9')
                }
            };

            return new TwoLinesCzStencil(parameters);
        }, "CZ_N06_0a_0000");

        // Same segments as the second stencil, also built as TwoLinesCzStencil.
        builder.RegisterStencil(() =>
        {
            var parameters = new CzStencilParameters()
            {
                Segments = new[]
                {
                    new PlateSegment(1, '9'),
                    new PlateSegment(2, 'X'),
                    new PlateSegment(4, '9')
                }
            };

            return new TwoLinesCzStencil(parameters);
        }, "CZ_N07_0aa_0000");


        // A letter followed by four digits, matched by layout 8 in GetCharPositions.
        builder.RegisterStencil(() =>
        {
            var parameters = new CzStencilParameters()
            {
                Segments = new[]
                {
                    new PlateSegment(1, 'X'),
                    new PlateSegment(4, '9')
                }
            };

            return new BaseCzStencilImpl(parameters);
        }, "CZ_N08_0aa_0000");

    }
}
