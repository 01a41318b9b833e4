/*
 * Recognizes one symbol in a rectangle of a grayscale matrix using a tree of neural networks. A
 * recognizer resamples the rectangle to the definition's symbol size and may normalize it. It runs
 * its net and follows the highest output, either to a child net that reads the same input buffer
 * or to a leaf character. The returned probability is the product of the winning outputs along
 * that path. Each instance reuses its buffers, so concurrent calls on one instance would overwrite
 * each other's input. For this reason pools lend one recognizer per call, and a set keeps one pool
 * per definition id.
 */
namespace Recar2.IXRINO
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using Dalledor;
    using Dalledor.Imaging;
    using Dalledor.NeuroNet;
    using Dalledor.Verify;
    using Rectangle = System.Drawing.Rectangle;
    using Recar2.Models;

    /// <summary>
    /// Pairs a character with the probability the net tree gave it. Equality and hashing use both
    /// fields with exact double comparison, so two outputs with the same character but slightly
    /// different probabilities are unequal.
    /// </summary>
    internal struct NetOutput : IEquatable<NetOutput>
    {
        public readonly char Char;
        public readonly double Probability;

        public NetOutput(char @char, double probability)
        {
            Char = @char;
            Probability = probability;
        }

        public static bool operator ==(NetOutput left, NetOutput right)
        {
            return left.Char == right.Char && left.Probability == right.Probability;
        }

        public static bool operator !=(NetOutput left, NetOutput right)
        {
            return left.Char != right.Char || left.Probability != right.Probability;
        }

        public override int GetHashCode()
        {
            return (Char.GetHashCode() * 37) ^ Probability.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (!(obj is NetOutput))
            {
                return false;
            }
            var other = (NetOutput)obj;
            return this == other;
        }

        public bool Equals(NetOutput other)
        {
            return this == other;
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "Char = {0}, Probability = {1}", Char, Probability);
        }
    }

    internal sealed class NeuroNetRecognizer : IDisposable
    {
        private readonly NeuroNet _neuroNet;
        /// <summary>
        /// Sized to the net's output count and created only when some root child is a subtree;
        /// positions that hold a leaf stay null.
        /// </summary>
        private readonly NeuroNetRecognizer[] _children;
        /// <summary>
        /// Created only when some root child is a leaf; positions that hold a subtree keep the
        /// default char.
        /// </summary>
        private readonly char[] _symbols;

        /// <summary>
        /// One array serves the whole tree. The top-level constructor allocates it at the root
        /// net's input size and passes the same reference to every child, so children read whatever
        /// PrepareInput wrote.
        /// </summary>
        private readonly double[] _input;
        /// <summary>
        /// Each node has its own output buffer, sized to its net, so a child's propagation does not
        /// overwrite the parent's scores.
        /// </summary>
        private readonly double[] _output;

        public NeuroNetRecognizer(NeuroNetRecognizerDefinition definition)
            : this(definition, null, null)
        { }

        /// <summary>
        /// Overload used for recursion. root and input are null only on the top-level call from the
        /// public constructor; that call then uses definition.Root and allocates the shared input.
        /// </summary>
        private NeuroNetRecognizer(NeuroNetRecognizerDefinition definition, NeuroNetNode root, double[] input)
        {
            Argument.IsNotNull(definition, "definition");

            if (root == null)
            {
                root = definition.Root;
            }
            if (input == null)
            {
                input = new double[root.NeuroData.InputSize];
            }

            Definition = definition;
            _neuroNet = new NeuroNet(root.NeuroData);
            _input = input;
            _output = new double[_neuroNet.OutputSize];

            // Each net output position must map to exactly one child node, so that any argmax
            // index has a leaf or a subtree behind it.
            if (root.Children.Count != _neuroNet.OutputSize)
            {
                throw new ArgumentException("Invalid neuronet recognizer definition: unexpected children count.", "definition");
            }

            try
            {
                for (int i = 0; i < _neuroNet.OutputSize; i++)
                {
                    var node = root.Children[i];

                    var outputNode = node as NeuroNetOutputNode;
                    if (outputNode != null)
                    {
                        if (_symbols == null)
                        {
                            _symbols = new char[_neuroNet.OutputSize];
                        }

                        _symbols[i] = outputNode.Output;
                        continue;
                    }

                    var treeNode = node as NeuroNetNode;
                    if (treeNode != null)
                    {
                        // The input array is shared, so a child net with a different input size
                        // would read a buffer of the wrong length.
                        if (treeNode.NeuroData.InputSize != _neuroNet.InputSize)
                        {
                            throw new ArgumentException("Invalid neuronet recognizer definition: incompatible neuro networks detected.", "definition");
                        }

                        if (_children == null)
                        {
                            _children = new NeuroNetRecognizer[_neuroNet.OutputSize];
                        }

                        _children[i] = new NeuroNetRecognizer(definition, treeNode, input);
                        continue;
                    }

                    // A node that is neither an output leaf nor a subtree is rejected.
                    throw new ArgumentException("Invalid neuronet recognizer definition: invalid node type detected.", "definition");
                }
            }
            catch
            {
                // Subtrees already built for earlier positions are disposed before the exception
                // is rethrown.
                if (_children != null)
                {
                    foreach (var child in _children)
                    {
                        if (child != null)
                        {
                            child.Dispose();
                        }
                    }
                }
                throw;
            }

            // Taken from the node this recognizer was built for, so a child reports its own
            // subtree's symbols.
            SupportedSymbols = root.SupportedSymbols;
        }

        public NeuroNetRecognizerDefinition Definition { get; }
        public IReadOnlyList<char> SupportedSymbols { get; }

        /// <summary>
        /// Samples a SymbolHeight by SymbolWidth grid over rect with bilinear interpolation. It
        /// writes the samples row by row into _input and reports the smallest and largest sample
        /// for normalization.
        /// </summary>
        private void RescaleInput(Matrix matrix, Rectangle rect, StencilColor color, out double minB, out double maxB)
        {
            // The ratios place the first and last samples on the first and last pixel of rect.
            // Width 41 with SymbolWidth 21 gives 40 / 20.0 = 2.0, so sample x = 20 lands on Left +
            // 40.
            double xRatio = (rect.Width - 1) / (this.Definition.SymbolWidth - 1.0);
            double yRatio = (rect.Height - 1) / (this.Definition.SymbolHeight - 1.0);

            int width = matrix.Width;
            int ioTop = rect.Top;
            int ioLeft = rect.Left;
            var data = matrix.Data;
            int inputIndex = 0;
            minB = double.MaxValue;
            maxB = double.MinValue;
            for (int y = 0; y < this.Definition.SymbolHeight; y++)
            {
                double yy = ioTop + y * yRatio;
                int yIdx = (int)yy;
                var yWeight = yy - yIdx;
                for (int x = 0; x < this.Definition.SymbolWidth; x++)
                {
                    double xx = ioLeft + x * xRatio;
                    int xIdx = (int)xx;
                    var xWeight = xx - xIdx;

                    int idx1 = yIdx * width + xIdx;
                    int idx2 = idx1;
                    int idx3 = idx1;
                    int idx4 = idx1;
                    // A right or lower neighbour is read only when the fractional part exceeds
                    // 0.001. Samples that land almost exactly on a pixel use that pixel alone, so
                    // the last column and row do not step one pixel past rect.
                    if (xWeight > 0.001) { ++idx2; ++idx4; }
                    if (yWeight > 0.001) { idx3 += width; idx4 += width; }

                    int b1 = data[idx1];
                    int b2 = data[idx2];
                    int b3 = data[idx3];
                    int b4 = data[idx4];
                    // When the requested color differs from the definition's color, brightness is
                    // inverted (0 becomes 255), so the net always gets the polarity its definition
                    // declares.
                    if (color != this.Definition.Color)
                    {
                        b1 = 255 - b1;
                        b2 = 255 - b2;
                        b3 = 255 - b3;
                        b4 = 255 - b4;
                    }

                    // Two vertical blends are followed by one horizontal blend. With b1 = b3 =
                    // 100, b2 = b4 = 200, yWeight 0.5 and xWeight 0.25, p1 = 100, p2 = 200 and b =
                    // 125.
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

                    _input[inputIndex++] = b;
                }
            }
        }

        /// <summary>
        /// Maps minB..maxB linearly onto -0.5..0.5. With minB 40 and maxB 240, scale is 0.005 and
        /// the offset is -0.7, so 40 becomes -0.5, 140 becomes 0 and 240 becomes 0.5.
        /// </summary>
        private void NormalizeInput1(double minB, double maxB)
        {
            double scale = 1.0 / (maxB - minB);
            double scalei = -minB * scale - 0.5;
            for (int i = 0; i < _input.Length; i++)
            {
                _input[i] = scale * _input[i] + scalei;
            }
        }

        /// <summary>
        /// Applies the same -0.5..0.5 mapping, then subtracts the mean and divides by the
        /// population standard deviation, leaving inputs with mean 0 and variance 1.
        /// </summary>
        private void NormalizeInput2(double minB, double maxB)
        {
            double scale = 1.0 / (maxB - minB);
            double scalei = -minB * scale - 0.5;
            double meanValue = 0.0;
            double factorial2 = 0.0;
            for (int i = 0; i < _input.Length; i++)
            {
                double value = scale * _input[i] + scalei;
                _input[i] = value;
                meanValue += value;
            }
            meanValue /= _input.Length;
            for (int i = 0; i < _input.Length; i++)
            {
                var value = _input[i] - meanValue;
                factorial2 += value * value;
            }
            // factorial2 goes from the sum of squared deviations to the variance, then to the
            // standard deviation, then to its reciprocal, so the last loop can multiply. This
            // method runs only when maxB > minB, so the deviation is non-zero.
            factorial2 /= _input.Length;
            factorial2 = Math.Sqrt(factorial2);
            factorial2 = 1.0 / factorial2;
            for (int i = 0; i < _input.Length; i++)
            {
                _input[i] = (_input[i] - meanValue) * factorial2;
            }
        }

        private void PrepareInput(Matrix matrix, Rectangle rect, StencilColor color)
        {
            double minB, maxB;
            this.RescaleInput(matrix, rect, color, out minB, out maxB);
            // A uniform patch gives maxB == minB, which would make scale divide by zero. In that
            // case the raw resampled brightness goes to the net unnormalized, as it also does for
            // any NormalizationMethod other than the two handled below.
            if (maxB <= minB)
            {
                return;
            }
            switch (this.Definition.NormalizationMethod)
            {
                case NormalizationMethod.Normalization1:
                    this.NormalizeInput1(minB, maxB);
                    break;
                case NormalizationMethod.Normalization2:
                    this.NormalizeInput2(minB, maxB);
                    break;
            }
        }

        /// <summary>
        /// Runs the net on the shared input and picks the highest output. Ties keep the lowest
        /// index because the comparison is strict.
        /// </summary>
        private NetOutput Recognize()
        {
            _neuroNet.Propagate(_input, _output);

            int maxIndex = 0;
            double maxOutput = _output[0];
            for (int i = 1; i < _output.Length; i++)
            {
                double output = _output[i];
                if (output > maxOutput)
                {
                    maxOutput = output;
                    maxIndex = i;
                }
            }
            // A null _children means every output is a leaf. A null entry means this position is a
            // leaf, and _symbols then holds its character.
            var child = _children?[maxIndex];
            if (child != null)
            {
                var output = child.Recognize();
                // The child runs its own net on the same input, and probabilities multiply along
                // the path: 0.9 here and 0.8 in the child give 0.72.
                return new NetOutput(output.Char, maxOutput * output.Probability);
            }
            return new NetOutput(_symbols[maxIndex], maxOutput);
        }

        /// <summary>
        /// rect is not clipped against matrix; sampling indexes matrix.Data directly from its
        /// coordinates.
        /// </summary>
        public NetOutput Recognize(Matrix matrix, Rectangle rect, StencilColor color)
        {
            Argument.IsNotNull(matrix, "matrix");

            State.IsNotDisposed(this, IsDisposed);
            this.PrepareInput(matrix, rect, color);
            return this.Recognize();
        }

        public bool IsDisposed { get; private set; }

        /// <summary>
        /// Disposes this node's net and each non-null child the first time it is called; later
        /// calls do nothing.
        /// </summary>
        public void Dispose()
        {
            if (!this.IsDisposed)
            {
                this._neuroNet.Dispose();
                if (_children != null)
                {
                    foreach (var child in _children)
                    {
                        child?.Dispose();
                    }
                }
                this.IsDisposed = true;
            }
        }
    }

    /// <summary>
    /// Keeps idle recognizers for one definition in a ConcurrentBag, so concurrent callers each
    /// work on their own instance and its buffers.
    /// </summary>
    internal sealed class NeuroNetRecognizersPool : IDisposable
    {
        private readonly System.Collections.Concurrent.ConcurrentBag<NeuroNetRecognizer> _recognizers;

        public NeuroNetRecognizersPool(NeuroNetRecognizerDefinition definition)
        {
            Argument.IsNotNull(definition, "definition");

            Definition = definition;
            _recognizers = new System.Collections.Concurrent.ConcurrentBag<NeuroNetRecognizer>();
        }

        public NeuroNetRecognizerDefinition Definition { get; }

        public NeuroNetRecognizer Take()
        {
            State.IsNotDisposed(this, IsDisposed);

            NeuroNetRecognizer recognizer;
            // An empty bag builds a new recognizer, so the pool grows to the largest number of
            // recognizers taken out at once.
            if (!_recognizers.TryTake(out recognizer))
            {
                recognizer = new NeuroNetRecognizer(Definition);
            }
            return recognizer;
        }

        public void Return(NeuroNetRecognizer recognizer)
        {
            Argument.IsNotNull(recognizer, "recognizer");

            State.IsNotDisposed(this, IsDisposed);

            // Returned recognizers are added back for later Take calls.
            _recognizers.Add(recognizer);
        }

        public bool IsDisposed { get; private set; }

        /// <summary>
        /// Disposes the recognizers that are in the bag at that moment; instances still taken out
        /// are not touched here.
        /// </summary>
        public void Dispose()
        {
            if (!this.IsDisposed)
            {
                NeuroNetRecognizer recognizer;
                while (_recognizers.TryTake(out recognizer))
                {
                    recognizer.Dispose();
                }
                this.IsDisposed = true;
            }
        }
    }

    internal static class NeuroNetRecognizersPoolExtensions
    {
        /// <summary>
        /// Borrows a recognizer for one call and returns it in finally, so it goes back to the pool
        /// even when Recognize throws.
        /// </summary>
        public static NetOutput Recognize(this NeuroNetRecognizersPool pool, Matrix matrix, Rectangle rect, StencilColor color)
        {
            Argument.IsNotNull(pool, "pool");

            var recognizer = pool.Take();
            try
            {
                return recognizer.Recognize(matrix, rect, color);
            }
            finally
            {
                pool.Return(recognizer);
            }
        }
    }

    /// <summary>
    /// Owns one pool per definition id, all created in the constructor.
    /// </summary>
    internal sealed class NeuroNetRecognizersSet : IEnumerable<NeuroNetRecognizersPool>, IDisposable
    {
        private readonly Dictionary<string, NeuroNetRecognizersPool> _pools;

        public NeuroNetRecognizersSet(IEnumerable<NeuroNetRecognizerDefinition> definitions)
        {
            Argument.IsNotNull(definitions, "definitions");

            _pools = new Dictionary<string, NeuroNetRecognizersPool>();
            try
            {
                foreach (var def in definitions)
                {
                    if (def == null)
                    {
                        throw new ArgumentException("Sequence contains null definitions.", "definitions");
                    }
                    // Ids are dictionary keys, so a repeated id is rejected instead of replacing
                    // an earlier pool.
                    if (_pools.ContainsKey(def.Id))
                    {
                        throw new ArgumentException("Found definitions with identical ids.", "definitions");
                    }
                    _pools.Add(def.Id, new NeuroNetRecognizersPool(def));
                }
            }
            catch
            {
                // If validation fails partway through, the pools created so far are disposed
                // before rethrowing.
                foreach (var pool in _pools.Values)
                {
                    pool.Dispose();
                }
                throw;
            }
        }

        /// <summary>
        /// Returns null for an unknown id rather than throwing; a null id makes
        /// Dictionary.TryGetValue throw ArgumentNullException.
        /// </summary>
        public NeuroNetRecognizersPool TryGetRecognizersPool(string recognizerId)
        {
            State.IsNotDisposed(this, IsDisposed);

            NeuroNetRecognizersPool result;
            _pools.TryGetValue(recognizerId, out result);
            return result;
        }

        public IEnumerator<NeuroNetRecognizersPool> GetEnumerator()
        {
            return _pools.Values.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public bool IsDisposed { get; private set; }

        public void Dispose()
        {
            if (!this.IsDisposed)
            {
                foreach (var pool in _pools.Values)
                {
                    pool.Dispose();
                }
                this.IsDisposed = true;
            }
        }
    }
}
