/*
 * Registers six Armenian plate stencils with the repository builder, each under its own string
 * key. Each registration passes a factory that fills an AmStencilParameters and wraps it in a
 * stencil implementation. The stencils differ in segment layout (digit runs '9', letter runs 'X'),
 * hologram flag, colours, and whether the one-line or two-line implementation draws them.
 */
using Dalledor;
using Dalledor.Verify;
using Recar2.Controls.Stencils;

namespace Recar2.Controls.Stencils
{
	/// <summary>
	/// Классы шаблонов контроля автомобильных номерных знаков Армении.
	/// </summary>
	internal static class AmStencils
	{
		#region Methods

		/// <summary>
		/// Регистрация шаблонов контроля автомобильных номерных знаков Армении.
		/// </summary>
		public static void Register(IStencilsRepositoryBuilder builder)
		{
			Argument.IsNotNull(builder, nameof(builder));

			// The builder receives a factory rather than an instance, so a fresh parameters object
			// and stencil are built whenever the factory is invoked. The pattern at the end of
			// each key mirrors the segments, with 0 for a digit and a for a letter.
			builder.RegisterStencil(() =>
			{
				// Only FlagType and Segments are set here, so colours and letter size keep the
				// constructor defaults: white background, black foreground and border.
				var p = new AmStencilParameters
				{
					FlagType = AmFlagType.AmOldHologram,
					Segments = new[]
					{
						new PlateSegment(3, '9'),
						new PlateSegment(2, 'X'),
						new PlateSegment(2, '9')
					}
				};
				return new AmStencilImpl(p);
			}, "AM_N01_000aa00");

			builder.RegisterStencil(() =>
			{
				var p = new AmStencilParameters
				{
					FlagType = AmFlagType.AmNewHologram,
					Segments = new[]
					{
						new PlateSegment(3, '9'),
						new PlateSegment(2, 'X'),
						new PlateSegment(2, '9')
					}
				};
				return new AmStencilImpl(p);
			}, "AM_N02_000aa00");

			builder.RegisterStencil(() =>
			{
				var p = new AmStencilParameters
				{
					FlagType = AmFlagType.AmOldHologram,
					Segments = new[]
					{
						new PlateSegment(2, '9'),
						new PlateSegment(2, 'X'),
						new PlateSegment(3, '9')
					}
				};
				return new AmStencilImpl(p);
			}, "AM_N03_00aa000");

			builder.RegisterStencil(() =>
			{
				var p = new AmStencilParameters
				{
					FlagType = AmFlagType.AmNewHologram,
					Segments = new[]
					{
						new PlateSegment(2, '9'),
						new PlateSegment(2, 'X'),
						new PlateSegment(3, '9')
					}
				};
				return new AmStencilImpl(p);
			}, "AM_N04_00aa000");

			// The only stencil here that overrides the default colours. It sets no FlagType, so it
			// keeps AmFlagType.None from the constructor.
			builder.RegisterStencil(() =>
			{
				var p = new AmStencilParameters()
				{
					BackgroundBrush = AmStencilParameters.RedBackgroundBrush,
					BorderBrush = AmStencilParameters.WhiteBorderBrush,
					ForegroundBrush = AmStencilParameters.WhiteForegroundBrush,
					Segments = new PlateSegment[]
					{
						new PlateSegment(2, '9'),
						new PlateSegment(1, 'X'),
						new PlateSegment(3, '9'),
						new PlateSegment(2, 'X'),
					},
				};
				return new AmStencilImpl(p);
			}, "AM_N05_00a000aa");

			builder.RegisterStencil(() =>
            {
                var p = new AmStencilParameters
                {
                    FlagType = AmFlagType.AmNewHologram,
                    Segments = new[]
                    {
                        new PlateSegment(2, '9'),
                        new PlateSegment(2, 'X'),
                        new PlateSegment(3, '9')
                    }
                };
                // Same parameters as the AM_N04 stencil, but drawn by the two-line implementation.
                return new TwoLinesAmStencilImpl(p);
            }, "AM_N06_00aa_000");
        }
        #endregion
	}
}
