/*
 * Two public entry points build a ConfigurationContext, show the modal IP camera wizard over it
 * and package the outcome. The first targets a video source; the second targets an image source
 * and passes its chosen preview render context type into the context. Only an OK result carries
 * the configuration and the created objects, and any other result carries just the dialog result.
 * The context is disposed when ShowDialog returns, so the created objects are moved out of it
 * first.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Dalledor.GdiPlus;
using Dalledor.Imaging;
using Dalledor.Localization;
using Dalledor.Localization.WinForms;
using Dalledor.Video;
using Dalledor.Widgets;

namespace Dalledor.Video.IPConf
{
	/// <summary>
	/// Runs the wizard for the VideoSource target. On OK it returns the configuration together with the
	/// video source provider and the video source.
	/// </summary>
	public class IPCameraConnectionConfigurationWizard
	{
		[CanBeNull]
		public IIPAddressTester IPAddressTester { get; set; }

		[NotNull]
		public IReadOnlyList<StreamCaptureMethod> CaptureMethods { get; }

		public IPCameraConnectionConfigurationWizard([NotNull] IReadOnlyList<StreamCaptureMethod> captureMethods)
		{
			// The capture method list is required and stored as given; it is handed to each
			// context the wizard creates.
			Verify.Argument.IsNotNull(captureMethods, nameof(captureMethods));

			CaptureMethods = captureMethods;
		}

		public ConfigurationResult ShowDialog(IWin32Window owner = null)
		{
			using var context = new ConfigurationContext(ConfigurationTarget.VideoSource, CaptureMethods, IPAddressTester);

			DialogResult result;
			using (var form = new IPCameraConnectionWizard(context))
			{
				// With an owner the dialog centres on the owner; without one it centres on the
				// screen.
				form.StartPosition = owner is not null ? FormStartPosition.CenterParent : FormStartPosition.CenterScreen;
				result = owner is not null ? form.ShowDialog(owner) : form.ShowDialog();
			}

			if (result == DialogResult.OK)
			{
				// The provider and source are read and then cleared on the context, so they reach
				// the caller through the result rather than staying on the context that the using
				// declaration disposes at method exit. The configuration is read after they are
				// cleared.
				var videoSourceProvider = context.VideoSourceProvider;
				var videoSource = context.VideoSource;

				context.VideoSourceProvider = null;
				context.VideoSource = null;

				return new ConfigurationResult(result, context.GetConfiguration(), videoSourceProvider, videoSource);
			}

			return new ConfigurationResult(result);
		}
	}

	/// <summary>
	/// Same flow as the VideoSource wizard, but for the ImageSource target, which ends with
	/// SelectCaptureMethodStep2 and returns an image source factory and image source.
	/// </summary>
	public class IPCameraConnectionConfigurationWizard2
	{
		[CanBeNull]
		public IIPAddressTester IPAddressTester { get; set; }

		/// <summary>
		/// Defaults to GDI+ and is copied into a new context each time the dialog is shown.
		/// </summary>
		public WidgetRenderContextType PreviewRenderContextType { get; set; } = WidgetRenderContextType.GdiPlus;

		[NotNull]
		public IReadOnlyList<StreamCaptureMethod> CaptureMethods { get; }

		[CanBeNull]
		public IImageDataAllocator ImageDataAllocator { get; set; }

		public IPCameraConnectionConfigurationWizard2([NotNull] IReadOnlyList<StreamCaptureMethod> captureMethods)
		{
			Verify.Argument.IsNotNull(captureMethods, nameof(captureMethods));

			CaptureMethods = captureMethods;
		}

		public ConfigurationResult2 ShowDialog(IWin32Window owner = null)
		{
			using var context = new ConfigurationContext(ConfigurationTarget.ImageSource, CaptureMethods, IPAddressTester) { PreviewRenderContextType = PreviewRenderContextType };

			DialogResult result;
			using (var form = new IPCameraConnectionWizard(context))
			{
				form.StartPosition = owner is not null ? FormStartPosition.CenterParent : FormStartPosition.CenterScreen;
				result = owner is not null ? form.ShowDialog(owner) : form.ShowDialog();
			}

			if (result == DialogResult.OK)
			{
				// As in the video source wizard, the factory and image source are moved out of the
				// context before it is disposed, and only on OK.
				var imageSourceFactory = context.ImageSourceFactory;
				var imageSource = context.ImageSource;

				context.ImageSourceFactory = null;
				context.ImageSource = null;

				return new ConfigurationResult2(result, context.GetConfiguration(), imageSourceFactory, imageSource);
			}

			return new ConfigurationResult2(result);
		}
	}
}
