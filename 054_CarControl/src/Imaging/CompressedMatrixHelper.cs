/*
 * Turns encoded bytes into an image matrix chosen by a format name, matched case-insensitively
 * against the BMP, JPEG and PNG entries of ImageFormats. TryCreateCompressedMatrix returns null
 * for any other name, and CreateCompressedMatrix turns that null into a NotSupportedException.
 */
using System;
using System.IO;
using Dalledor;
using Dalledor.Imaging;

namespace CarControl.Imaging
{
    public sealed class CompressedMatrixHelper
    {
        public static IImageMatrix TryCreateCompressedMatrix(string format, byte[] imageData)
        {
            Verify.Argument.IsNotNull(format, nameof(format));
            Verify.Argument.IsNotNull(imageData, nameof(imageData));

            if (StringComparer.OrdinalIgnoreCase.Equals(format, ImageFormats.BMP.Name))
            {
                // BMP data is decoded right away from a read-only stream, which is disposed only
                // after LoadFrom has returned.
                using (MemoryStream stream = new MemoryStream(imageData, writable: false))
                {
                    return ColorMatrix.LoadFrom(stream);
                }
            }

            if (StringComparer.OrdinalIgnoreCase.Equals(format, ImageFormats.JPEG.Name))
            {
                // An empty array yields a matrix built with only the data format and no image
                // bytes; the PNG branch below does the same.
                return (imageData.Length == 0)
                    ? new CompressedMatrix(JpegImageFormat.JpegDataFormat)
                    : new CompressedMatrix(imageData, JpegImageFormat.JpegDataFormat);
            }

            if (StringComparer.OrdinalIgnoreCase.Equals(format, ImageFormats.PNG.Name))
            {
                return (imageData.Length == 0)
                    ? new CompressedMatrix(PngImageFormat.PngDataFormat)
                    : new CompressedMatrix(imageData, PngImageFormat.PngDataFormat);
            }

            return null;
        }

        public static IImageMatrix CreateCompressedMatrix(string format, byte[] imageData)
        {
            IImageMatrix matrix = TryCreateCompressedMatrix(format, imageData);
            if (matrix == null)
            {
                throw new NotSupportedException($"Format '{format}' is not supported.");
            }

            return matrix;
        }
    }
}
