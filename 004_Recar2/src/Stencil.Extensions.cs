/*
 * Renders a stencil's sample number into a new bitmap of the requested size by configuring a
 * PlateImage control and painting it onto the whole bitmap with GDI+.
 */
using Dalledor;
using Recar2.Controls;
using Recar2.Core;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Recar2
{
	/// <summary>
	/// Расширения для Stencil.
	/// </summary>
	public static class CoreExtensions
	{
		/// <summary>
		/// Получить образец шаблона.
		/// </summary>
		/// <param name="stencil">Шаблон.</param>
		/// <param name="width">Ширина изображения.</param>
		/// <param name="height">Высота изображения.</param>
		/// <param name="backColor">Цвет заливки фона изображения.</param>
		/// <param name="opacity">Непрозрачность изображения.</param>
		public static Image GetSampleImage(this StencilInfo stencil, int width, int height, Color backColor = default(Color), float opacity = 1f)
		{
			Verify.Argument.IsNotNull(stencil, nameof(stencil));

			using (var plateImage = new PlateImage())
			{
				plateImage.IsAutoResolveStencil = false;
				plateImage.StencilId = stencil.Id;
				plateImage.Number = stencil.Description.Sample;
				// Color.Empty, the parameter default, becomes Transparent, so calling without a
				// color leaves the background see-through.
				plateImage.BackColor = backColor == default(Color) ? Color.Transparent : backColor;
				plateImage.Opacity = opacity;

				// The bitmap is not disposed here; the caller owns the returned image.
				// Non-positive sizes make this constructor throw.
				var image = new Bitmap(width, height);

				using (var g = Graphics.FromImage(image))
				{
					g.InterpolationMode = InterpolationMode.HighQualityBilinear;
					g.CompositingQuality = CompositingQuality.HighQuality;
					g.SmoothingMode = SmoothingMode.HighQuality;

					plateImage.Paint(g, new Rectangle(0, 0, image.Width, image.Height));

					return image;
				}
			}
		}
	}
}
