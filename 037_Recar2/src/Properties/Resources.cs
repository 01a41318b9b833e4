using System.Drawing;

namespace Recar2.Properties
{
    /// <summary>
    /// The images of the video channel screens and the camera screens. The part came without its
    /// image resources, so they are absent (null); the tabs, the camera message strip and the
    /// log window then show none.
    /// </summary>
    internal static class Resources
    {
        internal static Bitmap ImgVideo => null;

        internal static Bitmap ImgRecognition => null;

        internal static Bitmap ImgDirections => null;

        internal static Bitmap ImgOtherChannels => null;

        internal static Icon logIcon => null;

        internal static Bitmap exclamation => null;

        internal static Bitmap cross_circle_frame => null;

        internal static Bitmap network => null;

        internal static Bitmap tick_circle_frame => null;
    }
}
