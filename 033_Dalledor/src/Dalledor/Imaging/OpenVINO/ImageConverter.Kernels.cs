/*
 * Nearest-neighbour kernels that turn a packed 8-bit gray or BGR image into a dense float buffer,
 * either one HW plane or three CHW planes in B, G, R order. Each kernel picks a source row once
 * per output row and a source column per output pixel through SourceIndex, then walks the output
 * pointer forward in row-major order. Input rows are found through the input stride, so padding at
 * row ends is skipped, while the output has no padding: each plane holds exactly width times
 * height floats.
 */
using Dalledor.Primitives;

namespace Dalledor.Imaging.OpenVINO
{
    public static partial class ImageConverter
    {
        // Each kernel samples the input rectangle onto the output grid, nearest pixel to each
        // output pixel's centre, and writes the values times the output scale.

        private static int SourceIndex(int target, int targetSize, int sourceSize)
        {
            // The source coordinate is the centre of the output pixel, (target + 0.5) /
            // targetSize, scaled to sourceSize and floored; doubling both sides keeps it in
            // integers. Example: target 2 of 4 onto 10 gives 5 * 10 / 8 = 6. The product is formed
            // in long so (2 * target + 1) * sourceSize cannot overflow int for large images.
            int index = (int)(((long)target * 2 + 1) * sourceSize / (2L * targetSize));
            // For a target inside 0..targetSize-1 the quotient already stays below sourceSize; the
            // clamp holds the index at sourceSize - 1 for any larger target.
            return index < sourceSize ? index : sourceSize - 1;
        }

        /// <summary>
        /// BT.601 luma of a B, G, R triple.
        /// </summary>
        private static float Luma(byte b, byte g, byte r) => 0.114f * b + 0.587f * g + 0.299f * r;

        private static unsafe void Y8_to_HW_Y8(PackedInputSpec input, OutputSpec<float> output)
        {
            // The output is one plane of width * height floats, filled row after row by advancing
            // this pointer.
            float* plane = output.Pointer;
            for (int y = 0; y < output.Size.Height; y++)
            {
                byte* row = (byte*)input.Pointer + input.Stride * SourceIndex(y, output.Size.Height, input.Size.Height);
                for (int x = 0; x < output.Size.Width; x++)
                {
                    *plane++ = row[SourceIndex(x, output.Size.Width, input.Size.Width)] * output.Scale;
                }
            }
        }

        private static unsafe void BGR24_to_HW_Y8(PackedInputSpec input, OutputSpec<float> output)
        {
            float* plane = output.Pointer;
            for (int y = 0; y < output.Size.Height; y++)
            {
                byte* row = (byte*)input.Pointer + input.Stride * SourceIndex(y, output.Size.Height, input.Size.Height);
                for (int x = 0; x < output.Size.Width; x++)
                {
                    // Three bytes per pixel, in B, G, R order, which is the argument order Luma
                    // expects.
                    byte* pixel = row + 3 * SourceIndex(x, output.Size.Width, input.Size.Width);
                    *plane++ = Luma(pixel[0], pixel[1], pixel[2]) * output.Scale;
                }
            }
        }

        private static unsafe void BGR24_to_CHW_BGR(PackedInputSpec input, OutputSpec<float> output)
        {
            // The three planes lie back to back, so the buffer must hold 3 * planeSize floats; for
            // a 4 x 2 output, G starts at float 8 and R at float 16.
            int planeSize = output.Size.Width * output.Size.Height;
            float* b = output.Pointer;
            float* g = b + planeSize;
            float* r = g + planeSize;
            for (int y = 0; y < output.Size.Height; y++)
            {
                byte* row = (byte*)input.Pointer + input.Stride * SourceIndex(y, output.Size.Height, input.Size.Height);
                for (int x = 0; x < output.Size.Width; x++)
                {
                    byte* pixel = row + 3 * SourceIndex(x, output.Size.Width, input.Size.Width);
                    *b++ = pixel[0] * output.Scale;
                    *g++ = pixel[1] * output.Scale;
                    *r++ = pixel[2] * output.Scale;
                }
            }
        }

        private static unsafe void Y8_to_CHW_BGR(PackedInputSpec input, OutputSpec<float> output)
        {
            // Gray is copied unchanged into all three planes, so a BGR network receives the same
            // value in every channel.
            int planeSize = output.Size.Width * output.Size.Height;
            float* b = output.Pointer;
            float* g = b + planeSize;
            float* r = g + planeSize;
            for (int y = 0; y < output.Size.Height; y++)
            {
                byte* row = (byte*)input.Pointer + input.Stride * SourceIndex(y, output.Size.Height, input.Size.Height);
                for (int x = 0; x < output.Size.Width; x++)
                {
                    float value = row[SourceIndex(x, output.Size.Width, input.Size.Width)] * output.Scale;
                    *b++ = value;
                    *g++ = value;
                    *r++ = value;
                }
            }
        }
    }
}
