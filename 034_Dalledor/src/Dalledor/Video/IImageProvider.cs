using System;
using System.Collections.Generic;
using Dalledor.Imaging;

namespace Dalledor.Video
{
    /// <summary>
    /// A device or source that hands out images: clients attach matrices of the types it supports,
    /// and it fills them and raises <see cref="MatrixUpdated"/> for every new image.
    /// </summary>
    [Obsolete("VideoSource and related types are deprecated. Use IImageSource instead.")]
    public interface IImageProvider
    {
        /// <summary>Occurs when the attached matrices were filled with a new image.</summary>
        event EventHandler<MatrixUpdatedEventArgs> MatrixUpdated;

        /// <summary>Occurs when <see cref="PreferredMatrixType"/> changed.</summary>
        event EventHandler PreferredMatrixTypeChanged;

        /// <summary>Gets the name of the provider.</summary>
        string Name { get; }

        /// <summary>Gets the matrix types that can be attached.</summary>
        IEnumerable<Type> SupportedMatrixTypes { get; }

        /// <summary>Gets the matrix type the images are best received in.</summary>
        Type PreferredMatrixType { get; }

        IImageMatrix CreatePreferredMatrix();

        bool MatrixSupported(Type matrixType);

        bool MatrixSupported(IImageMatrix matrix);

        bool MatrixSupported<T>() where T : class, IImageMatrix;

        /// <summary>Adds a matrix to be filled with every new image.</summary>
        void AttachMatrix(IImageMatrix matrix);

        void DetachMatrix(IImageMatrix matrix);

        void DetachAllMatrices();
    }
}
