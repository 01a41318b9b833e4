/*
 * Cuts the plate region out of a source image into a newly allocated buffer, enhanced or
 * colour-converted, and hands it to the target reference. The region's points become their
 * bounding rectangle, which is inflated when an inflater is given and clipped to the image, then
 * cropped. Returns true only when a non-empty crop was made and the target received the result.
 */
using System;
using System.Linq;
using System.Text;
using Dalledor.Framework;
using Dalledor.IPL.Primitives;
using Dalledor.Primitives;
using Dalledor.Imaging;
using Recar2.Core;

namespace Recar2
{
	/// <summary> Вспомогательный статический класс для работы с областью регистрационного знака. </summary>
	internal static class PlateImageHelper
	{
		public static bool TryGetPlateImageData(IReadOnlyReference<ImageData> source, Point[] region,
			IPlateImageEnhancer plateImageEnhancer, IPlateBoundsInflater plateBoundsInflater, Reference<ImageData> target)
		{
			// Returns false without touching target if the source is null or has no value, or if
			// there are no region points.
			if (source == null || !source.HasValue || region == null || region.Length == 0)
			{
				return false;
			}

            Rectangle plateRegion = region.ToBoundedRectangle();
			if (!plateRegion.IsEmpty)
			{
				Rectangle imageBounds = new Rectangle(0, 0, source.Value.Width, source.Value.Height);
                Rectangle cropRegion = (plateBoundsInflater != null)
                    ? plateBoundsInflater.InflateRectangle(plateRegion, imageBounds)
                    : Rectangle.Intersect(plateRegion, imageBounds);

				// Clipping can leave zero width or height when the plate lies outside the image;
				// that case returns false.
				if (cropRegion.Width > 0 && cropRegion.Height > 0)
				{
					ImageData subImageMatrix = SubImage.TryCreate(source.Value, ref cropRegion);
					if (subImageMatrix != null)
					{
						try
						{
							ImageData preparedMatrix = ImageData.CreateEmpty(subImageMatrix.Format);
							// The new buffer matches the crop's format, width and height.
							preparedMatrix.AllocateImageBuffer(ArrayImageDataBuffer.Allocator, subImageMatrix.Width, subImageMatrix.Height, 4);
							if (plateImageEnhancer != null)
							{
								plateImageEnhancer.ProcessPlateImage(subImageMatrix, preparedMatrix);
							}
							else
							{
								ColorSpaceConverter.Convert(subImageMatrix, preparedMatrix);
							}
							target.ReferenceValue(ValueSource.FromInstance(preparedMatrix));
						}
						finally
						{
							// The sub-image is always disposed; only the prepared copy outlives
							// the call, held by target.
							subImageMatrix.Dispose();
						}
						return true;
					}
				}
			}
			return false;
		}
	}
}
