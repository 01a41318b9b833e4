using System.Windows.Forms;

namespace Dalledor.Video.IPConf
{
    /// <summary>
    /// How the wizard for a video source was closed and, on OK, the connection it set up with the
    /// provider and the video source it opened.
    /// </summary>
    public class ConfigurationResult
    {
        public ConfigurationResult(DialogResult dialogResult, IPCameraConnectionConfiguration configuration = null,
            IVideoSourceProvider videoSourceProvider = null, IVideoSource videoSource = null)
        {
            DialogResult = dialogResult;
            Configuration = configuration;
            VideoSourceProvider = videoSourceProvider;
            VideoSource = videoSource;
        }

        public DialogResult DialogResult { get; }

        public IPCameraConnectionConfiguration Configuration { get; }

        public IVideoSourceProvider VideoSourceProvider { get; }

        public IVideoSource VideoSource { get; }
    }
}
