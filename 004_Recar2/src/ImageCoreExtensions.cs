/*
 * Opens the capture area and plate size setup dialog for a video channel, with preview images
 * taken from image matrices, and returns the dialog result.
 */
using Dalledor;
using Recar2.Algorithms.UI;
using Recar2.Core;
using Recar2.Core.UI;
using System.Windows.Forms;

namespace Recar2
{
	public static class ImageCoreExtensions
	{
		public static DialogResult ShowCaptureAreaAndPlateSizeSetupForm(this IVideoChannel videoChannel, IWin32Window owner)
		{
			Verify.Argument.IsNotNull(videoChannel, "videoChannel");
			// Needs the concrete VideoChannel; any other IVideoChannel implementation throws
			// InvalidCastException here.
			VideoChannel vc = (VideoChannel)videoChannel;
			var context = vc.CreateDefaultCaptureAreaAndPlateSizeSetupContext(new ConvenientSetupUIConfiguration());
			var factory = new ImageMatrixAsPreviewImageSourceFactory(vc.Kernel.ImageDataAllocator);
			// Replaces the context's preview sources with this single factory, which uses the
			// kernel's allocator.
			context.ImageSourceFactories = new IPreviewImageSourceFactory[] { factory };
			return vc.SetupCaptureAreaAndPlateSize(context, owner).DialogResult;
		}
	}
}
