/*
 * Registers thirteen plate stencils with the builder, each as a factory lambda under a string key.
 * Every factory creates a fresh ByStencilParameters, sets only the brushes, flag type, letter size
 * or flag dock it overrides, assigns the ordered segment list and wraps the result in a new
 * stencil object, so each call yields an independent instance. The two keys whose suffix contains
 * an underscore use TwoLinesByStencilImpl, and all others use ByStencilImpl. In each key suffix,
 * '0' stands for a '9' slot and 'a' for an 'X' slot, and dash segments do not appear.
 */
using Dalledor.Verify;

namespace Recar2.Controls.Stencils
{
	internal static class ByStencils
	{
		/// <summary>
		/// Зарегистрировать репозиторий номерных трафаретов ГИБДД.
		/// </summary>
		/// <param name="builder">Строитель реестра трафаретов.</param>
		public static void Register(IStencilsRepositoryBuilder builder)
		{
			Verify.Argument.IsNotNull(builder, nameof(builder));
			builder.RegisterStencil(() => {
				var parameters = new ByStencilParameters {
					LetterSize = ByStencilParameters.DefaultSizeLetter
				};
				// Segment order is the left-to-right order of characters: PlateSegment(count,
				// type) repeats a '9' digit or 'X' letter slot, and the single-argument form is
				// used only for '-'.
				parameters.Segments =
				[
					new PlateSegment(4, '9'),
					new PlateSegment(2, 'X'),
					new PlateSegment('-'),
					new PlateSegment(1, '9'),
				];
				return new ByStencilImpl(parameters);
			}, "BY_N01_0000aa0");
			builder.RegisterStencil(() => {
				var parameters = new ByStencilParameters {
					LetterSize = ByStencilParameters.DefaultSizeLetter,
					FlagType = ByFlagType.IsTransit
				};
				parameters.Segments =
				[
					new PlateSegment(1, '9'),
					new PlateSegment(2, 'X'),
					new PlateSegment(4, '9')
				];
				return new ByStencilImpl(parameters);
			}, "BY_N02_0aa0000");
			builder.RegisterStencil(() => {
				var parameters = new ByStencilParameters {
					LetterSize = ByStencilParameters.DefaultSizeLetter
				};
				parameters.Segments =
				[
					new PlateSegment(2, 'X'),
					new PlateSegment(4, '9'),
					new PlateSegment('-'),
					new PlateSegment(1, '9')
				];
				return new ByStencilImpl(parameters);
			}, "BY_N03_aa00000");
			builder.RegisterStencil(() => {
				var parameters = new ByStencilParameters {
					LetterSize = ByStencilParameters.DefaultSizeLetter
				};
				parameters.Segments =
				[
					new PlateSegment(1, 'X'),
					new PlateSegment(4, '9'),
					new PlateSegment(1, 'X'),
					new PlateSegment('-'),
					new PlateSegment(1, '9')
				];
				return new ByStencilImpl(parameters);
			}, "BY_N04_a0000a0");
			// No LetterSize is set here, so the ByStencilParameters default stays in effect; the
			// same holds for N06, N08, N09 and N11 to N13.
			builder.RegisterStencil(() => {
				var parameters = new ByStencilParameters {
					FlagType = ByFlagType.None,
					BackgroundBrush = ByStencilParameters.YellowBackgroundBrush
				};
				parameters.Segments =
				[
					new PlateSegment(1, '9'),
					new PlateSegment(3, 'X'),
					new PlateSegment(4, '9')
				];
				return new ByStencilImpl(parameters);
			}, "BY_N05_0aaa0000");
			// Red text and border with no background override; N09 uses the same colours with
			// three letters instead of two.
			builder.RegisterStencil(() => {
				var parameters = new ByStencilParameters {
					FlagType = ByFlagType.IsLegalAndPhysicalPersonOld,
					ForegroundBrush = ByStencilParameters.RedForegroundBrush,
					BorderBrush = ByStencilParameters.RedBorderBrush
				};
				parameters.Segments =
				[
					new PlateSegment(4, '9'),
					new PlateSegment(2, 'X')
				];
				return new ByStencilImpl(parameters);
			}, "BY_N06_0000aa");
			builder.RegisterStencil(() => {
				// This segment order is one of only two that TwoLinesByStencilImpl lays out, and
				// Bottom selects the flag path and image placed in the lower half.
				var parameters = new ByStencilParameters {
					LetterSize = ByStencilParameters.DefaultSizeLetter,
					FlagDockStyle = TwoLineFlagDockStyle.Bottom
				};
				parameters.Segments =
				[
					new PlateSegment(4, '9'),
					new PlateSegment(2, 'X'),
					new PlateSegment('-'),
					new PlateSegment(1, '9')
				];
				return new TwoLinesByStencilImpl(parameters);
			}, "BY_N07_0000_aa0");
			// N05 and N08 are the yellow-background stencils, and N08 also switches text and
			// border to black.
			builder.RegisterStencil(() => {
				var parameters = new ByStencilParameters {
					FlagType = ByFlagType.None,
					ForegroundBrush = ByStencilParameters.BlackForegroundBrush,
					BorderBrush = ByStencilParameters.BlackBorderBrush,
					BackgroundBrush = ByStencilParameters.YellowBackgroundBrush
				};
				parameters.Segments =
				[
					new PlateSegment(2, 'X'),
					new PlateSegment(4, '9')
				];
				return new ByStencilImpl(parameters);
			}, "BY_N08_aa0000");

			builder.RegisterStencil(() => {
				var parameters = new ByStencilParameters {
					FlagType = ByFlagType.IsLegalAndPhysicalPersonNew,
					ForegroundBrush = ByStencilParameters.RedForegroundBrush,
					BorderBrush = ByStencilParameters.RedBorderBrush
				};
				parameters.Segments =
				[
					new PlateSegment(4, '9'),
					new PlateSegment(3, 'X')
				];
				return new ByStencilImpl(parameters);
			}, "BY_N09_0000aaa");
			builder.RegisterStencil(() => {
				var parameters = new ByStencilParameters() {
					LetterSize = ByStencilParameters.DefaultSizeLetter
				};
				// Top docking places the flag in the upper half; letters, dash, digit, then four
				// digits is the second layout TwoLinesByStencilImpl recognizes, and it puts the
				// four digits on the second line.
				parameters.FlagDockStyle = TwoLineFlagDockStyle.Top;
				parameters.Segments =
				[
					new PlateSegment(2, 'X'),
					new PlateSegment('-'),
					new PlateSegment(1, '9'),
					new PlateSegment(4, '9')
				];
				return new TwoLinesByStencilImpl(parameters);
			}, "BY_N10_aa0_0000");
			builder.RegisterStencil(() => {
				// N11 and N13 are the only stencils with a red background and white text.
				var parameters = new ByStencilParameters {
					FlagType = ByFlagType.None,
					BackgroundBrush = ByStencilParameters.RedBackgroundBrush,
					ForegroundBrush = ByStencilParameters.WhiteForegroundBrush,
					BorderBrush = ByStencilParameters.WhiteBorderBrush
				};
				parameters.Segments =
				[
					new PlateSegment(2, 'X'),
					new PlateSegment(4, '9'),
					new PlateSegment('-'),
					new PlateSegment(1, '9')
				];
				return new ByStencilImpl(parameters);
			}, "BY_N11_aa00000");
			builder.RegisterStencil(() => {
				var parameters = new ByStencilParameters {
					ForegroundBrush = ByStencilParameters.RedForegroundBrush,
					BorderBrush = ByStencilParameters.RedBorderBrush,
					FlagType = ByFlagType.None
				};
				parameters.Segments =
				[
					new PlateSegment(2, 'X'),
					new PlateSegment(4, '9')
				];
				return new ByStencilImpl(parameters);
			}, "BY_N12_aa0000");
			builder.RegisterStencil(() => {
				var parameters = new ByStencilParameters {
					ForegroundBrush = ByStencilParameters.WhiteForegroundBrush,
					BackgroundBrush = ByStencilParameters.RedBackgroundBrush,
					BorderBrush = ByStencilParameters.WhiteForegroundBrush,
					FlagType = ByFlagType.None
				};
				parameters.Segments =
				[
					new PlateSegment(4, '9'),
					new PlateSegment(2, 'X'),
				];
				return new ByStencilImpl(parameters);
			}, "BY_N13_0000aa");
		}
	}
}
