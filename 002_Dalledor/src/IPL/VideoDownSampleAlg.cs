/*
 * Applies an optional chain of field downsampling, horizontal smoothing and horizontal sharpening
 * to a grayscale or color frame. Process chooses the grayscale or color path from the runtime
 * types of both matrices, and the enabled stages always run in that order. Once any stage has run,
 * the next one works in place on the output; otherwise it reads the input. Color frames are
 * filtered on the Y channel only, through a per-instance YIQ scratch matrix held under a lock.
 */
namespace Dalledor.IPL
{
	using System.Diagnostics;
	using Diagnostics.Logs;
	using Imaging;
	using Settings;
	using Video;

	public class VideoDownSampleAlg : IVideoFrameProcessor
	{
		private static readonly ILog Log = LogManager.GetCurrentClassLog();

		private VideoDownSampleAlgConfiguration _configuration;
		public VideoDownSampleAlgConfiguration Configuration
		{
			get { return _configuration; }
			set
			{
				Verify.Argument.IsNotNull(value, "value");
				_configuration = value;
			}
		}

		/// <summary>
		/// Scratch buffer shared by every color call on this instance: RGB is converted into it, Y
		/// is filtered, and the result is converted back, so each use holds a lock on it.
		/// </summary>
		private readonly BaseMatrix<ColorYIQ> _yiqMatrix = new BaseMatrix<ColorYIQ>();

		public VideoDownSampleAlg()
		{
			_configuration = new VideoDownSampleAlgConfiguration();
		}

		/// <summary>
		/// Returns true only when at least one stage is enabled and the matrices are both Matrix or
		/// both ColorMatrix; any other pair returns false without writing the output.
		/// </summary>
		public bool Process(IImageMatrix input, IImageMatrix output)
		{
			Verify.Argument.IsNotNull(input, "input");
			Verify.Argument.IsNotNull(output, "output");

			var cf = Configuration;
			// Paired with the Unfreeze in finally, so the configuration is unfrozen on every exit,
			// including early returns and exceptions.
			cf.Freeze();

			try
			{
				if (!cf.IsDownsampleEnabled && !cf.IsNeedSmoothing && !cf.IsNeedContrast)
					return false;

				Matrix matrix;
				if ((matrix = input as Matrix) != null)
				{
					Matrix resMatrix;
					if ((resMatrix = output as Matrix) != null)
					{
						ProcessGrayscale(matrix, resMatrix, cf);
						return true;
					}
				}
				else
				{
					ColorMatrix colorMatrix;
					if ((colorMatrix = input as ColorMatrix) != null)
					{
						ColorMatrix colorResMatrix;
						if ((colorResMatrix = output as ColorMatrix) != null)
						{
							ProcessColor(colorMatrix, colorResMatrix, cf);
							return true;
						}
					}
				}
			}
			finally
			{
				cf.Unfreeze();
			}

			return false;
		}

		/// <summary>
		/// Reassigning input to output after a stage makes the next stage take its in-place
		/// overload. With smoothing and contrast but no downsampling, smoothing copies input into
		/// output and contrast then sharpens output in place, so the caller's input is not written
		/// unless it is the output.
		/// </summary>
		private static void ProcessGrayscale(Matrix input, Matrix output, VideoDownSampleAlgConfiguration configuration)
		{
			if (configuration.IsDownsampleEnabled)
			{
				DownsampleMatrix(input, output);
				input = output;
			}

			if (configuration.IsNeedSmoothing)
			{
				SmoothMatrix(input, output, configuration);
				input = output;
			}

			if (configuration.IsNeedContrast)
			{
				ContrastMatrix(input, output);
				input = output;
			}
		}

		/// <summary>
		/// Same stage order as the grayscale path, but the color smoothing and contrast stages
		/// always rebuild the output through the YIQ buffer rather than choosing a copying or
		/// in-place overload.
		/// </summary>
		private void ProcessColor(ColorMatrix input, ColorMatrix output, VideoDownSampleAlgConfiguration configuration)
		{
			if (configuration.IsDownsampleEnabled)
			{
				DownsampleColorMatrix(input, output);
				input = output;
			}

			if (configuration.IsNeedSmoothing)
			{
				SmoothColorMatrix(input, output, configuration);
				input = output;
			}

			if (configuration.IsNeedContrast)
			{
				ContrastColorMatrix(input, output);
				input = output;
			}
		}

		/// <summary>
		/// Interior pixels become (left + k*center + right) / (2 + k) with integer division, and
		/// the first and last pixel of each row are copied. With k = 2 and 10, 20, 40, the middle
		/// becomes 90 / 4 = 22. Rows narrower than 3 are copied unchanged.
		/// </summary>
		private static void SmoothMatrix(Matrix matrix, Matrix resultMatrix, VideoDownSampleAlgConfiguration configuration)
		{
			if (matrix == resultMatrix)
			{
				SmoothMatrix(matrix, configuration.SmoothCoef);
				return;
			}

			var width = matrix.Width;
			var height = matrix.Height;

			if (resultMatrix.Width != width || resultMatrix.Height != height)
				resultMatrix.Resize(width, height);


			var data = matrix.Data;
			var resultData = resultMatrix.Data;

			for (int row = 0, rowCount = width * height, rowLength = width; row != rowCount; row += rowLength)
			{
				// x is the column within the row, started at -1 so that the first increment gives
				// 0.
				for (int pix = row, lastpix = pix + rowLength, x = -1; pix != lastpix; pix++)
				{
					++x;
					if (x > 0 && x < width - 1)
						resultData[pix] = (byte)((data[pix - 1] + configuration.SmoothCoef * data[pix] + data[pix + 1]) / (2 + configuration.SmoothCoef));
					else
						resultData[pix] = data[pix];
				}
			}
		}

		/// <summary>
		/// In-place form of the same filter. When curX is reached, data[curX - 1] has already been
		/// overwritten, so the original left and center values are carried in prev and prevX, and
		/// the right one is read before it changes. Each pixel thus uses unsmoothed neighbours,
		/// matching the copying form. Widths below 3 are left alone.
		/// </summary>
		private static void SmoothMatrix(Matrix matrix, int k)
		{
			int width = matrix.Width;
			int height = matrix.Height;
			if (width < 3)
				return;

			byte[] data = matrix.Data;

			for (int row = 0, rowCount = width * height, rowLenght = width; row != rowCount; row += rowLenght)
			{
				int curX = row + 1, lastX = curX + rowLenght - 2;

				byte prevX = data[row];
				byte x = data[row + 1];

				// Крайние (левый + правый) пиксели одинаковые для обеих матриц.
				for (; curX < lastX; curX++)
				{
					int prev = prevX;
					prevX = x; // y
					x = data[curX + 1];	// z (current)
					data[curX] = (byte)((prev + k * prevX + x) / (2 + k));
				}
			}
		}

		private static void SmoothMatrix(BaseMatrix<ColorYIQ> matrix, int k)
		{
			int width = matrix.Width;
			int height = matrix.Height;
			if (width < 3)
				return;

			ColorYIQ[] data = matrix.Data;

			for (int row = 0, rowCount = width * height, rowLenght = width; row != rowCount; row += rowLenght)
			{
				int curX = row + 1, lastX = curX + rowLenght - 2;

				byte prevX = data[row].Y;
				byte x = data[row + 1].Y;

				// Крайние (левый + правый) пиксели одинаковые для обеих матриц.
				for (; curX < lastX; curX++)
				{
					int prev = prevX;
					prevX = x;											// y
					x = data[curX + 1].Y;								// z (current)
					data[curX].Y = (byte)((prev + k * prevX + x) / (2 + k));
				}
			}
		}

		/// <summary>
		/// Sharpens each row with weights -1, 3, -1, clamped to 0..255, and copies the border
		/// pixels. The weights sum to 1, so 100, 100, 100 stays 100, while 50, 100, 60 gives 190,
		/// and 100, 200, 100 gives 400, which is clamped to 255.
		/// </summary>
		private static void ContrastMatrix(Matrix matrix, Matrix resultMatrix)
		{
			if (matrix == resultMatrix)
			{
				ContrastMatrix(matrix);
				return;
			}

			int width = matrix.Width;
			int height = matrix.Height;

			if (resultMatrix.Width != width || resultMatrix.Height != height)
				resultMatrix.Resize(width, height);


			byte[] data = matrix.Data;
			byte[] resultData = resultMatrix.Data;

			for (int row = 0, rowCount = width * height, rowLength = width; row != rowCount; row += rowLength)
			{
				for (int pix = row, lastpix = pix + rowLength, x = -1; pix != lastpix; pix++)
				{
					++x;
					if (x > 0 && x < width - 1)
					{
						int l = -data[pix - 1] + 3 * data[pix] - data[pix + 1];
						if (l >= 255)
							resultData[pix] = 255;
						else if (l <= 0)
							resultData[pix] = 0;
						else
							resultData[pix] = (byte)l;
					}
					else
						resultData[pix] = data[pix];
				}
			}
		}

		/// <summary>
		/// In-place sharpening with the same rolling locals, so each result uses the original
		/// neighbours rather than already-sharpened ones.
		/// </summary>
		private static void ContrastMatrix(Matrix matrix)
		{
			int width = matrix.Width;
			int height = matrix.Height;
			if (width < 3)
				return;

			var data = matrix.Data;

			for (int row = 0, rowCount = width * height, rowLenght = width; row != rowCount; row += rowLenght)
			{
				int curX = row + 1, lastX = curX + rowLenght - 2;

				byte prevX = data[row];
				byte x = data[row + 1];

				// Крайние (левый + правый) пиксели одинаковые для обеих матриц.
				for (; curX < lastX; curX++)
				{
					int pixel = prevX;
					prevX = x;							// y
					x = data[curX + 1];					// z (current)

					int l = -pixel + 3 * prevX - x;
					if (l >= 255)
						data[curX] = 255;
					else if (l <= 0)
						data[curX] = 0;
					else
						data[curX] = (byte)l;
				}
			}
		}

		private static void ContrastMatrix(BaseMatrix<ColorYIQ> matrix)
		{
			int width = matrix.Width;
			int height = matrix.Height;
			if (width < 3)
				return;

			var data = matrix.Data;

			for (int row = 0, rowCount = width * height, rowLenght = width; row != rowCount; row += rowLenght)
			{
				int curX = row + 1, lastX = curX + rowLenght - 2;

				byte prevX = data[row].Y;
				byte x = data[row + 1].Y;

				// Крайние (левый + правый) пиксели одинаковые для обеих матриц.
				for (; curX < lastX; curX++)
				{
					int pixel = prevX;
					prevX = x;							// y
					x = data[curX + 1].Y;				// z (current)

					int l = -pixel + 3 * prevX - x;
					if (l >= 255)
						data[curX].Y = 255;
					else if (l <= 0)
						data[curX].Y = 0;
					else
						data[curX].Y = (byte)l;
				}
			}
		}

		private void SmoothColorMatrix(ColorMatrix baseMatrix, ColorMatrix resMatrix, VideoDownSampleAlgConfiguration configuration)
		{
			// Without the lock, concurrent calls on this instance could overwrite each other's YIQ
			// data between the two conversions.
			lock (_yiqMatrix)
			{
				Utils.RGBtoYIQ(baseMatrix, _yiqMatrix);
				SmoothMatrix(_yiqMatrix, configuration.SmoothCoef);
				Utils.YIQtoRGB(_yiqMatrix, resMatrix);
			}
		}

		private void ContrastColorMatrix(ColorMatrix baseMatrix, ColorMatrix resMatrix)
		{
			lock (_yiqMatrix)
			{
				Utils.RGBtoYIQ(baseMatrix, _yiqMatrix);
				ContrastMatrix(_yiqMatrix);
				Utils.YIQtoRGB(_yiqMatrix, resMatrix);
			}
		}

		/// <summary>
		/// Keeps one field of an interlaced frame: every second source row and, with
		/// keepAspectRatio, every second pixel, giving W/2 by H/2. Upper reads odd rows starting at
		/// row 1. Lower reads even rows starting at row 0 and gains a row for an odd height. Any
		/// other field sizes the output 0 by 0 and copies nothing.
		/// </summary>
		private static void DownsampleMatrix(Matrix matrix, Matrix resizeMatrix, bool keepAspectRatio = true, FrameField displayedField = FrameField.Upper)
		{
			int srcPosition = 0;
			int additionalPixels = matrix.Width % 2;

			int width = keepAspectRatio ? matrix.Width / 2 : matrix.Width;
			int height = matrix.Height / 2;

			switch (displayedField)
			{
				case FrameField.Upper:
					srcPosition += matrix.Width;
					break;
				case FrameField.Lower:
					// add an additional line in the case of odd height
					if (matrix.Height % 2 != 0)
						height++;
					break;
				default:
					width = 0;
					height = 0;
					break;
			}

			if (resizeMatrix.Width != width || resizeMatrix.Height != height)
				resizeMatrix.Resize(width, height);

			if (displayedField != FrameField.Full)
			{
				var srcData = matrix.Data;
				var resData = resizeMatrix.Data;

				// Each output row advances srcPosition by two source rows: the keepAspectRatio
				// copy adds 2 * (W / 2), and adding W + W % 2 makes the total 2W. For W = 5 on the
				// Upper field, indices 5 and 7 are read, then position 9 jumps to 15, the start of
				// row 3.
				for (int row = 0, rowCount = width * height, rowLenght = width; row != rowCount; row += rowLenght)
				{
					// Skip each 2nd pixel per 2nd line
					if (keepAspectRatio)
					{
						for (int rCol = row, rowEnd = rCol + rowLenght; rCol != rowEnd; )
						{
							resData[rCol++] = srcData[srcPosition];
							srcPosition += 2;
						}

						// In this case we also need to skip additional row
						srcPosition += matrix.Width + additionalPixels;
					}
					else
					{
						for (int rCol = row, rowEnd = rCol + rowLenght; rCol != rowEnd; )
							resData[rCol++] = srcData[srcPosition++];

						// Skip each 2nd line
						srcPosition += matrix.Width;
					}
				}
			}
		}

		/// <summary>
		/// Same field extraction as DownsampleMatrix, applied to Color24 pixels.
		/// </summary>
		private static void DownsampleColorMatrix(ColorMatrix matrix, ColorMatrix resizeMatrix, bool keepAspectRatio = true, FrameField displayedField = FrameField.Upper)
		{
			int srcPosition = 0;
			int additionalPixels = matrix.Width % 2;

			int width = keepAspectRatio ? matrix.Width / 2 : matrix.Width;
			int height = matrix.Height / 2;

			switch (displayedField)
			{
				case FrameField.Upper:
					srcPosition += matrix.Width;
					break;
				case FrameField.Lower:
					// add an additional line in the case of odd height
					if (matrix.Height % 2 != 0)
						height++;
					break;
				default:
					width = 0;
					height = 0;
					break;
			}

			if (resizeMatrix.Width != width || resizeMatrix.Height != height)
				resizeMatrix.Resize(width, height);

			if (displayedField != FrameField.Full)
			{
				Color24[] srcData = matrix.Data;
				Color24[] resData = resizeMatrix.Data;

				for (int row = 0, rowCount = width * height, rowLenght = width; row != rowCount; row += rowLenght)
				{
					// Skip each 2nd pixel per 2nd line
					if (keepAspectRatio)
					{
						for (int rCol = row, rowEnd = rCol + rowLenght; rCol != rowEnd; )
						{
							resData[rCol++] = srcData[srcPosition];
							srcPosition += 2;
						}

						// In this case we also need to skip additional row
						srcPosition += matrix.Width + additionalPixels;
					}
					else
					{
						for (int rCol = row, rowEnd = rCol + rowLenght; rCol != rowEnd; )
							resData[rCol++] = srcData[srcPosition++];

						// Skip each 2nd line
						srcPosition += matrix.Width;
					}
				}
			}
		}
	}
}
