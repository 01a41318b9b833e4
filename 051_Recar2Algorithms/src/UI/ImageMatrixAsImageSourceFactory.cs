/*
 * Creates image sources backed by a fixed matrix, each paired with its setup control. Every Create
 * call builds a new ImageMatrixAsImageSource whose matrix starts as InitialImageMatrix, which may
 * be null. Sources from one factory therefore start with the same matrix instance, but a later
 * reassignment in one source does not affect the others.
 */
using System.Drawing;
using Dalledor.Imaging;
using Image = System.Drawing.Image;
using Dalledor.Localization;
using Dalledor.Verify;

namespace Recar2.Algorithms.UI
{
	public class ImageMatrixAsImageSourceFactory : IImageSourceFactory
	{
		public ImageMatrixAsImageSourceFactory(IImageMatrix initialImageMatrix = null)
		{
			InitialImageMatrix = initialImageMatrix;
		}

		public IImageMatrix InitialImageMatrix { get; }

		/// <summary>
		/// Read on each access, so the text reflects the strings loaded at that time.
		/// </summary>
		public string DisplayName => _displayNameSource.Value;
		public Image Icon => _icon;

		public ConfigurableImageSource Create(ConvenientAlgorithmSetupContext context)
		{
			Argument.IsNotNull(context, nameof(context));

			var source = new ImageMatrixAsImageSource
			{
				ImageMatrix = InitialImageMatrix
			};
			var control = new ImageMatrixSetupControl(source, context);

			return new ConfigurableImageSource(source, control);
		}

		private static LocalizationScope LocalizationScope { get; } = new LocalizationScope(
			"Recar2.Algorithms.ImageMatrixAsImageSourceFactory"
		);

		/// <summary>
		/// The icon and the display-name source are static, so all factory instances share them.
		/// </summary>
		private static Image _icon { get; } = Properties.Resources.ImgImageMatrixImageSource;

		private static IStringSource _displayNameSource { get; } = new LocalizedString(
			LocalizationScope + nameof(DisplayName),
			"Image"
		);
	}
}
