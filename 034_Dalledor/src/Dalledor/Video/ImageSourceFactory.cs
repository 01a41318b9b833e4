/*
 * Base factory for image sources of type T. It keeps an allocator reference for derived classes
 * and a fixed extension array, which it passes to the derived CreateCore on each Create call.
 * Disposing releases the reference, and any later Create throws.
 */
using Dalledor.Framework;
using Dalledor.Imaging;
using System;


namespace Dalledor.Video
{
    public abstract class ImageSourceFactory<T> : IImageSourceFactory where T : IImageSource
    {
        /// <summary>
        /// Built the same way as in ImageSource: from the caller's reference when it has a value,
        /// otherwise around a new allocator.
        /// </summary>
        private readonly Reference<IImageDataAllocator> _imageDataAllocatorReference;
        private readonly IImageSourceExtension<T>[] _extensions;


        public abstract ImageSourceDescription Description
        {
            get;
        }


        protected ImageSourceFactory(IReadOnlyReference<IImageDataAllocator> imageDataAllocatorReference = null, params IImageSourceExtension<T>[] extensions)
        {
            _imageDataAllocatorReference = imageDataAllocatorReference != null && imageDataAllocatorReference.HasValue ? Reference.Copy(imageDataAllocatorReference) : Reference.Create<IImageDataAllocator>(ImageDataAllocator.CreateValueSource());
            // The params array is kept as given and the same instance goes to every CreateCore
            // call; it is empty when no extensions are passed and null if a caller passes null
            // explicitly.
            _extensions = extensions;
        }

        /// <summary>
        /// The finalizer passes false, so the reference is left alone there.
        /// </summary>
        ~ImageSourceFactory()
        {
            Dispose(false);
        }


        protected IReadOnlyReference<IImageDataAllocator> ImageDataAllocatorReference => _imageDataAllocatorReference;


        public T Create()
        {
            Verify.State.IsNotDisposed(this, IsDisposed);

            return CreateCore(_extensions);
        }

        protected abstract T CreateCore(IImageSourceExtension<T>[] extensions);

        IImageSource IImageSourceFactory.Create()
        {
            return Create();
        }


        #region Disposing

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                _imageDataAllocatorReference.Dispose();
            }
        }

        public bool IsDisposed
        {
            get;
            private set;
        }

        public void Dispose()
        {
            if (!IsDisposed)
            {
                Dispose(disposing: true);
                GC.SuppressFinalize(this);

                IsDisposed = true;
            }
        }
        #endregion
    }
}
