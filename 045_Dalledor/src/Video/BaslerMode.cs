namespace Dalledor.Video;
/// <summary>
/// Capture mode of the camera
/// </summary>
public enum BaslerMode
{
    /// <summary>
    /// Async capture
    /// </summary>
    Live,
    /// <summary>
    /// Sync capture
    /// </summary>
    Alarm
}
