/*
 * Registers EU plate stencils with a builder, pairing each factory with the names it serves. Every
 * factory builds default EUStencilParameters (white background, black text and border, flag on)
 * and adds its own segment pattern.
 */
using Dalledor;

namespace Recar2.Controls.Stencils
{
	/// <summary>
	/// Stencils factory for EU plates
	/// </summary>
	internal static class EUStencils
    {
        /// <summary>
        /// Registers stencils
        /// </summary>
        /// <param name="builder">Builder</param>
        public static void Register(IStencilsRepositoryBuilder builder)
        {
            Verify.Argument.IsNotNull(builder, nameof(builder));

			#region Normal plates
       
			// Standard EU 1 line plate
			builder.RegisterStencil(() =>
			{
				// One run of nine digits: the mask is "999999999", and EUStencilImpl.Validate
				// accepts only nine-character strings of digits or '#'.
				EUStencilParameters parameters = new EUStencilParameters()
				{
					Segments = new[]
					{
						new PlateSegment(9, '9')
					}
				};
                
				return new EUStencilImpl(parameters);
			}, "LPR_EU_X", "LPR_EU_1L3", "LPR_EU_1L4", "LPR_EU_1L5", "LPR_EU_1L6", "LPR_EU_1L7", "LPR_EU_1L8", "LPR_EU_1L9");

			// Standard EU 2 line plate
			builder.RegisterStencil(() =>
			{
				// Two runs of digits; the three two-line registrations differ only in the length
				// of the first run, which is 2, 3 or 4, while the second run is always 5.
				EUStencilParameters parameters = new EUStencilParameters()
				{
					Segments = new[]
					{
						new PlateSegment(2, '9'),
						new PlateSegment(5, '9')
					}
				};
				return new TwoLinesEUStencil(parameters);
			}, "LPR_EU_XX_X", "LPR_EU_2L22", "LPR_EU_2L23", "LPR_EU_2L24", "LPR_EU_2L25");

			builder.RegisterStencil(() =>
			{
				EUStencilParameters parameters = new EUStencilParameters()
				{
					Segments = new[]
					{
						new PlateSegment(3, '9'),
						new PlateSegment(5, '9')
					}
				};
				return new TwoLinesEUStencil(parameters);
			}, "LPR_EU_XXX_X", "LPR_EU_2L32", "LPR_EU_2L33", "LPR_EU_2L34", "LPR_EU_2L35");

			builder.RegisterStencil(() =>
			{
				EUStencilParameters parameters = new EUStencilParameters()
				{
					Segments = new[]
					{
						new PlateSegment(4, '9'),
						new PlateSegment(5, '9')
					}
				};
				return new TwoLinesEUStencil(parameters);
			}, "LPR_EU_XXXX_X", "LPR_EU_2L42", "LPR_EU_2L43", "LPR_EU_2L44", "LPR_EU_2L45");


			#endregion // Normal plates
		}
    }
}
