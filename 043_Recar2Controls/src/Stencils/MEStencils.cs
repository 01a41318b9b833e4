/*
 * Registers three factories under string keys. Each builds new MeStencilParameters with default
 * brushes and the flag on. The first returns a single-line BaseMeStencilImpl and the other two
 * return TwoLinesMeStencil.
 */
using Dalledor;

// ReSharper disable once CheckNamespace
namespace Recar2.Controls.Stencils;

internal static class MeStencils
{
	public static void Register(IStencilsRepositoryBuilder builder)
	{
		Verify.Argument.IsNotNull(builder);

		// This 2X, 2X, 3'9' layout is the one that makes BaseMeStencilImpl compute glyph
		// positions.
		builder.RegisterStencil(() =>
			{
				var parameters = new MeStencilParameters
				{
					Segments = new[]
					{
						new PlateSegment(2, 'X'),
						new PlateSegment(2, 'X'),
						new PlateSegment(3, '9'),
					},
				};

				return new BaseMeStencilImpl(parameters);
			},
			"ME_N01_aaaa000");

		builder.RegisterStencil(() =>
			{
				var parameters = new MeStencilParameters
				{
					Segments = new[]
					{
						new PlateSegment(2, 'X'),
						new PlateSegment(2, 'X'),
						new PlateSegment(3, '9'),
					},
				};

				return new TwoLinesMeStencil(parameters);
			},
			"ME_N02_aa_aa000");

		builder.RegisterStencil(() =>
			{
				var parameters = new MeStencilParameters
				{
					Segments = new[]
					{
						new PlateSegment(2, 'X'),
						new PlateSegment(2, 'X'),
						new PlateSegment(2, '9'),
					},
				};

				return new TwoLinesMeStencil(parameters);
			},
			"ME_N03_aa_aa00");
	}
}
