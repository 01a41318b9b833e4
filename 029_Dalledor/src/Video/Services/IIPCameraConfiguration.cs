namespace Dalledor.Video.Services;

/// <summary>
/// The service of an image source that takes its connection from an IP camera's connection
/// configuration and gives it back.
/// </summary>
public interface IIPCameraConfiguration
{
    bool CanConfigure(IPCameraConnectionConfiguration? configuration);

    void Configure(IPCameraConnectionConfiguration configuration);

    IPCameraConnectionConfiguration? TryGetConfiguration();
}
