/*
 * Registers two stencil factories under fixed keys. Each time a factory is called it builds a new
 * BaseHuStencilImpl with default parameters and one of the two segment layouts that
 * GetCharPositions gives glyph slots for.
 */
using Dalledor;

namespace Recar2.Controls.Stencils;

internal static class HuStencils
{
	public static void Register(IStencilsRepositoryBuilder builder)
	{
		Verify.Argument.IsNotNull(builder, "builder");
		builder.RegisterStencil(() => new BaseHuStencilImpl(new HuStencilParameters
		{
			Segments = new PlateSegment[3]
			{
				new PlateSegment(3, 'X'),
				new PlateSegment('-'),
				new PlateSegment(3, '9')
			}
		}), "HU_N01_aaa000");
		builder.RegisterStencil(() => new BaseHuStencilImpl(new HuStencilParameters
		{
			Segments = new PlateSegment[4]
			{
				new PlateSegment(2, 'X'),
				new PlateSegment(2, '9'),
				new PlateSegment('-'),
				new PlateSegment(2, '9')
			}
		}), "HU_N02_aa0000");
	}
}
