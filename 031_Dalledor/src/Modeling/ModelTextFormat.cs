/*
 * Builds a Model from three whitespace-separated text files supplied by an
 * IModelTextStreamProvider: points, a normalization vector and coefficients. ParseHelper.ReadArray
 * turns each file into a flat row-major array, together with its row count and widest row.
 * Transpose then reorders the points and coefficients so that the values for one sample lie next
 * to each other. The counts passed to Model come from the shapes of the files, and the Model
 * constructor rejects shapes that do not agree.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Dalledor.Modeling
{
    /// <summary>
    /// Contains method for loading model from text format.
    /// </summary>
    /// <example>
    /// <code lang="C#">
    /// var format = new ModelTextFormat(new DirectoryTextStreamProvider("modelFiles"));
    /// 
    /// var model = format.Load();
    /// </code>
    /// Model based files: "norm.txt", "tk.txt", "kof.txt"
    /// </example>
    public sealed class ModelTextFormat
    {
        /// <summary>
        /// Initializes new instance of <see cref="ModelTextFormat" />.
        /// </summary>
        /// <param name="streamProvider">The stream provider for streams from which data will be readed.</param>
        /// <exception cref="ArgumentNullException"><paramref name="streamProvider" /> is <c>null</c>.</exception>
        public ModelTextFormat(IModelTextStreamProvider streamProvider)
        {
            Verify.Argument.IsNotNull(streamProvider, nameof(streamProvider));

            StreamProvider = streamProvider;
        }

        private IModelTextStreamProvider StreamProvider { get; }

        /// <summary>
        /// Loads a model with specified parameter.
        /// </summary>
        /// <param name="transposePointsArray">If set to <c>true</c> then points matrix will be transposed.</param>
        /// <param name="kt">The Kt coefficient.</param>
        /// <param name="kn">The Kn coefficient.</param>
        /// <param name="sm">The Sm.</param>
        /// <returns>The loaded model.</returns>
        public Model Load(bool transposePointsArray = true, double kt = 162754.79141900392, double kn = 5000, double sm = 1e-8)
        {
            int samplesCount, outputsCount;
            double[] points, normalizationVector, coefficients;

            using (var stream = StreamProvider.OpenPointsStream())
            {
                var result = ParseHelper.ReadArray(stream);

                // Ragged files and files with no values are rejected with InvalidDataException
                // before any count is taken.
                if (!result.IsMatrix || result.MatrixWidth <= 0 || result.MatrixHeight <= 0) throw new InvalidDataException();

                // With transposition, the file has one column per sample and one row per input, so
                // its width is the sample count; without it, each row is already one sample.
                if (transposePointsArray)
                {
                    points = ParseHelper.Transpose(result.Array, result.MatrixWidth);
                    samplesCount = result.MatrixWidth;
                }
                else
                {
                    points = result.Array;
                    samplesCount = result.MatrixHeight;
                }
            }

            using (var stream = StreamProvider.OpenNormalizationStream())
            {
                var result = ParseHelper.ReadArray(stream);

                // Normalization must be a single row or a single column, and its length becomes
                // the input count of the model.
                if (!result.IsMatrix || result.MatrixWidth <= 0 || result.MatrixHeight <= 0 || (result.MatrixWidth != 1 && result.MatrixHeight != 1)) throw new InvalidDataException();

                normalizationVector = result.Array;
            }

            using (var stream = StreamProvider.OpenCoefficientsStream())
            {
                var result = ParseHelper.ReadArray(stream);

                if (!result.IsMatrix || result.MatrixWidth <= 0 || result.MatrixHeight <= 0) throw new InvalidDataException();

                // Coefficient rows are outputs and columns are samples, and transposition puts the
                // outputs for each sample next to each other. Model accepts the array only if its
                // width equals the sample count taken from the points file.
                outputsCount = result.MatrixHeight;
                coefficients = ParseHelper.Transpose(result.Array, result.MatrixWidth);
            }


            return new Model(normalizationVector.Length, outputsCount, samplesCount, normalizationVector, points, coefficients, kt, kn, sm);
        }
    }

    internal static class ParseHelper
    {
        /// <summary>
        /// Array holds every value in reading order. MatrixWidth is the widest line, so it is the
        /// real width only when IsMatrix is true.
        /// </summary>
        public struct ParseResult
        {
            public ParseResult(double[] array, int matrixWidth, int matrixHeight, bool isMatrix)
            {
                Array = array;
                MatrixWidth = matrixWidth;
                MatrixHeight = matrixHeight;
                IsMatrix = isMatrix;
            }


            public double[] Array { get; }
            public int MatrixWidth { get; }
            public int MatrixHeight { get; }
            public bool IsMatrix { get; }
        }


        public static double[] Transpose(double[] array, int width)
        {
            Verify.Argument.IsNotNull(array, nameof(array));
            Verify.Argument.IsInRange(1, width, array.Length, nameof(width));

            // Treats the array as row-major with width columns and writes it out column by column,
            // so width 3 and [1,2,3,4,5,6] give [1,4,2,5,3,6]. When the length is not a multiple
            // of width, the leftover cells at the end of the output stay 0.
            var outArray = new double[array.Length];

            var counter = 0;

            for (var i = 0; i < width; i++)
            {
                for (var j = 0; j < array.Length / width; j++)
                {
                    outArray[counter++] = array[i + width * j];
                }
            }

            return outArray;
        }

        private static double StrToDouble(string str)
        {
            double result;
            // Parses with the invariant culture and NumberStyles.Float: a dot is the only decimal
            // separator, exponents such as 1e-8 are accepted and thousands separators are not. A
            // single bad token fails the whole file.
            if (!double.TryParse(str, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
            {
                throw new InvalidDataException();
            }
            return result;
        }

        public static ParseResult ReadArray(Stream stream)
        {
            Verify.Argument.IsNotNull(stream, nameof(stream));

            var matrixWidth = -1;
            var matrixHeight = 0;

            var matrix = true;

            var list = new System.Collections.Generic.List<double>();

            // Disposing the StreamReader also closes the stream it was given.
            using (var reader = new StreamReader(stream))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    if (string.IsNullOrWhiteSpace(line)) continue;

                    matrixHeight++;


                    var count = list.Count;

                    list.AddRange(line.Split(Separators, StringSplitOptions.RemoveEmptyEntries).Select(StrToDouble));


                    // The width of the current line is the number of values it added to the list,
                    // counted from the size before AddRange.
                    var curWidth = list.Count - count;

                    // The first line fixes the expected width. A later line of another width marks
                    // the result as not a matrix and raises the width to the longest line, so the
                    // lines "1 2 3" and "4 5" give width 3, height 2, five values and IsMatrix
                    // false.
                    if (matrixWidth == -1)
                    {
                        matrixWidth = curWidth;
                    }
                    else if (matrixWidth != curWidth)
                    {
                        matrix = false;
                        matrixWidth = System.Math.Max(matrixWidth, curWidth);
                    }
                }
            }

            // A file with no non-blank lines reports width 0, height 0 and IsMatrix true, which
            // Load still rejects through its width and height checks.
            if (matrixWidth == -1 || matrixHeight == -1)
            {
                matrixWidth = 0;
                matrixHeight = 0;
            }

            return new ParseResult(list.ToArray(), matrixWidth, matrixHeight, matrix);
        }

        /// <summary>
        /// Only tabs and spaces separate values; commas or semicolons stay inside the tokens and
        /// make parsing fail.
        /// </summary>
        private static readonly char[] Separators = {'\t', ' '};
    }
}
