/*
 * Pairs a required preview image source with an optional setup control. The constructor rejects a
 * null image source, but the setup control may be null.
 */
using Dalledor;
using Dalledor.Setup;
using Dalledor.Verify;

namespace Recar2.Algorithms.UI;

public class ConfigurableImageSource
{
    public ConfigurableImageSource([NotNull] IPreviewImageSource imageSource, [CanBeNull]ISetupControl setupControl = null)
    {
        Argument.IsNotNull(imageSource, nameof(imageSource));
        ImageSource = imageSource;
        SetupControl = setupControl;
    }

    [NotNull]
    public IPreviewImageSource ImageSource { get; }

    [CanBeNull]
    public ISetupControl SetupControl { get; }
}
