using System.Globalization;
using Dalledor.Verify;

namespace Recar2.Algorithms.Preprocessing
{
    /// <summary>
    /// Scale factors between the original image and the processed one.
    /// </summary>
    public readonly struct Scale
    {
        public static Scale Default { get; } = new Scale(1, 1);

        private const double NoScale = 1;


        public Scale(double x, double y)
        {
            // Zero is allowed here.
            Argument.IsNotNegative(x, nameof(x));
            Argument.IsNotNegative(y, nameof(y));

            X = x;
            Y = y;
        }


        /// <summary>
        /// Indicates whether there is no scaling between the original image and the processed one.
        /// </summary>
        public bool IsDefault => X == NoScale && Y == NoScale;


        /// <summary>
        /// Gets the scaling factor across X-axis.
        /// </summary>
        /// <remarks>
        /// Values greater than 1 mean the processing image was upscaled (i.e. its width is bigger),
        /// while values less than 1 mean the processed image was downscaled and its width is smaller.
        /// </remarks>
        public double X { get; }


        /// <summary>
        /// Gets the scalng factor across Y-axis.
        /// </summary>
        /// <remarks>
        /// Values greater than 1 mean the processing image was upscaled (i.e. its height is bigger),
        /// while values less than 1 mean the processed image was downscaled and its height is smaller.
        /// </remarks>
        public double Y { get; }


        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "X={0:0.0###}, Y={1:0.0###}", X, Y);
        }
    }
}
