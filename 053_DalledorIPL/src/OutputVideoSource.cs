/*
 * Publishes processed frames as an image source. SendMatrix locks the given matrix, hands its data
 * to the base class for distribution, and raises the update event with the caller's arguments only
 * after the data lock is released. When OnlyBWMatrix is set, the matrix types it advertises shrink
 * to the monochrome type.
 */
using System;
using System.Collections.Generic;
using Dalledor.Imaging;
using Dalledor.Video;

namespace Dalledor.IPL {
    internal sealed class OutputVideoSource : ImageProvider {
        public IImageProvider OriginalImageProvider { get; internal set; }

        public bool OnlyBWMatrix { get; set; }

        /// <summary>
        /// A null matrix throws before anything is locked.
        /// </summary>
        public void SendMatrix(IImageMatrix matrix, MatrixUpdatedEventArgs args) {
            Verify.Argument.IsNotNull(matrix, "matrix");

            using ( var data = matrix.LockData() ) {
                base.DistributeData(data);
            }
            base.RaiseMatrixUpdated(args);
        }

        public override string Name
        {
            get { return "OutputVideoSource"; }
        }

        static readonly Type[] _supportedBwOnly = new[] { typeof(Matrix) };
        static readonly Type[] _supportedTypes = new[] { typeof(Matrix), typeof(ColorMatrix) };

        public override IEnumerable<Type> SupportedMatrixTypes {
            get { return OnlyBWMatrix ? _supportedBwOnly : _supportedTypes; }
        }

        public override string ToString() {
            // Example: with no origin set, this returns "OutputVideoSource Origin:none".
            return string.Format("{0} Origin:{1}", Name, OriginalImageProvider != null ? OriginalImageProvider.ToString() : "none");
        }
    }
}
