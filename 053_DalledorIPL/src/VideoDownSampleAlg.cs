/*
 * Applies up to three optional steps to a video frame, always in this order: field downsampling,
 * horizontal smoothing and horizontal contrast enhancement. Process dispatches on the matrix kind.
 * Two grayscale matrices go through ProcessGrayscale and byte filters. Two color matrices go
 * through ProcessColor, whose smoothing and contrast steps convert the frame into a shared YIQ
 * buffer, filter only the Y field and convert back. Once the first enabled step has written
 * output, each later step reads and writes output, so in-place code paths take over. Smoothing and
 * contrast work row by row on the flat data array and leave the first and last pixel of each row
 * unchanged.
 */
using Dalledor.Diagnostics.Logs;
using Dalledor.Imaging;
using Dalledor.IPL.Settings;
using Dalledor.Video;

namespace Dalledor.IPL
{
    public class VideoDownSampleAlg : IVideoFrameProcessor
    {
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
        /// Scratch YIQ buffer reused by every color smoothing and contrast call. Both color filters
        /// lock on it because they share it.
        /// </summary>
        private readonly BaseMatrix<ColorYIQ> _yiqMatrix = new BaseMatrix<ColorYIQ>();

        public VideoDownSampleAlg()
        {
            _configuration = new VideoDownSampleAlgConfiguration();
        }

        /// <summary>
        /// Returns true only when at least one step is enabled and input and output are both Matrix
        /// or both ColorMatrix. In every other case, mixed kinds included, output is left unwritten
        /// and false is returned.
        /// </summary>
        public bool Process(IImageMatrix input, IImageMatrix output)
        {
            Verify.Argument.IsNotNull(input, "input");
            Verify.Argument.IsNotNull(output, "output");

            VideoDownSampleAlgConfiguration configuration = Configuration;
            // Unfrozen in the finally block, so an exception inside a filter still releases the
            // configuration.
            configuration.Freeze();
            try
            {
                if (configuration.IsDownsampleEnabled || configuration.IsNeedSmoothing || configuration.IsNeedContrast)
                {
                    Matrix inputGrayscaleMatrix = input as Matrix;
                    if(inputGrayscaleMatrix != null)
                    {
                        Matrix outputGrayscaleMatrix = output as Matrix;
                        if(outputGrayscaleMatrix != null)
                        {
                            ProcessGrayscale(inputGrayscaleMatrix, outputGrayscaleMatrix, configuration);
                            return true;
                        }
                    }

                    ColorMatrix inputColorMatrix = input as ColorMatrix;
                    if(inputColorMatrix != null)
                    {
                        ColorMatrix outputColorMatrix = output as ColorMatrix;
                        if(outputColorMatrix != null)
                        {
                            ProcessColor(inputColorMatrix, outputColorMatrix, configuration);
                            return true;
                        }
                    }
                }
            }
            finally
            {
                configuration.Unfreeze();
            }

            return false;
        }

        /// <summary>
        /// After each enabled step, input is pointed at output, so the next step reads the previous
        /// result. Example with downsampling off and smoothing and contrast on: smoothing writes
        /// from input into output out of place, and then contrast runs in place on output.
        /// </summary>
        private static void ProcessGrayscale(Matrix input,
            Matrix output,
            VideoDownSampleAlgConfiguration configuration)
        {
            if(configuration.IsDownsampleEnabled)
            {
                DownsampleMatrix(input, output, true, FrameField.Odd);
                input = output;
            }
            if(configuration.IsNeedSmoothing)
            {
                SmoothMatrix(input, output, configuration);
                input = output;
            }
            if(configuration.IsNeedContrast)
            {
                ContrastMatrix(input, output);
                input = output;
            }
        }

        /// <summary>
        /// Chains its steps exactly as ProcessGrayscale does. It is an instance method because the
        /// color filters use the shared _yiqMatrix.
        /// </summary>
        private void ProcessColor(ColorMatrix input,
            ColorMatrix output,
            VideoDownSampleAlgConfiguration configuration)
        {
            if(configuration.IsDownsampleEnabled)
            {
                DownsampleColorMatrix(input, output, true, FrameField.Odd);
                input = output;
            }
            if(configuration.IsNeedSmoothing)
            {
                SmoothColorMatrix(input, output, configuration);
                input = output;
            }
            if(configuration.IsNeedContrast)
            {
                ContrastColorMatrix(input, output);
                input = output;
            }
        }

        /// <summary>
        /// Weighted three-pixel horizontal average: each interior pixel becomes (left +
        /// SmoothCoef*center + right) / (2 + SmoothCoef), using integer division. Example with
        /// SmoothCoef 2 and neighbours 10, 20, 40: (10 + 40 + 40) / 4 = 22. The result matrix is
        /// resized to the source size before writing.
        /// </summary>
        private static void SmoothMatrix(Matrix matrix,
            Matrix resultMatrix,
            VideoDownSampleAlgConfiguration configuration)
        {
            // Same object on both sides, so the in-place overload is used, which keeps the
            // original neighbours in locals.
            if (matrix == resultMatrix)
            {
                SmoothMatrix(matrix, configuration.SmoothCoef);
                return;
            }

            int width = matrix.Width;
            int height = matrix.Height;
            if (resultMatrix.Width != width || resultMatrix.Height != height)
            {
                resultMatrix.Resize(width, height);
            }

            byte[] baseData = matrix.Data;
            byte[] resData = resultMatrix.Data;

            int leftEdge, rightEdge, topEdge;
            unchecked
            {
                leftEdge = 0;
                rightEdge = 0;
                topEdge = height * width;
            }

            // leftEdge walks the row starts in steps of width until it reaches width*height.
            // currentKernel is the column within the current row.
            while(leftEdge != topEdge)
            {
                unchecked
                {
                    rightEdge = leftEdge + width;
                }

                int index = leftEdge;
                int currentKernel = -1;
                for(; index != rightEdge; ++index)
                {
                    ++currentKernel;
                    // Columns 0 and width-1 lack a neighbour and are copied unchanged. For width 1
                    // or 2, every pixel is copied.
                    if (currentKernel > 0 && currentKernel < width - 1)
                    {
                        unchecked
                        {
                            resData[index] = (byte)((baseData[index - 1] + configuration.SmoothCoef * baseData[index] + baseData[index + 1]) / (2 + configuration.SmoothCoef));
                        }
                    }
                    else
                    {
                        resData[index] = baseData[index];
                    }
                }

                unchecked
                {
                    leftEdge += width;
                }
            }
        }

        /// <summary>
        /// In-place version. a, b and c hold the original left, center and right values, each read
        /// before its position is overwritten. Each result therefore uses unfiltered neighbours,
        /// exactly as the out-of-place version does. Rows narrower than 3 have no interior pixel,
        /// so the method returns at once.
        /// </summary>
        private static void SmoothMatrix(Matrix matrix, int k)
        {
            int width = matrix.Width;
            int height = matrix.Height;
            if (width < 3)
            {
                return;
            }
            byte[] pbase = matrix.Data;
            int i = 0;
            int end = i + width*height;

            while (i != end)
            {
                int k0 = i;
                // After the adjustment below, k0 is column 1 and k1 is column width-1 of the row,
                // so the loop covers only interior columns.
                int k1 = k0 + width;

                k0++; k1--;
                int a;
                byte b = pbase[i + 0], c = pbase[i + 1];
                
                for (; k0 < k1; k0++)
                {
                    a = b; 
                    b = c; 
                    c = pbase[k0 + 1];
                    pbase[k0] = (byte) ((a + k * b + c) / (2 + k));
                }

                i += width;
            }
        }

        private static void SmoothMatrix(BaseMatrix<ColorYIQ> matrix, int k)
        {
            int width = matrix.Width;
            int height = matrix.Height;
            if (width < 3)
            {
                return;
            }
            ColorYIQ[] pbase = matrix.Data;
            int i = 0;
            int end = i + width * height;

            while (i != end)
            {
                int k0 = i;
                int k1 = k0 + width;

                k0++; k1--;
                int a;
                byte b = pbase[i + 0].Y, c = pbase[i + 1].Y;
                for (; k0 < k1; k0++)
                {
                    a = b;
                    b = c;
                    c = pbase[k0 + 1].Y;
                    pbase[k0].Y = (byte)((a + k * b + c) / (2 + k));
                }

                i += width;
            }

        }

        /// <summary>
        /// Horizontal sharpening: each interior pixel becomes -left + 3*center - right, clamped to
        /// 0..255. Examples: 50, 100, 50 gives 200; 10, 20, 40 gives 10; 0, 100, 0 gives 300,
        /// clamped to 255. Edge columns are copied unchanged.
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
            {
                resultMatrix.Resize(width, height);
            }

            byte[] baseData = matrix.Data;
            byte[] resData = resultMatrix.Data;

            int leftEdge, rightEdge, bottomEdge;
            unchecked
            {
                leftEdge = 0;
                rightEdge = 0;
                bottomEdge = height * width;
            }

            while(leftEdge != bottomEdge)
            {
                unchecked
                {
                    rightEdge = leftEdge + width;
                }

                int index = leftEdge;
                int currentKernel = -1;
                for(; index < rightEdge; ++index)
                {
                    ++currentKernel;
                    if (currentKernel > 0 && currentKernel < width - 1)
                    {
                        unchecked
                        {
                            // The sum is formed in int, so results below 0 or above 255 can be
                            // detected before the clamp.
                            int i = (-baseData[index - 1] + 3 * baseData[index] - baseData[index + 1]);
                            if (i >= 255) resData[index] = 255;
                            else if (i <= 0) resData[index] = 0;
                            else resData[index] = (byte)i;
                        }
                    }
                    else
                    {
                        resData[index] = baseData[index];
                    }
                }

                unchecked
                {
                    leftEdge += width;
                }
            }
        }

        /// <summary>
        /// In-place version using the same sliding window of original values as the in-place
        /// smoothing. Rows narrower than 3 are left unchanged.
        /// </summary>
        private static void ContrastMatrix(Matrix matrix)
        {
            int width = matrix.Width;
            int height = matrix.Height;
            if (width < 3)
            {
                return;
            }
            byte[] pbase = matrix.Data;
            int i = 0;
            int end = i + width * height;

            while (i != end)
            {
                int k0 = i;
                int k1 = k0 + width;

                byte a, b = pbase[i + 0], c = pbase[i + 1];
                k0++; k1--;
                for (; k0 < k1; k0++)
                {
                    a = b;
                    b = c;
                    c = pbase[k0 + 1];
                    int temp = ((-a + 3 * b - c));
                    if (temp >= 255) pbase[k0] = 255;
                    else if (temp <= 0) pbase[k0] = 0;
                    else pbase[k0] = (byte)temp;
                }

                i += width;
            }

        }

        /// <summary>
        /// Applies the contrast kernel only to the Y field of each YIQ element.
        /// </summary>
        private static void ContrastMatrix(BaseMatrix<ColorYIQ> matrix)
        {
            int width = matrix.Width;
            int height = matrix.Height;
            if (width < 3)
            {
                return;
            }
            ColorYIQ[] pbase = matrix.Data;
            int i = 0;
            int end = i + width * height;

            while (i != end)
            {
                int k0 = i;
                int k1 = k0 + width;

                byte a, b = pbase[i + 0].Y, c = pbase[i + 1].Y;
                k0++; k1--;
                for (; k0 < k1; k0++)
                {
                    a = b;
                    b = c;
                    c = pbase[k0 + 1].Y;
                    int temp = ((-a + 3 * b - c));
                    if (temp >= 255) pbase[k0].Y = 255;
                    else if (temp <= 0) pbase[k0].Y = 0;
                    else pbase[k0].Y = (byte)temp;
                }

                i += width;
            }

        }

        /// <summary>
        /// Converts the frame to YIQ in the shared buffer, smooths the Y field and converts back
        /// into resMatrix. The lock is held across all three steps so that another call cannot
        /// overwrite the buffer midway.
        /// </summary>
        private void SmoothColorMatrix(ColorMatrix baseMatrix,
            ColorMatrix resMatrix,
            VideoDownSampleAlgConfiguration configuration)
        {
            lock(_yiqMatrix)
            {
                Utils.RGBtoYIQ(baseMatrix, _yiqMatrix);
                SmoothMatrix(_yiqMatrix, configuration.SmoothCoef);
                Utils.YIQtoRGB(_yiqMatrix, resMatrix);
            }

        }

        /// <summary>
        /// Same convert, filter, convert-back sequence under the same lock, using the contrast
        /// kernel.
        /// </summary>
        private void ContrastColorMatrix(ColorMatrix baseMatrix, ColorMatrix resMatrix)
        {
            lock(_yiqMatrix)
            {
                Utils.RGBtoYIQ(baseMatrix, _yiqMatrix);
                ContrastMatrix(_yiqMatrix);
                Utils.YIQtoRGB(_yiqMatrix, resMatrix);
            }

        }

        /// <summary>
        /// Keeps every second row. The Odd field starts at row 1 and the Even field at row 0. With
        /// keepAspectRatio, every second column is kept as well, halving the width. The height is
        /// Height/2, rounded up only for the Even field. A 5-row frame gives rows 1 and 3 for Odd,
        /// and rows 0, 2 and 4 for Even. Any other field value resizes the output to 0x0 and copies
        /// nothing.
        /// </summary>
        private static void DownsampleMatrix(Matrix matrix,
            Matrix resizeMatrix,
            bool keepAspectRatio = true,
            FrameField displayedField = FrameField.Odd)
        {
            int indexer = 0;
            // 1 for odd widths. It makes up for the last column that the two-step column walk
            // never reaches.
            int oddWidth = matrix.Width % 2;

            int width = keepAspectRatio ? matrix.Width / 2 : matrix.Width;
            int height = matrix.Height / 2;

            if(displayedField == FrameField.Odd)
            {
                indexer += matrix.Width;
            }
            else if(displayedField == FrameField.Even)
            {
                if(matrix.Height % 2 != 0) height++;
            }
            else
            {
                width = 0;
                height = 0;
            }

            if(resizeMatrix.Width != width || resizeMatrix.Height != height)
                resizeMatrix.Resize(width, height);

            if(displayedField != FrameField.Both)
            {
                byte[] sourceData = matrix.Data;
                byte[] destinationData = resizeMatrix.Data;

                int index = 0;
                int length = index + width * height;
                if (keepAspectRatio)
                {
                    while (index != length)
                    {
                        int localIndex = index;
                        int localLength = index + width;
                        while (localIndex != localLength)
                        {
                            destinationData[localIndex++] = sourceData[indexer];
                            indexer += 2;
                        }
                        index += width;
                        // Moves indexer to the start of the row after next. Example with width 5:
                        // a row starting at 5 reads 5 and 7, which leaves indexer at 9, and 9 + 5
                        // + 1 = 15 is the start of row 3.
                        indexer += matrix.Width + oddWidth;
                    }
                    return;
                }
                // Without aspect correction, whole rows are copied. After each row, indexer
                // already sits at the next row, so adding Width skips one row.
                while(index != length)
                {
                    int localIndex = index;
                    int localLength = index + width;
                    while(localIndex != localLength)
                    {
                        destinationData[localIndex++] = sourceData[indexer++];
                    }
                    index += width;
                    indexer += matrix.Width;
                }
            }
        }

        /// <summary>
        /// Color counterpart of DownsampleMatrix, with the same row and column selection, copying
        /// whole Color24 pixels.
        /// </summary>
        private static void DownsampleColorMatrix(ColorMatrix matrix,
            ColorMatrix resizeMatrix,
            bool keepAspectRatio = true,
            FrameField displayedField = FrameField.Odd)
        {
            int indexer = 0;
            int oddWidth = matrix.Width%2;

            int width = keepAspectRatio ? matrix.Width / 2 : matrix.Width;
            int height = matrix.Height / 2;

            if (displayedField == FrameField.Odd)
            {
                indexer += matrix.Width;
            }
            else if (displayedField == FrameField.Even)
            {
                if (matrix.Height % 2 != 0) height++;
            }
            else
            {
                width = 0;
                height = 0;
            }

            if (resizeMatrix.Width != width || resizeMatrix.Height != height)
                resizeMatrix.Resize(width, height);

            if (displayedField != FrameField.Both)
            {
                Color24[] sourceData = matrix.Data;
                Color24[] destinationData = resizeMatrix.Data;

                int index = 0;
                int length = index + width * height;
                if (keepAspectRatio)
                {
                    while (index != length)
                    {
                        int localIndex = index;
                        int localLength = index + width;
                        while (localIndex != localLength)
                        {
                            destinationData[localIndex++] = sourceData[indexer];
                            indexer += 2;
                        }
                        index += width;
                        indexer += matrix.Width + oddWidth;
                    }
                    return;
                }
                while (index != length)
                {
                    int localIndex = index;
                    int localLength = index + width;
                    while (localIndex != localLength)
                    {
                        destinationData[localIndex++] = sourceData[indexer++];
                    }
                    index += width;
                    indexer += matrix.Width;
                }
            }
        }

        private static readonly ILog Log = LogManager.GetLog(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    }
}
