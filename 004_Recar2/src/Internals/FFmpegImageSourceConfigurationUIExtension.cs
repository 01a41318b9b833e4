using Dalledor.Setup;
using Dalledor.Video.Services;

namespace Dalledor.Video.FFmpeg.WinForms
{
    /// <summary>
    /// Gives each FFmpeg image source its configuration UI: the FFmpeg setup control over the
    /// source's own parameters. VideoCore hands it to the FFmpeg image source factory.
    /// </summary>
    public sealed class FFmpegImageSourceConfigurationUIExtension : ConfigurationUIExtension<FFmpegImageSource>
    {
        protected override ISetupControl CreateSetupControl(FFmpegImageSource imageSource)
        {
            return new FFmpegImageSourceSetupControl(imageSource);
        }
    }
}
