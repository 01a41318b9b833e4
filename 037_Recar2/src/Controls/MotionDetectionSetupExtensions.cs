using Dalledor.Verify;
using System.Windows.Forms;

namespace Recar2.Controls
{
    internal static class MotionDetectionSetupExtensions
    {
        public static decimal GetNormalizeValue(this TrackBar track)
        {
            Argument.IsNotNull(track, "track");

            // Maps the slider position to a fraction of its range, with Minimum subtracted from
            // Value; SetNormalizeValue applies the inverse with Minimum added back, so the two
            // round-trip only up to truncation.
            decimal value = (decimal)(track.Value - track.Minimum) / (decimal)(track.Maximum - track.Minimum);
            return value;
        }

        public static void SetNormalizeValue(this TrackBar track, decimal value)
        {
            Argument.IsNotNull(track, "track");
            Argument.IsInRange(0.0M, value, 1.0M, "value");

            // The product is truncated to int, so a fraction between two steps rounds toward zero.
            int trackValue = (int)(value * (decimal)(track.Maximum - track.Minimum)) + track.Minimum;
            track.Value = trackValue;
        }
    }
}
