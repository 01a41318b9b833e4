namespace Dalledor.Imaging
{
    /// <summary>
    /// Represents the image data stored in the PNG format.
    /// </summary>
    public sealed class PngImageData : CompressedImageData
    {
        /// <summary>
        /// Creates a new instance of the <see cref="PngImageData"/> class.
        /// </summary>
        /// <param name="data">The image data.</param>
        /// <param name="width">The image width.</param>
        /// <param name="height">The image height.</param>
        public PngImageData(byte[] data, int width, int height) : base(data, width, height, PngImageFormat.PngDataFormat){ }
        /// <summary>
        /// Creates a clear <see cref="PngImageData"/> with the specified <paramref name="width"/> and <paramref name="height"/>.
        /// </summary>
        /// <param name="width">The image width.</param>
        /// <param name="height">The image height.</param>
        public PngImageData(int width, int height) : base(width, height, PngImageFormat.PngDataFormat){ }

        /// <summary>
        /// The image size that the PNG header (IHDR) names.
        /// </summary>
        public static unsafe Dalledor.Primitives.Size ComputeSize(byte[] data)
        {
            if (data == null) throw new System.ArgumentNullException("data");

            fixed (byte* ptr = data)
                return Dalledor.Imaging.Png.PngImage.GetImageSize(ptr, data.Length);
        }
    }
}
