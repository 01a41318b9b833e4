using Dalledor.AppServices;
using Dalledor.Reflection;
using Dalledor.Video.Services;

namespace Dalledor.Video.FFmpeg;

internal sealed class FFmpegImageSourceIPCameraConfiguration : IIPCameraConfiguration
{
    public FFmpegImageSourceIPCameraConfiguration(IParametersSource<FFmpegImageSourceParameters> parametersSource)
    {
        Verify.Argument.IsNotNull(parametersSource);

        ParametersSource = parametersSource;
    }

    private IParametersSource<FFmpegImageSourceParameters> ParametersSource { get; }

    public bool CanConfigure(IPCameraConnectionConfiguration? configuration)
    {
        // Protocol must equal "rtsp" exactly, case included; a null configuration gives false.
        return configuration?.Protocol == "rtsp";
    }

    public void Configure(IPCameraConnectionConfiguration configuration)
    {
        Verify.Argument.IsNotNull(configuration);
        Verify.Argument.IsTrue(CanConfigure(configuration), nameof(configuration), "Specified configuration is not supported.");

        using Dalledor.Reflection.ParametersSourceExtensions.ParametersModificationContext<FFmpegImageSourceParameters> scope = ParametersSource.Modify();
        // StreamUrl is the only member set here.
        scope.SetValue<string>(p => p.StreamUrl, configuration.ToUri(true).ToString());
    }

    public IPCameraConnectionConfiguration? TryGetConfiguration()
    {
        string? streamUrl = ParametersSource.Parameters.StreamUrl;

        return streamUrl is not null
               && streamUrl.StartsWith("rtsp://")
               && Uri.TryCreate(streamUrl, UriKind.Absolute, out Uri? uri)
                   ? IPCameraConnectionConfiguration.FromUri(uri)
                   : null;
    }
}
