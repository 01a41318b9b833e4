/*
 * Presents one still image matrix as a preview image source. Assigning ImageMatrix refreshes
 * CurrentImage through the allocator and raises CurrentImageChanged when the image is released or
 * allocated. IsVideo is always false, and IsVideoChanged discards its handlers because it is never
 * raised.
 */
using Dalledor;
using Dalledor.Framework;
using Dalledor.Imaging;
using System;

namespace Recar2.Algorithms.UI
{
	public class ImageMatrixAsPreviewImageSource : IPreviewImageSource
	{
		private readonly IImageDataAllocator _imageDataAllocator;
		private readonly Reference<ImageData> _currentImage;
		private IImageMatrix _imageMatrix;
		private bool _isActive;

		public event EventHandler CurrentImageChanged;

		public event EventHandler IsActiveChanged;

		/// <summary>
		/// The accessors are empty: subscribers are not stored, which matches IsVideo never
		/// changing.
		/// </summary>
		event EventHandler IPreviewImageSource.IsVideoChanged
		{
			add { }
			remove { }
		}

		protected virtual void OnCurrentImageChanged( EventArgs e )
		{
			CurrentImageChanged?.Invoke( this, e );
		}

		protected virtual void OnIsActiveChanged( EventArgs e )
		{
			IsActiveChanged?.Invoke( this, e );
		}

		public ImageMatrixAsPreviewImageSource( IImageDataAllocator imageDataAllocator )
		{
			Verify.Argument.IsNotNull( imageDataAllocator, nameof( imageDataAllocator ) );
			_imageDataAllocator = imageDataAllocator;
			_currentImage = new Reference<ImageData>();
		}

		public IImageMatrix ImageMatrix
		{
			get { return _imageMatrix; }
			set
			{
				// This is a reference comparison, so editing the pixels of the same matrix and
				// assigning it again does not refresh. Derived classes can call UpdateCurrentImage
				// directly for that.
				if ( _imageMatrix != value )
				{
					_imageMatrix = value;
					UpdateCurrentImage();
				}
			}
		}

		public bool IsActive
		{
			get { return _isActive; }
			set
			{
				if ( _isActive != value )
				{
					_isActive = value;
					OnIsActiveChanged( EventArgs.Empty );
				}
			}
		}

		protected void UpdateCurrentImage()
		{
			if ( ImageMatrix == null || ImageMatrix.IsEmpty )
			{
				// For a null or empty matrix, the held image is released, and the event fires only
				// if an image was actually held.
				if ( _currentImage.HasValue )
				{
					_currentImage.UnreferenceValue();
					OnCurrentImageChanged( EventArgs.Empty );
				}
			}
			else
			{
				using ( var srcData = ImageMatrix.LockData() )
				{
					// The event fires only when the allocator reports success. On failure, the
					// previous CurrentImage stays and no event is raised.
					if ( _imageDataAllocator.TryAllocateCompatible( srcData, _currentImage, true ) )
					{
						OnCurrentImageChanged( EventArgs.Empty );
					}
				}
			}
		}

		[NotNull]
		public IReadOnlyReference<ImageData> CurrentImage
		{
			get { return _currentImage; }
		}

		bool IPreviewImageSource.IsVideo
		{
			get { return false; }
		}
	}
}
