using System.Collections.Generic;
using System.Threading;
using Dalledor.Diagnostics.Logs;
using Dalledor.Framework;
using Dalledor.Imaging;
using Dalledor.Primitives;
using Recar2.Algorithms;
using Recar2.Algorithms.Preprocessing;
using Xunit;

namespace Recar2.Tests.Recar2Algorithms
{
    // The plate warps SharedResources.ProcessLpr makes before reading (a two-line plate's halves,
    // the inverted pass).
    public class QuadWarpTests
    {
        private static Matrix Gradient()
        {
            // 300 x 100, each pixel's value is its column / 2 plus its row.
            var matrix = new Matrix(300, 100);
            for (var y = 0; y < 100; y++)
                for (var x = 0; x < 300; x++)
                    matrix.Data[y * 300 + x] = (byte)(x / 2 + y);
            return matrix;
        }

        private static int Pixel(ImageData image, int x, int y) =>
            System.Runtime.InteropServices.Marshal.ReadByte(image.Scan0, y * image.Stride + x);

        [Fact]
        public void FastWarpScalesTheQuadOntoTheWholeTarget()
        {
            using var source = Gradient().LockData();
            using var target = new Reference<ImageData>();

            FastQuadWarp.RunTransform(source, target, new Quad(0, 0, 300, 100), new Size(150, 50), new ImageDataAllocator());

            Assert.Equal(new Size(150, 50), target.Value.Size);
            Assert.Equal(10 + 2 * 5, Pixel(target.Value, 10, 5));
        }

        [Fact]
        public void WarpTakesTheLowerHalfFromItsOwnRows()
        {
            using var source = Gradient().LockData();
            using var target = new Reference<ImageData>();

            QuadWarp.Transform(source, target, new Quad(0, 49, 300, 50), new Quad(0, 0, 150, 50), new ImageDataAllocator());

            Assert.Equal(new Size(150, 50), target.Value.Size);
            // Column 10 of the target is column 20 of the source, row 3 is source row 52.
            Assert.Equal(10 + 52, Pixel(target.Value, 10, 3));
        }

        // Notes one pixel of the plate image the network is given.
        private sealed class PixelReader : ILprNetPhase
        {
            public int Seen = -1;

            public IReadOnlyList<PlateRecognitionResult> Process(IReadOnlyReference<ImageData> plateImage, PlateStencilType plateStencilType)
            {
                Seen = Pixel(plateImage.Value, 10, 5);
                return new PlateRecognitionResult[0];
            }
        }

        [Fact]
        public void InvertedPassReadsInvertedPixelsAndLeavesTheFrameAsItWas()
        {
            // One one-line plate over the whole frame; the same frame is shared with the other passes.
            var matrix = Gradient();
            var reader = new PixelReader();
            var plate = new PlateCornersDetectionResult((new[] { 0, 300, 300, 0 }, new[] { 0, 0, 100, 100 }),
                new Rectangle(0, 0, 300, 100), PlateStencilType.OneLine, 1, new Rectangle(0, 0, 300, 100), 1);

            SharedResources.ProcessLpr(reader, new ProcessingContext("test", Algorithms.ProcessingStrategy.Lite, CancellationToken.None),
                new MatrixPack(matrix), new[] { plate }, new ImageDataAllocator(), LogManager.GetLog("test"),
                Algorithms.QuadWarpType.FastQuadWarp, Algorithms.ConfidenceCalcType.Standard, whiteOnBlack: true);

            Assert.Equal(255 - (10 + 2 * 5), reader.Seen);
            Assert.Equal(Gradient().Data, matrix.Data);
        }
    }
}
