namespace Dalledor.Imaging
{
    /// <summary>
    /// Represents the image which data is stored in the JPEG format.
    /// </summary>
    public sealed class JpegImageData : CompressedImageData
    {
        /// <summary>
        /// Creates a new instance of the <see cref="JpegImageData"/> class.
        /// </summary>
        /// <param name="data">The image data.</param>
        /// <param name="width">the image width.</param>
        /// <param name="height">The image height.</param>
        public JpegImageData(byte[] data, int width, int height)
            : base(data, width, height, JpegImageFormat.JpegDataFormat) { }
        /// <summary>
        /// Creates a clear <see cref="JpegImageData"/> instance with the specified <paramref name="width"/> and <paramref name="height"/>.
        /// </summary>
        /// <param name="width">The image width.</param>
        /// <param name="height">The image height.</param>
        public JpegImageData(int width, int height)
            : base(width, height, JpegImageFormat.JpegDataFormat) { }

        /// <summary>
        /// The image size that the JPEG header names.
        /// </summary>
        public static Dalledor.Primitives.Size ComputeSize(byte[] data)
        {
            if (data == null) throw new System.ArgumentNullException("data");

            return JpegImage.read_size(data);
        }
    }
}
