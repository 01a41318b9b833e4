using System.Drawing;

namespace Recar2.Algorithms.UI
{
    /// <summary>
    /// Factory for creating <see cref="ConfigurableImageSource"/> instance based on <see cref="ConvenientAlgorithmSetupContext"/>.
    /// </summary>
    public interface IImageSourceFactory
    {
        /// <summary>
        /// Gets a display name of image source.
        /// </summary>
        string DisplayName { get; }

        /// <summary>
        /// Gets a icon of image source.
        /// </summary>
        Image Icon { get; }



        /// <summary>
        /// Creates image source.
        /// </summary>
        /// <param name="context">A context of current algorithm setup.</param>
        /// <returns><see cref="ConfigurableImageSource"/> instance.</returns>
        ConfigurableImageSource Create(ConvenientAlgorithmSetupContext context);
    }
}
