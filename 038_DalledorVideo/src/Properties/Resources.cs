using System.Drawing;

namespace Dalledor.Video.Properties
{
    /// <summary>
    /// The small images of the file and test video setup controls. The part came without its
    /// image resources, so they are absent (null); the buttons and labels then show none.
    /// </summary>
    internal static class Resources
    {
        internal static Bitmap delay => null;

        internal static Bitmap streams => null;

        internal static Bitmap dir => null;

        internal static Bitmap palette => null;

        internal static Bitmap rotate => null;

        internal static Bitmap folder => null;

        internal static Bitmap start32 => null;

        internal static Bitmap stop32 => null;
    }
}
