using System;
using Dalledor.OpenVINO.Native;

namespace Dalledor.OpenVINO
{
    /// <summary>
    /// Sizes of a blob or a port, outermost first (for NCHW: batch, channels, height, width). The
    /// C API holds at most eight of them.
    /// </summary>
    public readonly struct Dimensions
    {
        private const int MaxRank = 8;

        private readonly int[] _values;

        private Dimensions(int[] values)
        {
            _values = values;
        }

        public static Dimensions Define(params int[] values)
        {
            Verify.Argument.IsNotNull(values, nameof(values));
            Verify.Argument.IsTrue(values.Length <= MaxRank, nameof(values), "At most eight dimensions are supported.");

            return new Dimensions((int[])values.Clone());
        }

        internal static unsafe Dimensions FromNative(dimensions* dimensions) => new Dimensions(Utility.GetDimensions(dimensions));

        internal dimensions ToNative() => Utility.GetDimensions(_values ?? Array.Empty<int>());

        public int Rank => _values?.Length ?? 0;

        /// <summary>
        /// A dimension past the rank reads as 0.
        /// </summary>
        public int this[int index] => index < Rank ? _values[index] : 0;

        public int Dimension0 => this[0];
        public int Dimension1 => this[1];
        public int Dimension2 => this[2];
        public int Dimension3 => this[3];
        public int Dimension4 => this[4];

        public override string ToString() => "[" + string.Join(",", _values ?? Array.Empty<int>()) + "]";
    }
}
