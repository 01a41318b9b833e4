namespace Dalledor.Imaging 
{
    /// <summary>
    /// Jpeg defined colour spaces which are used during coding and decoding 
    /// jpeg files and jpeg managed images
    /// </summary>
    public enum JpegColorSpace
    {
        /// <summary>
        /// Undefined colorspace
        /// </summary>
        Unknown,
        /// <summary>
        /// One component per pixel, 8 bits. Only Y channel is used to create colour using grayscale colour table
        /// </summary>
        Grayscale,
        /// <summary>
        /// Three components per pixel, each of which is one byte - R, G, B respectively
        /// </summary>
        RGB,
        /// <summary>
        /// Same as YCbCr, Y, Cb, Cr
        /// </summary>
        YCbCr,
        /// <summary>
        /// C, M, Y and K components per pixel, each of which is one byte
        /// </summary>
        CMYK, 
        /// <summary>
        /// Y, Cb, Cr and K ponents per pixel, each of which is one byte. Y, Cb and Cr are then used for inversion to create RGB
        /// </summary>
        YCCK,
        /// <summary>
        /// Contains only interleaved bgr pixels
        /// </summary>
        BG_RGB,
        /// <summary>
        /// Contains YCrCb channels in interleave form
        /// </summary>
        BG_YCC
    }
}
