using System;
using Dalledor.Imaging;
using Dalledor.Primitives;

namespace Dalledor.IPL.Neuronet
{
    /// <summary>
    /// Brightness of the characters relative to the background, as a network was trained on it.
    /// </summary>
    public enum Polarity
    {
        /// <summary>
        /// Dark characters on a light background.
        /// </summary>
        Monochrome = 0,

        /// <summary>
        /// Light characters on a dark background.
        /// </summary>
        InvertedMonochrome = 1,
    }

    /// <summary>
    /// What a symbol network takes as input: a SymbolWidth x SymbolHeight grid of brightness in the
    /// network's own polarity, normalized by method 1 (onto [-0.5, 0.5]) or 2 (then to zero mean
    /// and unit deviation).
    /// </summary>
    public sealed class NetworkDefinition
    {
        public NetworkDefinition(int symbolWidth, int symbolHeight, Polarity polarity, int normalizationMethod)
        {
            SymbolWidth = symbolWidth;
            SymbolHeight = symbolHeight;
            Polarity = polarity;
            NormalizationMethod = normalizationMethod;
        }

        public int SymbolWidth { get; }

        public int SymbolHeight { get; }

        public Polarity Polarity { get; }

        public int NormalizationMethod { get; }
    }

    /// <summary>
    /// Fills a network's input from a symbol's rectangle of a brightness matrix: bilinear samples
    /// on the definition's grid, inverted when the symbol's polarity differs from the network's,
    /// then normalized.
    /// </summary>
    public sealed class NetworkDataPreparator
    {
        public NetworkDataPreparator(NetworkDefinition definition)
        {
            Verify.Argument.IsNotNull(definition, nameof(definition));

            Definition = definition;
        }

        public NetworkDefinition Definition { get; }

        public void PrepareInput(Matrix matrix, Polarity polarity, Rectangle bounds, double[] input)
        {
            Verify.Argument.IsNotNull(matrix, nameof(matrix));
            Verify.Argument.IsNotNull(input, nameof(input));
            Verify.Argument.IsTrue(input.Length >= Definition.SymbolWidth * Definition.SymbolHeight, nameof(input), "Invalid input size.");

            Rescale(matrix, polarity, bounds, input, out double minB, out double maxB);

            // A flat patch would divide by zero, so its raw brightness is left in the input.
            if (maxB <= minB)
            {
                return;
            }

            switch (Definition.NormalizationMethod)
            {
                case 1:
                    Normalize1(input, minB, maxB);
                    break;
                case 2:
                    Normalize2(input, minB, maxB);
                    break;
            }
        }

        private void Rescale(Matrix matrix, Polarity polarity, Rectangle bounds, double[] input, out double minB, out double maxB)
        {
            // Maps the sample grid onto the rectangle, the last sample on its far edge.
            double xRatio = (bounds.Width - 1) / (Definition.SymbolWidth - 1.0);
            double yRatio = (bounds.Height - 1) / (Definition.SymbolHeight - 1.0);

            int width = matrix.Width;
            byte[] data = matrix.Data;
            bool invert = polarity != Definition.Polarity;
            int inputIndex = 0;
            minB = double.MaxValue;
            maxB = double.MinValue;
            for (int y = 0; y < Definition.SymbolHeight; y++)
            {
                double yy = bounds.Top + y * yRatio;
                int yIdx = (int)yy;
                double yWeight = yy - yIdx;
                for (int x = 0; x < Definition.SymbolWidth; x++)
                {
                    double xx = bounds.Left + x * xRatio;
                    int xIdx = (int)xx;
                    double xWeight = xx - xIdx;

                    int idx1 = yIdx * width + xIdx;
                    int idx2 = idx1;
                    int idx3 = idx1;
                    int idx4 = idx1;
                    if (xWeight > 0.001) { ++idx2; ++idx4; }
                    if (yWeight > 0.001) { idx3 += width; idx4 += width; }

                    int b1 = data[idx1];
                    int b2 = data[idx2];
                    int b3 = data[idx3];
                    int b4 = data[idx4];
                    if (invert)
                    {
                        b1 = 255 - b1;
                        b2 = 255 - b2;
                        b3 = 255 - b3;
                        b4 = 255 - b4;
                    }

                    double p1 = b1 + ((b3 - b1) * yWeight);
                    double p2 = b2 + ((b4 - b2) * yWeight);
                    double b = p1 + ((p2 - p1) * xWeight);
                    if (b > maxB)
                    {
                        maxB = b;
                    }
                    if (b < minB)
                    {
                        minB = b;
                    }

                    input[inputIndex++] = b;
                }
            }
        }

        private void Normalize1(double[] input, double minB, double maxB)
        {
            double scale = 1.0 / (maxB - minB);
            double shift = -minB * scale - 0.5;
            int count = Definition.SymbolWidth * Definition.SymbolHeight;
            for (int i = 0; i < count; i++)
            {
                input[i] = scale * input[i] + shift;
            }
        }

        private void Normalize2(double[] input, double minB, double maxB)
        {
            Normalize1(input, minB, maxB);

            int count = Definition.SymbolWidth * Definition.SymbolHeight;
            double mean = 0.0;
            for (int i = 0; i < count; i++)
            {
                mean += input[i];
            }
            mean /= count;

            double variance = 0.0;
            for (int i = 0; i < count; i++)
            {
                double value = input[i] - mean;
                variance += value * value;
            }
            double factor = 1.0 / System.Math.Sqrt(variance / count);
            for (int i = 0; i < count; i++)
            {
                input[i] = (input[i] - mean) * factor;
            }
        }
    }
}
