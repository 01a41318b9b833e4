/*
 * Registers fifteen factories with the builder, each under a key prefixed "PL_". Each factory
 * creates fresh parameters, sets a segment list and wraps them in a new BasePlStencilImpl, so
 * every invocation yields its own stencil. The key suffix mirrors the segments, with 'a' for an
 * 'X' position and '0' for a '9' position. None of these layouts has a dash segment.
 */
namespace Recar2.Controls.Stencils;

using Dalledor.Verify;

internal static class PlStencils
{
	public static void Register(IStencilsRepositoryBuilder builder) {
		// Throws before any registration happens if builder is null.
		Argument.IsNotNull(builder, nameof(builder));

		// The lambda is passed uninvoked, so parameters and stencils are built only when the
		// builder calls it. The key is the second argument.
		builder.RegisterStencil(() => {
			var prms = new PlStencilParameters();

			// Seven positions: 2 letters, 1 digit, 1 letter and 3 digits, matching "aa0a000".
			prms.Segments = new PlateSegment[] { new(2, 'X'), new(1, '9'), new(1, 'X'), new(3, '9') };

			return new BasePlStencilImpl(prms);
		}, "PL_N01_aa0a000");

		builder.RegisterStencil(() => {
			var prms = new PlStencilParameters();

			prms.Segments = new PlateSegment[] { new(2, 'X'), new(3, '9'), new(2, 'X') };

			return new BasePlStencilImpl(prms);
		}, "PL_N02_aa000aa");

		builder.RegisterStencil(() => {
			var prms = new PlStencilParameters();

			prms.Segments = new PlateSegment[] { new(2, 'X'), new(4, '9'), new(1, 'X') };

			return new BasePlStencilImpl(prms);
		}, "PL_N03_aa0000a");

		builder.RegisterStencil(() => {
			var prms = new PlStencilParameters();

			prms.Segments = new PlateSegment[] { new(2, 'X'), new(5, '9') };

			return new BasePlStencilImpl(prms);
		}, "PL_N04_aa00000");

		builder.RegisterStencil(() => {
			var prms = new PlStencilParameters();

			// The five leading letters are split into segments of 3 and 2, while the key shows
			// them as one run, "aaaaa".
			prms.Segments = new PlateSegment[] { new(3, 'X'), new(2, 'X'), new(2, '9') };

			return new BasePlStencilImpl(prms);
		}, "PL_N05_aaaaa00");

		builder.RegisterStencil(() => {
			var prms = new PlStencilParameters();

			prms.Segments = new PlateSegment[] { new(3, 'X'), new(1, 'X'), new(3, '9') };

			return new BasePlStencilImpl(prms);
		}, "PL_N06_aaaa000");

		builder.RegisterStencil(() => {
			var prms = new PlStencilParameters();

			prms.Segments = new PlateSegment[] { new(3, 'X'), new(1, '9'), new(1, 'X'), new(2, '9') };

			return new BasePlStencilImpl(prms);
		}, "PL_N07_aaa0a00");

		builder.RegisterStencil(() => {
			var prms = new PlStencilParameters();

			prms.Segments = new PlateSegment[] { new(3, 'X'), new(1, '9'), new(2, 'X'), new(1, '9') };

			return new BasePlStencilImpl(prms);
		}, "PL_N08_aaa0aa0");

		builder.RegisterStencil(() => {
			var prms = new PlStencilParameters();

			prms.Segments = new PlateSegment[] { new(3, 'X'), new(2, '9'), new(2, 'X') };

			return new BasePlStencilImpl(prms);
		}, "PL_N09_aaa00aa");

		builder.RegisterStencil(() => {
			var prms = new PlStencilParameters();

			prms.Segments = new PlateSegment[] { new(3, 'X'), new(2, '9'), new(1, 'X'), new(1, '9') };

			return new BasePlStencilImpl(prms);
		}, "PL_N10_aaa00a0");

		builder.RegisterStencil(() => {
			var prms = new PlStencilParameters();

			// Same segment list as PL_N09, registered under a different key.
			prms.Segments = new PlateSegment[] { new(3, 'X'), new(2, '9'), new(2, 'X') };

			return new BasePlStencilImpl(prms);
		}, "PL_N11_aaa00aa");

		builder.RegisterStencil(() => {
			var prms = new PlStencilParameters();

			// One of three layouts here with eight positions (3 + 4 + 1). PL_N13 and PL_N15 are
			// the others; all the rest total seven.
			prms.Segments = new PlateSegment[] { new(3, 'X'), new(4, '9'), new(1, 'X') };

			return new BasePlStencilImpl(prms);
		}, "PL_N12_aaa0000a");

		builder.RegisterStencil(() => {
			var prms = new PlStencilParameters();

			prms.Segments = new PlateSegment[] { new(3, 'X'), new(5, '9') };

			return new BasePlStencilImpl(prms);
		}, "PL_N13_aaa00000");

		builder.RegisterStencil(() => {
			var prms = new PlStencilParameters();

			prms.Segments = new PlateSegment[] { new(2, 'X'), new(1, '9'), new(2, 'X'), new(2, '9') };

			return new BasePlStencilImpl(prms);
		}, "PL_N14_aa0aa00");

		builder.RegisterStencil(() => {
			var prms = new PlStencilParameters();

			prms.Segments = new PlateSegment[] { new(3, 'X'), new(3, '9'), new(2, 'X') };

			return new BasePlStencilImpl(prms);
		}, "PL_N15_aaa000aa");
	}
}
