/*
 * Creates video-backed image sources for one provider. Each Create call wraps that same provider
 * in a new ImageProviderAsImageSource and pairs it with an ImageProviderSetupControl.
 */
using System.Drawing;
using Dalledor.Localization;
using Dalledor.Verify;
using Dalledor.Video;

namespace Recar2.Algorithms.UI
{
	public class ImageProviderAsImageSourceFactory : IImageSourceFactory
	{
		/// <summary>
		/// Throws when imageProvider is null.
		/// </summary>
		public ImageProviderAsImageSourceFactory(IImageProvider imageProvider)
		{
			Argument.IsNotNull(imageProvider, nameof(imageProvider));
			ImageProvider = imageProvider;
		}

		public IImageProvider ImageProvider { get; }

		public Image Icon => _icon;

		public string DisplayName => _displayNameSource.Value;

		/// <summary>
		/// Throws when context is null. The context is passed to both the source and its control.
		/// </summary>
		public ConfigurableImageSource Create(ConvenientAlgorithmSetupContext context)
		{
			Argument.IsNotNull(context, nameof(context));

			var source = new ImageProviderAsImageSource(ImageProvider, context);
			var control = new ImageProviderSetupControl(source, context);

			return new ConfigurableImageSource(source, control);
		}

		private static LocalizationScope LocalizationScope { get; } = new LocalizationScope(
			"Recar2.Algorithms.ImageProviderAsImageSourceFactory"
		);

		/// <summary>
		/// The icon and the display-name source are static, so all factory instances share them.
		/// </summary>
		private static Image _icon { get; } = Properties.Resources.ImgVideoImageSource;

		private static IStringSource _displayNameSource { get; } = new LocalizedString(
			LocalizationScope + nameof(DisplayName),
			"Video"
		);
	}
}
