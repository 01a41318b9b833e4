/*
 * Registers ten stencil factories with the builder, each under two keys whose tails spell the
 * layout with 0 for a digit and a for a letter. Every factory builds fresh default parameters with
 * a digit run, one letter and one or two digits. Keys without an underscore, with 3, 4 or 5
 * leading digits, create BaseMarStencilImpl; the underscored 4- and 5-digit keys create
 * TwoLinesMarStencil with the same segments.
 */
using Dalledor.Reflection;
using Dalledor;
using System;

namespace Recar2.Controls.Stencils {
	internal static class MarStencils {
		public static void Register(IStencilsRepositoryBuilder builder) {
			Verify.Argument.IsNotNull(builder, nameof(builder));
			//Single Line Plates
			builder.RegisterStencil(() => {
				var p = new MarStencilParameters();

				p.Segments = new[] {
								new PlateSegment(5, '9'),
								new PlateSegment(1, 'X'),
								new PlateSegment(1, '9'),
				};
				return new BaseMarStencilImpl(p);
			}, "MA_N01_00000a0", "LPR_MAROCCO_00000a0");
			builder.RegisterStencil(() => {
				var p = new MarStencilParameters();

				p.Segments = new[] {
								new PlateSegment(5, '9'),
								new PlateSegment(1, 'X'),
								new PlateSegment(2, '9'),
				};
				return new BaseMarStencilImpl(p);
			}, "MA_N02_00000a00", "LPR_MAROCCO_00000a00");

			builder.RegisterStencil(() => {
				var p = new MarStencilParameters();

				p.Segments = new[] {
								new PlateSegment(4, '9'),
								new PlateSegment(1, 'X'),
								new PlateSegment(1, '9'),
				};
				return new BaseMarStencilImpl(p);
			}, "MA_N03_0000a0", "LPR_MAROCCO_0000a0");
			builder.RegisterStencil(() => {
				var p = new MarStencilParameters();

				p.Segments = new[] {
								new PlateSegment(4, '9'),
								new PlateSegment(1, 'X'),
								new PlateSegment(2, '9'),
				};
				return new BaseMarStencilImpl(p);
			}, "MA_N04_0000a00", "LPR_MAROCCO_0000a00");

			//Two Line Plates
			builder.RegisterStencil(() => {
				var p = new MarStencilParameters();

				p.Segments = new[] {
								new PlateSegment(4, '9'),
								new PlateSegment(1, 'X'),
								new PlateSegment(1, '9'),
				};
				// Same segments as the "0000a0" stencil, handed to the two-line stencil instead.
				return new TwoLinesMarStencil(p);
			},"MA_N05_0000_a0", "LPR_MAROCCO_0000_a0");
			builder.RegisterStencil(() => {
				var p = new MarStencilParameters();

				p.Segments = new[] {
								new PlateSegment(4, '9'),
								new PlateSegment(1, 'X'),
								new PlateSegment(2, '9'),
				};
				return new TwoLinesMarStencil(p);
			}, "MA_N06_0000_a00", "LPR_MAROCCO_0000_a00");
			builder.RegisterStencil(() => {
				var p = new MarStencilParameters();

				p.Segments = new[] {
								new PlateSegment(5, '9'),
								new PlateSegment(1, 'X'),
								new PlateSegment(1, '9'),

				};
				return new TwoLinesMarStencil(p);
			}, "MA_N07_00000_a0", "LPR_MAROCCO_00000_a0");
			builder.RegisterStencil(() => {
				var p = new MarStencilParameters();

				p.Segments = new[] {
								new PlateSegment(5, '9'),
								new PlateSegment(1, 'X'),
								new PlateSegment(2, '9'),

				};
				return new TwoLinesMarStencil(p);
			}, "MA_N08_00000_a00", "LPR_MAROCCO_00000_a00");

			builder.RegisterStencil(() => {
				var p = new MarStencilParameters();

				p.Segments = new[] {
								new PlateSegment(3, '9'),
								new PlateSegment(1, 'X'),
								new PlateSegment(1, '9'),

				};
				// The leading run of three digits makes GetCharPositions pick align 3, placing the
				// letter at x 77 and the trailing digits from x 116.
				return new BaseMarStencilImpl(p);
			}, "MA_N09_000a0", "LPR_MAROCCO_000a0");
			builder.RegisterStencil(() => {
				var p = new MarStencilParameters();

				p.Segments = new[] {
								new PlateSegment(3, '9'),
								new PlateSegment(1, 'X'),
								new PlateSegment(2, '9'),

				};
				return new BaseMarStencilImpl(p);
			}, "MA_N10_000a00", "LPR_MAROCCO_000a00");
		}
	}
}
