/*
 * Double constants for common mathematical values; the class is partial, so other members can be
 * declared alongside these.
 */
namespace Dalledor.FFmpeg {
    public static partial class Mathematics {
        public const double E = 2.718281828459045;
        public const double Ln2 = 0.6931471805599453;
        public const double Ln10 = 2.302585092994046;
        public const double Log2_10 = 3.321928094887362;
        public const double Phi = 1.618033988749895;
        public const double Pi = 3.141592653589793;
        /// <summary>
        /// Pi divided by two, not pi squared: 3.14159... / 2 = 1.5707...
        /// </summary>
        public const double Pi_2 = 1.5707963267948966;
        public const double Sqrt1_2 = 0.7071067811865476;
        public const double Sqrt_2 = 1.4142135623730951;
    }
}
