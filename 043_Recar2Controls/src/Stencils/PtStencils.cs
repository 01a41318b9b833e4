/*
 * Registers six factories under keys prefixed "PT_". The first four build single-line
 * BasePtStencilImpl stencils whose segment lists are exactly the four layouts that
 * GetCharPositions recognises as PlateType 1 to 4. The last two build TwoLinesPtStencil instances.
 */
namespace Recar2.Controls.Stencils;

using Dalledor.Verify;

internal static class PtStencils
{
	public static void Register(IStencilsRepositoryBuilder builder) {
		Argument.IsNotNull(builder, nameof(builder));

		builder.RegisterStencil(() => {
			var prms = new PtStencilParameters();

			// Two digits, dash, two digits, dash, two letters. BasePtStencilImpl classifies this
			// layout as PlateType 1.
			prms.Segments = new PlateSegment[] { new(2, '9'), new('-'), new(2, '9'), new('-'), new(2, 'X') };

			return new BasePtStencilImpl(prms);
		}, "PT_N01_0000aa");

		builder.RegisterStencil(() => {
			var prms = new PtStencilParameters();

			prms.Segments = new PlateSegment[] { new(2, 'X'), new('-'), new(2, '9'), new('-'), new(2, '9') };

			return new BasePtStencilImpl(prms);
		}, "PT_N02_aa0000");

		builder.RegisterStencil(() => {
			var prms = new PtStencilParameters();

			prms.Segments = new PlateSegment[] { new(2, '9'), new('-'), new(2, 'X'), new('-'), new(2, '9') };

			return new BasePtStencilImpl(prms);
		}, "PT_N03_00aa00");

		builder.RegisterStencil(() => {
			var prms = new PtStencilParameters();

			// One letter, a dash and six digits. This layout maps to PlateType 4, which uses the
			// 25.2 base offset.
			prms.Segments = new PlateSegment[] { new(1, 'X'), new('-'), new(6, '9') };

			return new BasePtStencilImpl(prms);
		}, "PT_N04_a000000");

		builder.RegisterStencil(() => {
			var prms = new PtStencilParameters();

			// No dash between the first two segments, and the key marks that split with "_"
			// instead.
			prms.Segments = new PlateSegment[] { new(2, '9'), new(2, 'X'), new('-'), new(2, '9') };

			return new TwoLinesPtStencil(prms);
		}, "PT_N05_00_aa00");

		builder.RegisterStencil(() => {
			var prms = new PtStencilParameters();

			prms.Segments = new PlateSegment[] { new(2, '9'), new(2, '9'), new('-'), new(2, 'X') };

			return new TwoLinesPtStencil(prms);
		}, "PT_N06_00_00aa");
	}
}
