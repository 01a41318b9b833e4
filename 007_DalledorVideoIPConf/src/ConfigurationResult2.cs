using System.Windows.Forms;

namespace Dalledor.Video.IPConf
{
    /// <summary>
    /// How the wizard for an output stream was closed and, on OK, the connection it set up with the
    /// image source factory and the image source it opened.
    /// </summary>
    public class ConfigurationResult2
    {
        public ConfigurationResult2(DialogResult dialogResult, IPCameraConnectionConfiguration configuration = null,
            IImageSourceFactory imageSourceFactory = null, IImageSource imageSource = null)
        {
            DialogResult = dialogResult;
            Configuration = configuration;
            ImageSourceFactory = imageSourceFactory;
            ImageSource = imageSource;
        }

        public DialogResult DialogResult { get; }

        public IPCameraConnectionConfiguration Configuration { get; }

        public IImageSourceFactory ImageSourceFactory { get; }

        public IImageSource ImageSource { get; }
    }
}
