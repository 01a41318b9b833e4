/*
 * Registers four plate stencils under string keys. Each one is a factory that, when invoked,
 * builds a new parameter object and stencil. The stencils differ only in their segments and the
 * two flags; every other setting keeps its default.
 */
using Dalledor;

namespace Recar2.Controls.Stencils; 

internal static class UaStencils {
	public static void Register(IStencilsRepositoryBuilder builder) {
		Verify.Argument.IsNotNull(builder);

		#region Register A1 plate

		// Keeps the strip and the flag, so the small flag sits on the strip, and lengths 2, 4, 2
		// select layout mode 1.
		builder.RegisterStencil(() => {
								UaStencilParameters std = new UaStencilParameters {
									Segments = new PlateSegment[] {
										new PlateSegment(2, 'X'), new PlateSegment(4, '9'),
										new PlateSegment(2, 'X')
									}
								}; //Стандартна нумерація АА 0000 АА

								return new UaStencilImpl(std);
								}, 
									"UA_N01_aa0000aa");
		
		#endregion
		
		#region Administration 
		
		// No strip while the flag stays on by default, so the big flag is drawn.
		builder.RegisterStencil(() => {
			UaStencilParameters administration = new UaStencilParameters {
				IsRegionBackground = false,
				Segments = new PlateSegment[] {
					new PlateSegment(2, '9'), new PlateSegment(3, '9'), new PlateSegment('-'),
					new PlateSegment(2, '9'), new PlateSegment(2, 'X')
				}
			}; //00-000-00-АА Адмінмаркування
			
			return new UaStencilImpl(administration);
		},
			"UA_N02_0000000aa");
		
		// The first segment has length 3, which matches no special mode, so every box uses the
		// default 15-unit step after offsetX 22.5.
		builder.RegisterStencil(() => {
			UaStencilParameters temporary = new UaStencilParameters {
				IsRegionBackground = false,
				IsUaFlagPresent = true,
				Segments = new PlateSegment[] {
					new PlateSegment(3, '9'), new PlateSegment('-'), new PlateSegment(2, '9'),
					new PlateSegment(2, 'X')
				}
			}; //000-00-АА Тимчасовий номер
			
			return new UaStencilImpl(temporary);
		},
			"UA_N03_00000aa");
		
		// With neither strip nor flag the text starts from offsetX 14.5, and lengths 1, 4, 2
		// select mode 4.
		builder.RegisterStencil(() => {
			UaStencilParameters temporary2 = new UaStencilParameters {
				IsRegionBackground = false,
				IsUaFlagPresent = false,
				Segments = new PlateSegment[] {
					new PlateSegment(1, 'X'), new PlateSegment(4, '9'), new PlateSegment(2, 'X')
				}
			}; //А 0000 АА Тимчасовий номер ЗСУ
			
			return new UaStencilImpl(temporary2);
		},
			"UA_N04_a0000aa");

		#endregion
	}
}
