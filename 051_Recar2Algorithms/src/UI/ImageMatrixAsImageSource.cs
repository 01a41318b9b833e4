/*
 * Holds a single image matrix that is set from outside and presents it as an image source that
 * never reports video. IsVideo is always false, and handlers added to IsVideoChanged are
 * discarded. Assigning a different matrix instance raises ImageMatrixChanged, and flipping
 * IsActive raises IsActiveChanged.
 */
using System;
using Dalledor.Imaging;
using Dalledor.Setup.Settings;

namespace Recar2.Algorithms.UI
{
	public class ImageMatrixAsImageSource : IImageSource
	{
		private IImageMatrix _imageMatrix;
		private bool _isActive;

		public event EventHandler ImageMatrixChanged;
		public event EventHandler ImageMatrixUpdated;

		public event EventHandler IsActiveChanged;
		event EventHandler IImageSource.IsVideoChanged { add {} remove {} }

		protected virtual void OnImageMatrixChanged(EventArgs e) { ImageMatrixChanged?.Invoke(this, e); }
		protected virtual void OnImageMatrixUpdated(EventArgs e) { ImageMatrixUpdated?.Invoke(this, e); }

		protected virtual void OnIsActiveChanged(EventArgs e) { IsActiveChanged?.Invoke(this, e); }

		public IImageMatrix ImageMatrix
		{
			get { return _imageMatrix; }
			set
			{
				// The check is by reference, so assigning the same object again raises nothing,
				// even if its pixels have changed.
				if (!ReferenceEquals(_imageMatrix, value))
				{
					_imageMatrix = value;
					OnImageMatrixChanged(EventArgs.Empty);
				}
			}
		}
		public bool IsActive
		{
			get { return _isActive; }
			set
			{
				if (_isActive != value)
				{
					_isActive = value;
					OnIsActiveChanged(EventArgs.Empty);
				}
			}
		}
		bool IImageSource.IsVideo { get { return false; } }
	}
}
