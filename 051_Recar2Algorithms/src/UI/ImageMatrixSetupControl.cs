/*
 * Lets the user replace the image matrix of a preview image source by pasting from the clipboard
 * or opening a file. When the setup context carries video resolution info, a warning panel shows
 * while the image size differs from that resolution. The panel is refreshed through the source's
 * CurrentImageChanged event, and Dispose detaches that handler. A failed paste or load plays the
 * asterisk sound and leaves the current image unchanged.
 */
using System;
using System.Windows.Forms;
using Dalledor;
using Dalledor.Imaging;
using Dalledor.Imaging.GdiPlus;
using Dalledor.Localization;
using Dalledor.Localization.WinForms;
using Dalledor.Setup;
using Dalledor.Verify;
using Recar2.Algorithms.UI.Properties;

namespace Recar2.Algorithms.UI
{
	internal partial class ImageMatrixSetupControl : CommonSetupControl
	{
		public ImageMatrixSetupControl(ImageMatrixAsPreviewImageSource imageSource,
			ConvenientAlgorithmSetupContext context)
		{
			Argument.IsNotNull(imageSource, nameof(imageSource));
			Argument.IsNotNull(context, nameof(context));

			ImageSource = imageSource;
			Context = context; //-V3112

			InitializeComponent();
			this.Localize(LocalizationScope);

			// Without resolution info the handler is never attached, and the warning panel keeps
			// its designer state of hidden.
			if (Context.VideoResolutionInfo != null)
			{
				UpdateImageSizeWarning();
				ImageSource.CurrentImageChanged += OnImageMatrixChanged;
			}

			// The file button stays disabled without a serializer, which is why the load handler
			// can dereference ImageMatrixSerializer with the null-forgiving operator.
			_btnLoadFromFile.Enabled = context.ImageMatrixSerializer != null;
		}

		private ImageMatrixAsPreviewImageSource ImageSource { get; }

		private ConvenientAlgorithmSetupContext Context { get; }

		private bool ImageMatchesResolution()
		{
			// Any missing or unusable input counts as a match, so no warning appears; for example,
			// a 1920x1080 resolution with a 1280x720 image returns false and shows the panel.
			if (Context.VideoResolutionInfo == null) { return true; }
			if (ImageSource.ImageMatrix == null || ImageSource.ImageMatrix.IsEmpty) { return true; }
			var resolution = new System.Drawing.Size(Context.VideoResolutionInfo.Width, Context.VideoResolutionInfo.Height);
			if (resolution.Width <= 0 || resolution.Height <= 0) { return true; }
			return (resolution.Width == ImageSource.ImageMatrix.Width) && (resolution.Height == ImageSource.ImageMatrix.Height);
		}

		private void UpdateImageSizeWarning() => _pnlImageSizeWarning.Visible = !ImageMatchesResolution();

		/// <summary>
		/// A bitmap on the clipboard wins. Otherwise, if a serializer exists, the last non-blank
		/// path in a file-drop list is loaded. Any other content, or any non-critical exception,
		/// yields null.
		/// </summary>
		private IImageMatrix? LoadImageMatrixFromClipboard()
		{
			try
			{
				using var image = Clipboard.GetImage();
				if (image is System.Drawing.Bitmap gdiPlusBitmap)
					return ColorMatrix.LoadFrom(GdiPlusMatrixReader.Instance, gdiPlusBitmap);

				if (Context.ImageMatrixSerializer != null)
				{
					if (Clipboard.GetData(DataFormats.FileDrop) is string[] paths && paths.Length > 0)
					{
						var filename = paths[^1];
						if (!string.IsNullOrWhiteSpace(filename))
							return Context.ImageMatrixSerializer.LoadFromFile(filename);
					}
				}
			}
			catch (Exception e) when (!e.IsCritical())
			{
			}
			return null;
		}

		private void OnImageMatrixChanged(object? sender, EventArgs e) => UpdateImageSizeWarning();

		private void _btnPasteFromClipboard_Click(object? sender, EventArgs e)
		{
			var imageMatrix = LoadImageMatrixFromClipboard();
			// A null result leaves ImageSource untouched and only plays the error sound.
			if (imageMatrix == null) { PlayErrorSound(); }
			else { ImageSource.ImageMatrix = imageMatrix; }
		}

		private void _btnLoadFromFile_Click(object? sender, EventArgs e)
		{
			using var dialog = new OpenFileDialog
			{
				Filter = Context.ImageMatrixSerializer!.OpenFileDialogFilter,
				CheckFileExists = true,
			};

			if (dialog.ShowDialog(this) == DialogResult.OK)
			{
				try
				{
					// If loading throws a non-critical exception, the previous image matrix is
					// kept.
					ImageSource.ImageMatrix = Context.ImageMatrixSerializer.LoadFromFile(dialog.FileName);
				}
				catch (Exception err) when (!err.IsCritical())
				{
					PlayErrorSound();
				}
			}
		}

		/// <summary>
		/// Exceptions from playing the sound are swallowed, so reporting an error cannot raise a
		/// new one.
		/// </summary>
		private static void PlayErrorSound()
		{
			try
			{
				System.Media.SystemSounds.Asterisk.Play();
			}
			catch (Exception e) when (!e.IsCritical())
			{
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Detaching here stops the image source from calling this control after it is
				// disposed.
				ImageSource.CurrentImageChanged -= OnImageMatrixChanged;
				components?.Dispose();
			}
			base.Dispose(disposing);
		}

		private static LocalizationScope LocalizationScope { get; } = new LocalizationScope("Recar2.Algorithms.ImageMatrixSetupControl");
	}
}
