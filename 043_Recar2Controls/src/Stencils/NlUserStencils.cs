/*
 * Registers two user stencils. Both are single-row NlStencilImpl plates with no flag, a background
 * taken from WhiteBorderBrush and black characters. They differ only in how many digits follow the
 * three letters.
 */
using System.Drawing.Drawing2D;
using Dalledor;
using Dalledor.Framework;

namespace Recar2.Controls.Stencils
{
	//файл-скелет для пользовательских трафаретов "голландские" - неймспейс Recar2.Controls.Stencils, но трафарет NL внутренний (internal)
	internal static class NlUserStencils
	{
		public static void Register(IStencilsRepositoryBuilder builder)
		{
			Verify.Argument.IsNotNull(builder, nameof(builder));

			// There is no dash segment, so the three letters and four digits run together as seven
			// slots.
			builder.RegisterStencil(
				() =>
				{
					NlStencilParameters parameters = new NlStencilParameters();
					parameters.IsEuFlagPresent = false;
					parameters.BackgroundBrush = NlStencilParameters.WhiteBorderBrush;
					parameters.ForegroundBrush = NlStencilParameters.BlackForegroundBrush;
					parameters.Segments = new[]
					{
						new PlateSegment(3, 'X'),
						new PlateSegment(4, '9')
					};

					return new NlStencilImpl(parameters);
				},
				"NL_USER_N01_aaa0000"
			);

			// Same as the previous registration but with three digits, giving six slots.
			builder.RegisterStencil(
				() =>
				{
					NlStencilParameters parameters = new NlStencilParameters();
					parameters.IsEuFlagPresent = false;
					parameters.BackgroundBrush = NlStencilParameters.WhiteBorderBrush;
					parameters.ForegroundBrush = NlStencilParameters.BlackForegroundBrush;
					parameters.Segments = new[]
					{
						new PlateSegment(3, 'X'),
						new PlateSegment(3, '9')
					};

					return new NlStencilImpl(parameters);
				},
				"NL_USER_N02_aaa000"
			);

		}
	}
}
