/*
 * An image source fed by direct calls to SendMatrix rather than by subscribing to another
 * provider. Each call distributes the matrix data to consumers and then raises the update event.
 * OnlyBWMatrix narrows the advertised matrix types to Matrix alone, and OriginalImageProvider
 * serves only to describe the source in ToString.
 */
using System;
using System.Collections.Generic;
using Dalledor.Imaging;
using Dalledor.Verify;
using Dalledor.Video;

namespace Dalledor.IPL
{
    /// <summary>
    /// Визуальный источник видео, получающий видеокадры от внешнего источника.
    /// </summary>
    internal sealed class OutputVideoSource : ImageProvider
    {
        private static readonly Type[] _supportedBwOnly = new Type[]
        {
            typeof (Matrix),
        };

        private static readonly Type[] _supportedTypes = new Type[]
        {
            typeof (Matrix),
            typeof (ColorMatrix),
        };

        //====================INPUTS==============================================================
        public IImageProvider OriginalImageProvider { get; internal set; }

        /// <summary>
        /// When set, only Matrix is advertised, so consumers cannot ask for ColorMatrix.
        /// </summary>
        public bool OnlyBWMatrix { get; set; }

        //====================INPUTS==============================================================

        public void SendMatrix(IImageMatrix matrix, MatrixUpdatedEventArgs args)
        {
            Argument.IsNotNull(matrix, "matrix");

            // The using block releases the data lock before the update event is raised.
            using (var data = matrix.LockData())
            {
                DistributeData(data);
            }

            RaiseMatrixUpdated(args);
        }

        public override string Name => "OutputVideoSource";

        public override IEnumerable<Type> SupportedMatrixTypes
        {
            get
            {
                if (OnlyBWMatrix) return _supportedBwOnly;
                return _supportedTypes;
            }
        }
        /// <summary>
        /// Yields, for example, "OutputVideoSource Origin:none" when no original provider is set.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0} Origin:{1}",
                Name,
                OriginalImageProvider?.ToString() ?? "none");
        }
    }
}
