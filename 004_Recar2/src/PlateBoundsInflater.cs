/*
 * Grows a plate rectangle about its centre by the provider's factors and clips it to the image;
 * when disabled it only clips, and an empty plate yields an empty rectangle. Parameters are read
 * from the provider on every call, so a change applies to the next call.
 */
using System.Linq;
using Dalledor;
using Dalledor.AppServices;
using Dalledor.Primitives;
using Dalledor.Verify;

namespace Recar2
{
	public sealed class PlateBoundsInflater : IPlateBoundsInflater
	{
		[NotNull]
		private IParametersProvider<PlateBoundsInflaterParameters> ParametersProvider
		{
			get;
			set;
		}

		public PlateBoundsInflater(IParametersProvider<PlateBoundsInflaterParameters> parametersProvider)
		{
			Argument.IsNotNull(parametersProvider, "parametersProvider");
			this.ParametersProvider = parametersProvider;
		}

		public Rectangle InflateRectangle(Rectangle plateBounds, Rectangle imageBounds)
		{
			if (plateBounds.IsEmpty)
			{
				return Rectangle.Empty;
			}

			if (!this.ParametersProvider.Parameters.IsEnabled)
			{
				return Rectangle.Intersect(plateBounds, imageBounds);
			}

			int scaledWidth = (int)(this.ParametersProvider.Parameters.HorizontalFactor * plateBounds.Width);
			int scaledHeight = (int)(this.ParametersProvider.Parameters.VerticalFactor * plateBounds.Height);
			// Width 100 with factor 1.2 gives 120 and a delta of 10, so the left edge moves 10
			// left; a factor below 1 gives a negative delta and shrinks the box. The casts and the
			// halving truncate toward zero.
			int deltaX = ((scaledWidth - plateBounds.Width) / 2);
			int deltaY = ((scaledHeight - plateBounds.Height) / 2);

			Point scaledLocation = new Point(plateBounds.Location.X - deltaX, plateBounds.Location.Y - deltaY);
			return Rectangle.Intersect(new Rectangle(scaledLocation, new Size(scaledWidth, scaledHeight)), imageBounds);
		}
	}
}
