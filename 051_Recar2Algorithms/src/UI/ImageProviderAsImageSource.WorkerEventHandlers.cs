/*
 * Handles events from the wrapped provider. A new frame is buffered and forwarded only while the
 * source is active, in Live mode and not disposing. A change of preferred matrix type replaces the
 * source matrix, using an empty Matrix when the provider returns null.
 */
using System;
using Dalledor.Imaging;
using Dalledor.Video;

namespace Recar2.Algorithms.UI
{
	internal sealed partial class ImageProviderAsImageSource
	{
		private void OnMatrixUpdated(object sender, MatrixUpdatedEventArgs e)
		{
			if (!IsDisposing
				&& IsActive
				&& Mode == ImageProviderMode.Live)
			{
				AddMatrixToBuffer();
				OnImageMatrixUpdated(e);
			}
		}

		private void OnPreferredMatrixTypeChanged(object sender, EventArgs e)
		{
			if (!IsDisposing && !IsDisposed)
			{
				ImageSourceMatrix = ImageProvider.CreatePreferredMatrix() ?? new Matrix();
			}
		}
	}
}
