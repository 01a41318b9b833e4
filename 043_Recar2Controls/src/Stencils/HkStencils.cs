/*
 * Registers Hong Kong plate stencils with a stencils repository builder. Each RegisterStencil call
 * pairs a factory lambda with one or more names. The lambda builds a new HkStencilParameters with
 * the yellow background brush taken from KrStencilParameters and a layout of letter segments ('X')
 * followed by digit segments ('9'). It then wraps the parameters in either BaseHkStencilImpl or
 * TwoLinesHkStencilImpl. Many names share an identical layout and class, differing only in the key
 * they are registered under.
 */
using System.Drawing.Drawing2D;
using Dalledor;
using Recar2.Controls.Stencils;

namespace Recar2.Controls.Stencils;

/// <summary>
/// Представляет трафареты для гонконгских номеров.
/// </summary>
internal static class HkStencils {
	/// <summary>
	/// Выполняет регистрацию для репозитория трафаретов.
	/// </summary>
	/// <param name="builder">Построитель для репозитория трафаретов.</param>
	public static void Register(IStencilsRepositoryBuilder builder) {
		Verify.Argument.IsNotNull(builder, nameof(builder));

		builder.RegisterStencil(() => {
			// The parameters are created inside the lambda, so each stencil the factory returns
			// gets its own parameters object and its own Segments array.
			var param = new HkStencilParameters {
				BackgroundBrush = KrStencilParameters.YellowBackgroundBrush,
				Segments = new[] {
					new PlateSegment(2, 'X'), new PlateSegment(4, '9')
				}
			};
			// Every name passed after the lambda, here "HK_N01_aa0000" and "LPR_HONKONG_aa0000",
			// is registered to this same factory.
			return new BaseHkStencilImpl(param);
		}, "HK_N01_aa0000", "LPR_HONKONG_aa0000");

		builder.RegisterStencil(() => {
			var param = new HkStencilParameters {
				BackgroundBrush = KrStencilParameters.YellowBackgroundBrush,
				Segments = new[] {
					new PlateSegment(2, 'X'), new PlateSegment(4, '9')
				}
			};
			// With segments 2X+4·9, TwoLinesHkStencilImpl sets PlateType 2. The two letters go on
			// the first line at x = 5.5*8 + 15*i (44, 59), and the four digits go on the second
			// line at x = 5.5*5 + 16*i (27.5, 43.5, 59.5, 75.5). The SamplePlate built from these
			// segments is "XX9999".
			return new TwoLinesHkStencilImpl(param);
		}, "HK_N02_aa_0000", "LPR_HONKONG_aa_0000");

		// Второй тип
		builder.RegisterStencil(() => {
			// The registrations in this group repeat the 2X+4·9 two-line setup exactly, so they
			// draw and validate identically and differ only by registered name.
			var param = new HkStencilParameters {
				BackgroundBrush = KrStencilParameters.YellowBackgroundBrush,
				Segments = new[] {
					new PlateSegment(2, 'X'), new PlateSegment(4, '9')
				}
			};
			return new TwoLinesHkStencilImpl(param);
		}, "HK_N02_aa_1000");

		builder.RegisterStencil(() => {
			var param = new HkStencilParameters {
				BackgroundBrush = KrStencilParameters.YellowBackgroundBrush,
				Segments = new[] {
					new PlateSegment(2, 'X'), new PlateSegment(4, '9')
				}
			};
			return new TwoLinesHkStencilImpl(param);
		}, "HK_N02_aa_0100");

		builder.RegisterStencil(() => {
			var param = new HkStencilParameters {
				BackgroundBrush = KrStencilParameters.YellowBackgroundBrush,
				Segments = new[] {
					new PlateSegment(2, 'X'), new PlateSegment(4, '9')
				}
			};
			return new TwoLinesHkStencilImpl(param);
		}, "HK_N02_aa_0010");

		builder.RegisterStencil(() => {
			var param = new HkStencilParameters {
				BackgroundBrush = KrStencilParameters.YellowBackgroundBrush,
				Segments = new[] {
					new PlateSegment(2, 'X'), new PlateSegment(4, '9')
				}
			};
			return new TwoLinesHkStencilImpl(param);
		}, "HK_N02_aa_0001");

		builder.RegisterStencil(() => {
			var param = new HkStencilParameters {
				BackgroundBrush = KrStencilParameters.YellowBackgroundBrush,
				Segments = new[] {
					new PlateSegment(2, 'X'), new PlateSegment(4, '9')
				}
			};
			return new TwoLinesHkStencilImpl(param);
		}, "HK_N02_aa_1100");

		builder.RegisterStencil(() => {
			var param = new HkStencilParameters {
				BackgroundBrush = KrStencilParameters.YellowBackgroundBrush,
				Segments = new[] {
					new PlateSegment(2, 'X'), new PlateSegment(4, '9')
				}
			};
			return new TwoLinesHkStencilImpl(param);
		}, "HK_N02_aa_1001");
		// !Второй тип

		// Третий тип
		builder.RegisterStencil(() => {
			// Three digits make TwoLinesHkStencilImpl choose PlateType 3, which moves the second
			// line to start at x = 5.5*6 = 33, then 49 and 65.
			var param = new HkStencilParameters {
				BackgroundBrush = KrStencilParameters.YellowBackgroundBrush,
				Segments = new[] {
					new PlateSegment(2, 'X'), new PlateSegment(3, '9')
				}
			};
			return new TwoLinesHkStencilImpl(param);
		}, "HK_N03_aa_000", "LPR_HONKONG_aa_000");

		builder.RegisterStencil(() => {
			var param = new HkStencilParameters {
				BackgroundBrush = KrStencilParameters.YellowBackgroundBrush,
				Segments = new[] {
					new PlateSegment(2, 'X'), new PlateSegment(3, '9')
				}
			};
			return new TwoLinesHkStencilImpl(param);
		}, "HK_N03_aa_100");

		builder.RegisterStencil(() => {
			var param = new HkStencilParameters {
				BackgroundBrush = KrStencilParameters.YellowBackgroundBrush,
				Segments = new[] {
					new PlateSegment(2, 'X'), new PlateSegment(3, '9')
				}
			};
			return new TwoLinesHkStencilImpl(param);
		}, "HK_N03_aa_010");

		builder.RegisterStencil(() => {
			var param = new HkStencilParameters {
				BackgroundBrush = KrStencilParameters.YellowBackgroundBrush,
				Segments = new[] {
					new PlateSegment(2, 'X'), new PlateSegment(3, '9')
				}
			};
			return new TwoLinesHkStencilImpl(param);
		}, "HK_N03_aa_001");

		builder.RegisterStencil(() => {
			var param = new HkStencilParameters {
				BackgroundBrush = KrStencilParameters.YellowBackgroundBrush,
				Segments = new[] {
					new PlateSegment(2, 'X'), new PlateSegment(3, '9')
				}
			};
			// This "_v2" name gets the same segments and class as "HK_N03_aa_000"; only the key
			// tells them apart.
			return new TwoLinesHkStencilImpl(param);
		}, "HK_N03_aa_000_v2");

		builder.RegisterStencil(() => {
			var param = new HkStencilParameters {
				BackgroundBrush = KrStencilParameters.YellowBackgroundBrush,
				Segments = new[] {
					new PlateSegment(2, 'X'), new PlateSegment(3, '9')
				}
			};
			return new TwoLinesHkStencilImpl(param);
		}, "HK_N03_aa_110");

		builder.RegisterStencil(() => {
			var param = new HkStencilParameters {
				BackgroundBrush = KrStencilParameters.YellowBackgroundBrush,
				Segments = new[] {
					new PlateSegment(2, 'X'), new PlateSegment(3, '9')
				}
			};
			return new TwoLinesHkStencilImpl(param);
		}, "HK_N03_aa_100_v2");
		// !Третий тип

		// Четвертый тип
		builder.RegisterStencil(() => {
			// Two digits give PlateType 4, so the second line starts at x = 5.5*7.5 = 41.25 and
			// then 57.25.
			var param = new HkStencilParameters {
				BackgroundBrush = KrStencilParameters.YellowBackgroundBrush,
				Segments = new[] {
					new PlateSegment(2, 'X'), new PlateSegment(2, '9')
				}
			};
			return new TwoLinesHkStencilImpl(param);
		}, "HK_N04_aa_00", "LPR_HONKONG_aa_00");
		// !Четвертый тип

		// Пятый тип
		builder.RegisterStencil(() => {
			// These are the same 2X+3·9 segments as the third group, but they are handed to
			// BaseHkStencilImpl rather than the two-line class.
			var param = new HkStencilParameters {
				BackgroundBrush = KrStencilParameters.YellowBackgroundBrush,
				Segments = new[] {
					new PlateSegment(2, 'X'), new PlateSegment(3, '9')
				}
			};
			return new BaseHkStencilImpl(param);
		}, "HK_N05_aa000", "LPR_HONKONG_aa000");
		// !Пятый тип

		// Шестой тип
		builder.RegisterStencil(() => {
			// One letter followed by three digits; this is the only layout in this method that
			// does not begin with two letters.
			var param = new HkStencilParameters {
				BackgroundBrush = KrStencilParameters.YellowBackgroundBrush,
				Segments = new[] {
					new PlateSegment(1, 'X'), new PlateSegment(3, '9')
				}
			};
			return new BaseHkStencilImpl(param);
		}, "HK_N06_a000", "LPR_HONKONG_a000");
		// !Шестой тип
	}
}
