/*
 * Computes the scale that brings an image to a size where a plate of the expected relative width
 * becomes the preferred pixel width.
 */
using Dalledor.IPL;
using Dalledor.IPL.Primitives;

namespace Recar2.Algorithms.Preprocessing
{
    public readonly struct ResizedImageData
    {
        public ResizedImageData(
            IMatrix matrix,
            double widthPlateInPercent,
            int preferredPlateWidth)
        {
            WidthPlateInPercent = widthPlateInPercent;
            PreferredPlateWidth = preferredPlateWidth;
            InitialImageWidth = matrix.Width;
            InitialImageHeight = matrix.Height;
            // Example: width 1000, WidthPlateInPercent 0.2 and preferred 100 give an expected
            // 200-pixel plate and a factor of 0.5, so a 1000x800 image becomes 500x400, with the
            // casts truncating.
            ResizeImageFactor = 1d / ((InitialImageWidth * WidthPlateInPercent) / preferredPlateWidth);

            ResizedImageWidth = (int)(ResizeImageFactor * InitialImageWidth);
            ResizedImageHeight = (int)(ResizeImageFactor * InitialImageHeight);
        }


        public int InitialImageWidth { get; }


        public int InitialImageHeight { get; }


        public int ResizedImageWidth { get; }


        public int ResizedImageHeight { get; }


        public double WidthPlateInPercent { get; }


        public int PreferredPlateWidth { get; }


        public double ResizeImageFactor { get; }
    }
}
