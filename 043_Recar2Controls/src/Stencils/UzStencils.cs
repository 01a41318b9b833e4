
/*
 * Registers nine plate layouts, each as a factory that builds a new stencil from a fresh
 * parameters object. Colours are taken from the shared brushes on the parameters class. This
 * matters because the stencil picks its plate type from the segment list and, for two identical
 * layouts, from which background instance is passed. Any setting left out keeps the parameters'
 * defaults: a white background that becomes a gradient, a black border and black text, no region
 * line and no flag.
 */
namespace Recar2.Controls.Stencils
{
	internal static class UzStencils
	{
		public static void Register(IStencilsRepositoryBuilder builder)
		{
			// A null builder is rejected before any layout is registered.
			Dalledor.Verify.Argument.IsNotNull(builder, nameof(builder));

			// The layout matches type 1, so the two leading digits are drawn small on the left
			// block of the region line. The explicit PlateType is replaced by the derived value
			// during construction.
			builder.RegisterStencil(() =>
				new UzStencilImpl(new UzStencilParameters
				{
					FlagType = UzFlagType.IsUzFlag,
					IsRegionLine = true, // Через чёрточку, одна строка
					PlateType = 1, // Для легкового транспорта, длиннный
					Segments = new[]
					{
						new PlateSegment(2, '9'),
						new PlateSegment(1, 'X'),
						new PlateSegment(3, '9'),
						new PlateSegment(2, 'X')
					}
				}), new[] { "UZ_N01_00a000aa" });

			// This layout matches type 2, which also draws its two leading digits small on the
			// left block.
			builder.RegisterStencil(() =>
				new UzStencilImpl(new UzStencilParameters
				{
					FlagType = UzFlagType.IsUzFlag,
					IsRegionLine = true, // Через чёрточку, одна строка
					Segments = new[]
					{
						new PlateSegment(2, '9'),
						new PlateSegment(3, '9'),
						new PlateSegment(3, 'X')
					}
				}), new[] { "UZ_N02_00000aaa" });

			// With the same segments as the yellow layout below, this one becomes type 3 only
			// because the background is the shared green brush.
			builder.RegisterStencil(() =>
				new UzStencilImpl(new UzStencilParameters
				{
					BackgroundBrush = UzStencilParameters.GreenBackgroundBrush,
					BorderBrush = UzStencilParameters.WhiteBorderBrush,
					ForegroundBrush = UzStencilParameters.WhiteForegroundBrush,
					IsRegionLine = true, // Через чёрточку, одна строка
					Segments = new[]
					{
						new PlateSegment(2, '9'),
						new PlateSegment(1, 'X'),
						new PlateSegment(6, '9')
					}
				}), new[] { "UZ_N03_00a000000" });

			// No region line is set, so a single purple main block is drawn and the layout is
			// placed as type 4.
			builder.RegisterStencil(() =>
				new UzStencilImpl(new UzStencilParameters
				{
					BackgroundBrush = UzStencilParameters.PurpleBackgroundBrush,
					BorderBrush = UzStencilParameters.WhiteBorderBrush,
					ForegroundBrush = UzStencilParameters.WhiteForegroundBrush,
					Segments = new[]
					{
						new PlateSegment(2, 'X'),
						new PlateSegment(4, '9')
					}
				}), new[] { "UZ_N04_aa0000" });

			// The yellow background makes this layout type 6, and its border and text stay at the
			// black defaults.
			builder.RegisterStencil(() =>
				new UzStencilImpl(new UzStencilParameters
				{
					BackgroundBrush = UzStencilParameters.YellowBackgroundBrush,
					IsRegionLine = true, // Через чёрточку, одна строка
					Segments = new[]
					{
						new PlateSegment(2, '9'),
						new PlateSegment(1, 'X'),
						new PlateSegment(6, '9')
					}
				}), new[] { "UZ_N06_00a000000" });

			// This layout matches type 7; the dash comes from the layout itself, so entered text
			// needs no dash.
			builder.RegisterStencil(() =>
				new UzStencilImpl(new UzStencilParameters
				{
					BackgroundBrush = UzStencilParameters.GreenBackgroundBrush,
					BorderBrush = UzStencilParameters.WhiteBorderBrush,
					ForegroundBrush = UzStencilParameters.WhiteForegroundBrush,
					Segments = new[]
					{
						new PlateSegment(3, 'X'),
						new PlateSegment(2, '9'),
						new PlateSegment('-'),
						new PlateSegment(2, '9')
					}
				}), new[] { "UZ_N07_aaa0000" });

			// Everything is left at the defaults, and the layout is type 8, whose first two
			// characters are drawn in blue.
			builder.RegisterStencil(() =>
				new UzStencilImpl(new UzStencilParameters
				{
					Segments = new[]
					{
						new PlateSegment(2, '9'),
						new PlateSegment(2, 'X'),
						new PlateSegment(3, '9')
					}
				}), new[] { "UZ_N08_00aa000" });

			// This layout is type 9, so like type 8 its first two characters are drawn in blue,
			// here on a region-line plate.
			builder.RegisterStencil(() =>
				new UzStencilImpl(new UzStencilParameters
				{
					IsRegionLine = true, // Через чёрточку, одна строка
					Segments = new[]
					{
						new PlateSegment(2, '9'),
						new PlateSegment(1, 'X'),
						new PlateSegment(4, '9')
					}
				}), new[] { "UZ_N09_00a0000" });

			// This layout matches type 10, and no flag is drawn because FlagType stays at its
			// default.
			builder.RegisterStencil(() =>
				new UzStencilImpl(new UzStencilParameters
				{
					BackgroundBrush = UzStencilParameters.BlueBackgroundBrush,
					BorderBrush = UzStencilParameters.WhiteBorderBrush,
					ForegroundBrush = UzStencilParameters.WhiteForegroundBrush,
					Segments = new[]
					{
						new PlateSegment(1, 'X'),
						new PlateSegment(2, '9'),
						new PlateSegment('-'),
						new PlateSegment(2, '9')
					}
				}), new[] { "UZ_N10_a0000" });
		}
	}
}
