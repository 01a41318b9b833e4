using System;
using Dalledor.Imaging;

namespace CarControl
{
    public static partial class ImageExtensions
    {
        /// <summary>
        /// Converts the image data into a matrix of type T and shows it. The image's current
        /// matrix is filled again when it is already a T of the same size, otherwise a new one is
        /// made; assigning it makes the image redraw.
        /// </summary>
        private static void UpdateImage<T>(Dalledor.Imaging.Image image, ImageData imageData)
            where T : class, IImageMatrix
        {
            T matrix = image.Matrix as T;
            if (matrix == null || ReferenceEquals(matrix, EmptyMatrix)
                || matrix.Width != imageData.Width || matrix.Height != imageData.Height)
            {
                matrix = (T)Activator.CreateInstance(typeof(T), imageData.Width, imageData.Height);
            }

            ColorSpaceConverter.GetConverter(imageData.Format, matrix.DataFormat).ConvertToMatrix(imageData, matrix);
            image.Matrix = matrix;
        }
    }
}
