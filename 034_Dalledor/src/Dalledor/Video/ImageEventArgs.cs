using System;
using Dalledor.Imaging;

namespace Dalledor.Video {
    /// <summary>
    /// Image event arguments.
    /// </summary>
    public sealed class ImageEventArgs : EventArgs {

        /// <summary>
        /// Creates image event args.
        /// </summary>
        /// <param name="image">Video image.</param>
        public ImageEventArgs(Image image) {
            // The image is stored as given, and null is not rejected here.
            Image = image;
        }

        /// <summary>
        /// Video image.
        /// </summary>
        public Image Image { get; }
    }
}
