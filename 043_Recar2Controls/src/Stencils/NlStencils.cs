/*
 * Registers the built-in plate stencils with the repository builder, each under a string key. Each
 * factory lambda builds a fresh NlStencilParameters, sets its segment pattern and any brush or
 * flag overrides, and returns a new stencil. Single-row layouts use NlStencilImpl. Two-row layouts
 * use TwoLinesNlStencil, whose constructor picks its row layout from the exact segment pattern
 * given here. Properties left unset keep the NlStencilParameters defaults.
 */
using System.Drawing.Drawing2D;
using Dalledor;
using Dalledor.Framework;

namespace Recar2.Controls.Stencils
{
	//файл-скелет для трафаретов "голландские" - неймспейс Recar2.Controls.Stencils, но трафарет NL внутренний (internal)
	internal static class NlStencils
	{
		/// <summary>
		/// Throws on a null builder before any registration. The 24 registrations follow, and each
		/// lambda builds a new instance every time it is invoked.
		/// </summary>
		public static void Register(IStencilsRepositoryBuilder builder)
		{
			Verify.Argument.IsNotNull(builder, nameof(builder));

			// Segments are read left to right: '9' slots take digits, 'X' slots take letters, and
			// '-' segments hold a separator. This pattern therefore asks for two digits, three
			// letters and one digit.
			builder.RegisterStencil(
				() =>
				{
					NlStencilParameters parameters = new NlStencilParameters();
					parameters.Segments = new[]
					{
						new PlateSegment(2, '9'),
						new PlateSegment('-'),
						new PlateSegment(3, 'X'),
						new PlateSegment('-'),
						new PlateSegment(1, '9')
					};

					return new NlStencilImpl(parameters);
				},
				"NL_N01_00aaa0"
			);

			builder.RegisterStencil(
				() =>
				{
					NlStencilParameters parameters = new NlStencilParameters();
					parameters.Segments = new[]
					{
						new PlateSegment(1, '9'),
						new PlateSegment('-'),
						new PlateSegment(3, 'X'),
						new PlateSegment('-'),
						new PlateSegment(2, '9')
					};

					return new NlStencilImpl(parameters);
				},
				"NL_N02_0aaa00"
			);

			builder.RegisterStencil(
				() =>
				{
					NlStencilParameters parameters = new NlStencilParameters();
					parameters.Segments = new[]
					{
						new PlateSegment(2, 'X'),
						new PlateSegment('-'),
						new PlateSegment(3, '9'),
						new PlateSegment('-'),
						new PlateSegment(1, 'X')
					};

					return new NlStencilImpl(parameters);
				},
				"NL_N03_aa000a"
			);

			builder.RegisterStencil(
				() =>
				{
					NlStencilParameters parameters = new NlStencilParameters();
					parameters.Segments = new[]
					{
						new PlateSegment(2, '9'),
						new PlateSegment('-'),
						new PlateSegment(2, 'X'),
						new PlateSegment('-'),
						new PlateSegment(2, 'X')
					};

					return new NlStencilImpl(parameters);
				},
				"NL_N04_00aaaa"
			);

			// Turns the flag strip on; registrations without this line keep the default.
			builder.RegisterStencil(
				() =>
				{
					NlStencilParameters parameters = new NlStencilParameters();
					parameters.IsEuFlagPresent = true;
					parameters.Segments = new[]
					{
						new PlateSegment(2, 'X'),
						new PlateSegment('-'),
						new PlateSegment(2, 'X'),
						new PlateSegment('-'),
						new PlateSegment(2, '9')
					};

					return new NlStencilImpl(parameters);
				},
				"NL_N05_aaaa00"
			);

			builder.RegisterStencil(
				() =>
				{
					NlStencilParameters parameters = new NlStencilParameters();
					parameters.BorderBrush = null;
					parameters.IsEuFlagPresent = false;
					parameters.Segments = new[]
					{
						new PlateSegment(2, 'X'),
						new PlateSegment('-'),
						new PlateSegment(2, '9'),
						new PlateSegment('-'),
						new PlateSegment(2, 'X')
					};

					return new NlStencilImpl(parameters);
				},
				"NL_N06_aa00aa"
			);

			// Overrides both colours, a dark blue background with white characters, and clears the
			// border brush.
			builder.RegisterStencil(
				() =>
				{
					NlStencilParameters parameters = new NlStencilParameters();
					parameters.BackgroundBrush = NlStencilParameters.DarkBlueBackgroundBrush;
					parameters.ForegroundBrush = NlStencilParameters.WhiteForegroundBrush;
					parameters.BorderBrush = null;
					parameters.IsEuFlagPresent = false;
					parameters.Segments = new[]
					{
						new PlateSegment(2, 'X'),
						new PlateSegment('-'),
						new PlateSegment(2, '9'),
						new PlateSegment('-'),
						new PlateSegment(2, '9')
					};

					return new NlStencilImpl(parameters);
				},
				"NL_N07_aa0000"
			);

			builder.RegisterStencil(
				() =>
				{
					NlStencilParameters parameters = new NlStencilParameters();
					parameters.Segments = new[]
					{
						new PlateSegment(1, 'X'),
						new PlateSegment('-'),
						new PlateSegment(2, '9'),
						new PlateSegment('-'),
						new PlateSegment(3, 'X')
					};

					return new NlStencilImpl(parameters);
				},
				"NL_N08_a00aaa"
			);

			builder.RegisterStencil(
				() =>
				{
					NlStencilParameters parameters = new NlStencilParameters();
					parameters.Segments = new[]
					{
						new PlateSegment(1, '9'),
						new PlateSegment('-'),
						new PlateSegment(2, 'X'),
						new PlateSegment('-'),
						new PlateSegment(3, '9')
					};

					return new NlStencilImpl(parameters);
				},
				"NL_N09_0aa000"
			);

			// Letters, letters, dash, digits is the first pattern TwoLinesNlStencil maps to
			// PlateType 11. The first pair goes on the top row and the rest on the bottom row.
			builder.RegisterStencil(
				() =>
				{
					NlStencilParameters parameters = new NlStencilParameters();
					parameters.Segments = new[]
					{
						new PlateSegment(2, 'X'),
						new PlateSegment(2, 'X'),
						new PlateSegment('-'),
						new PlateSegment(2, '9')
					};

					return new TwoLinesNlStencil(parameters);
				},
				"NL_N11_aa_aa00"
			);

			// This pattern maps to PlateType 12, which is laid out like type 11: the first segment
			// on top and the remaining segments on the bottom row.
			builder.RegisterStencil(
				() =>
				{
					NlStencilParameters parameters = new NlStencilParameters();
					parameters.Segments = new[]
					{
						new PlateSegment(2, 'X'),
						new PlateSegment(2, '9'),
						new PlateSegment('-'),
						new PlateSegment(2, 'X')
					};

					return new TwoLinesNlStencil(parameters);
				},
				"NL_N12_aa_00aa"
			);

			// Letter and digit segments may sit next to each other without a dash, as the final X
			// and 99 do here.
			builder.RegisterStencil(
				() =>
				{
					NlStencilParameters parameters = new NlStencilParameters();
					parameters.IsEuFlagPresent = false;
					parameters.BackgroundBrush = NlStencilParameters.WhiteForegroundBrush;
					parameters.Segments = new[]
					{
						new PlateSegment(3, 'X'),
						new PlateSegment('-'),
						new PlateSegment(1, 'X'),
						new PlateSegment(2, '9')
					};

					return new NlStencilImpl(parameters);
				},
				"NL_N13_aaaa00"
			);

			builder.RegisterStencil(
				() =>
				{
					NlStencilParameters parameters = new NlStencilParameters();
					parameters.IsEuFlagPresent = false;
					parameters.BackgroundBrush = NlStencilParameters.WhiteForegroundBrush;
					parameters.Segments = new[]
					{
						new PlateSegment(2, 'X'),
						new PlateSegment('-'),
						new PlateSegment(2, '9'),
						new PlateSegment('-'),
						new PlateSegment(2, '9')
					};

					return new NlStencilImpl(parameters);
				},
				"NL_N14_aa0000"
			);

			builder.RegisterStencil(
				() =>
				{
					NlStencilParameters parameters = new NlStencilParameters();
					parameters.IsEuFlagPresent = false;
					parameters.BackgroundBrush = NlStencilParameters.GreenBagroundBrush;
					parameters.Segments = new[]
					{
						new PlateSegment(2, '9'),
						new PlateSegment('-'),
						new PlateSegment(2, 'X'),
						new PlateSegment('-'),
						new PlateSegment(2, '9')
					};

					return new NlStencilImpl(parameters);
				},
				"NL_N15_aa0000"
			);

			builder.RegisterStencil(
				() =>
				{
					NlStencilParameters parameters = new NlStencilParameters();
					parameters.IsEuFlagPresent = false;
					parameters.BackgroundBrush = NlStencilParameters.WhiteForegroundBrush;
					parameters.Segments = new[]
					{
						new PlateSegment(1, '9'),
						new PlateSegment(2, 'X'),
						new PlateSegment('-'),
						new PlateSegment(1, 'X'),
						new PlateSegment(2, '9')
					};

					return new NlStencilImpl(parameters);
				},
				"NL_N16_0aaa00"
			);

			builder.RegisterStencil(
				() =>
				{
					NlStencilParameters parameters = new NlStencilParameters();
					parameters.IsEuFlagPresent = false;
					parameters.BackgroundBrush = NlStencilParameters.BlueBagroundBrush;
					parameters.Segments = new[]
					{
						new PlateSegment(2, '9'),
						new PlateSegment('-'),
						new PlateSegment(2, 'X'),
						new PlateSegment('-'),
						new PlateSegment(2, 'X')
					};

					return new NlStencilImpl(parameters);
				},
				"NL_N17_00aaaa"
			);

			// This pattern maps to PlateType 18, so the two-line stencil draws the hologram.
			// Setting a non-null border brush keeps the branch that draws that image active.
			builder.RegisterStencil(
				() =>
				{
					NlStencilParameters parameters = new NlStencilParameters();
					parameters.IsEuFlagPresent = false;
					parameters.BackgroundBrush = NlStencilParameters.SkyBagroundBrush;
					parameters.ForegroundBrush = NlStencilParameters.WhiteForegroundBrush;
					parameters.BorderBrush = NlStencilParameters.WhiteBorderBrush;
					parameters.Segments = new[]
					{
						new PlateSegment(2, 'X'),
						new PlateSegment(1, '9'),
						new PlateSegment(2, '9'),
						new PlateSegment(1, 'X')
					};

					return new TwoLinesNlStencil(parameters);
				},
				"NL_N18_aa0_00a"
			);

			// This pattern maps to PlateType 19, so the hologram is drawn if the default border
			// brush is non-null.
			builder.RegisterStencil(
				() =>
				{
					NlStencilParameters parameters = new NlStencilParameters();
					parameters.IsEuFlagPresent = false;
					parameters.BackgroundBrush = NlStencilParameters.YellowBackgroundBrush;
					parameters.Segments = new[]
					{
						new PlateSegment(2, '9'),
						new PlateSegment(1, 'X'),
						new PlateSegment(2, 'X'),
						new PlateSegment(1, '9')
					};

					return new TwoLinesNlStencil(parameters);
				},
				"NL_N19_00a_aa0"
			);

			// N20 through N24 all enable the flag strip.
			builder.RegisterStencil(
				() =>
				{
					NlStencilParameters parameters = new NlStencilParameters();
					parameters.IsEuFlagPresent = true;
					parameters.Segments = new[]
					{
						new PlateSegment(1, 'X'),
						new PlateSegment('-'),
						new PlateSegment(3, 'X'),
						new PlateSegment('-'),
						new PlateSegment(2, '9')
					};

					return new NlStencilImpl(parameters);
				},
				"NL_N20_a000aa"
			);

			builder.RegisterStencil(
				() =>
				{
					NlStencilParameters parameters = new NlStencilParameters();
					parameters.IsEuFlagPresent = true;
					parameters.Segments = new[]
					{
						new PlateSegment(2, 'X'),
						new PlateSegment('-'),
						new PlateSegment(2, '9'),
						new PlateSegment('-'),
						new PlateSegment(2, 'X')
					};

					return new NlStencilImpl(parameters);
				},
				"NL_N21_aa0000"
			);

			builder.RegisterStencil(
				() =>
				{
					NlStencilParameters parameters = new NlStencilParameters();
					parameters.IsEuFlagPresent = true;
					parameters.Segments = new[]
					{
						new PlateSegment(1, 'X'),
						new PlateSegment('-'),
						new PlateSegment(2, '9'),
						new PlateSegment('-'),
						new PlateSegment(3, 'X')
					};

					return new NlStencilImpl(parameters);
				},
				"NL_N22_a00aaa"
			);

			builder.RegisterStencil(
				() =>
				{
					NlStencilParameters parameters = new NlStencilParameters();
					parameters.IsEuFlagPresent = true;
					parameters.Segments = new[]
					{
						new PlateSegment(3, '9'),
						new PlateSegment('-'),
						new PlateSegment(2, 'X'),
						new PlateSegment('-'),
						new PlateSegment(1, '9')
					};

					return new NlStencilImpl(parameters);
				},
				"NL_N23_000aa0"
			);

			builder.RegisterStencil(
				() =>
				{
					NlStencilParameters parameters = new NlStencilParameters();
					parameters.IsEuFlagPresent = true;
					parameters.Segments = new[]
					{
						new PlateSegment(3, 'X'),
						new PlateSegment('-'),
						new PlateSegment(2, '9'),
						new PlateSegment('-'),
						new PlateSegment(1, 'X')
					};

					return new NlStencilImpl(parameters);
				},
				"NL_N24_aaa00a"
			);

			// Digits, letters, dash, letters matches the second PlateType 11 check, so this plate
			// uses the same two-row layout as N11.
			builder.RegisterStencil(
				() =>
				{
					NlStencilParameters parameters = new NlStencilParameters();
					parameters.Segments = new[]
					{
						new PlateSegment(2, '9'),
						new PlateSegment(2, 'X'),
						new PlateSegment('-'),
						new PlateSegment(2, 'X')
					};

					return new TwoLinesNlStencil(parameters);
				},
				"NL_N25_00_aaaa"
			);

		}
	}
}
