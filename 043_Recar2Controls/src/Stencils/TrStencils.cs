/*
 * Registers five factories under string keys. Each factory builds a BaseTrStencilImpl from default
 * parameters plus a three-segment layout, and a stencil is only constructed when the builder
 * invokes its factory.
 */
namespace Recar2.Controls.Stencils
{
	internal static class TrStencils
	{
		public static void Register(IStencilsRepositoryBuilder builder)
		{
			Dalledor.Verify.Argument.IsNotNull(builder, nameof(builder));

			// Segment lists must exactly match a layout recognised in GetCharPositions, or the
			// stencil gets no glyph positions and draws no text.
			builder.RegisterStencil(() =>
			{
				// N01
				var parameters = new TrStencilParameters
				{
					Segments = new[]
					{
						new PlateSegment(2, '9'),
						new PlateSegment(2, 'X'),
						new PlateSegment(3, '9'),
					}
				};
				return new BaseTrStencilImpl(parameters);
			}, "TR_N01_00aa000");

			builder.RegisterStencil(() =>
			{
				// N02
				var parameters = new TrStencilParameters
				{
					Segments = new[]
					{
						new PlateSegment(2, '9'),
						new PlateSegment(3, 'X'),
						new PlateSegment(2, '9'),
					}
				};
				return new BaseTrStencilImpl(parameters);
			}, "TR_N02_00aaa00");

			// These segments are identical to N02's, so position lookup takes the same branch and
			// gives the same layout.
			builder.RegisterStencil(() =>
			{
				// N03
				var parameters = new TrStencilParameters
				{
					Segments = new[]
					{
						new PlateSegment(2, '9'),
						new PlateSegment(3, 'X'),
						new PlateSegment(2, '9'),
					}
				};
				return new BaseTrStencilImpl(parameters);
			}, "TR_N03_00aaa00");

			builder.RegisterStencil(() =>
			{
				// N04
				var parameters = new TrStencilParameters
				{
					Segments = new[]
					{
						new PlateSegment(2, '9'),
						new PlateSegment(2, 'X'),
						new PlateSegment(4, '9'),
					}
				};
				return new BaseTrStencilImpl(parameters);
			}, "TR_N04_00aa0000");

			// Seven characters in total (2 + 1 + 4); this layout uses start factors 1, 1.5 and
			// 2.3.
			builder.RegisterStencil(() =>
			{
				// N05
				var parameters = new TrStencilParameters
				{
					Segments = new[]
					{
						new PlateSegment(2, '9'),
						new PlateSegment(1, 'X'),
						new PlateSegment(4, '9'),
					}
				};
				return new BaseTrStencilImpl(parameters);
			}, "TR_N05_00a0000");
		}
	}
}
