/*
 * Registers four AZ plate stencils with a repository builder, each under its own key. Each factory
 * builds fresh parameters and a new stencil every time it is called. Patterns with dash segments
 * use the one-line BaseAzStencilImpl, and one of them switches to the blue background with white
 * text and a white border. Patterns without dash segments use TwoLinesAzStencilImpl.
 */
namespace Recar2.Controls.Stencils;

internal static class AzStencils
{
	public static void Register(IStencilsRepositoryBuilder builder)
	{
		// Verify the parameters.
		Verify.Argument.IsNotNull(builder, nameof(builder));

		// Create the stencils.
		builder.RegisterStencil(() =>
		{
			AzStencilParameters parameters = new AzStencilParameters();
			// Two digits, two letters and three digits, with a dash segment between each group.
			parameters.Segments = new[] { new PlateSegment(2, '9'), new PlateSegment('-'), new PlateSegment(2, 'X'), new PlateSegment('-'), new PlateSegment(3, '9') };
			return new BaseAzStencilImpl(parameters);
		}, "AZ_N01_00aa000");

		builder.RegisterStencil(() =>
		{
			AzStencilParameters parameters = new AzStencilParameters();
			// The same groups with no dash segments, for the two-line stencil.
			parameters.Segments = new[] { new PlateSegment(2, '9'), new PlateSegment(2, 'X'), new PlateSegment(3, '9') };
			return new TwoLinesAzStencilImpl(parameters);
		}, "AZ_N02_00_aa000");

		builder.RegisterStencil(() =>
		{
			AzStencilParameters parameters = new AzStencilParameters();
			parameters.BackgroundBrush = AzStencilParameters.BlueBackgroundBrush;
			parameters.ForegroundBrush = AzStencilParameters.WhiteForegroundBrush;
			parameters.BorderBrush = AzStencilParameters.WhiteBorderBrush;
			parameters.Segments = new[] { new PlateSegment(2, '9'), new PlateSegment('-'), new PlateSegment(2, 'X'), new PlateSegment('-'), new PlateSegment(3, '9') };
			return new BaseAzStencilImpl(parameters);
		}, "AZ_N03_00aa000");

		builder.RegisterStencil(() =>
		{
			AzStencilParameters parameters = new AzStencilParameters();
			// The two-line layout again, but with a single letter between the digit groups.
			parameters.Segments = new[] { new PlateSegment(2, '9'), new PlateSegment(1, 'X'), new PlateSegment(3, '9') };
			return new TwoLinesAzStencilImpl(parameters);
		}, "AZ_N04_00_a000");
	}
}
