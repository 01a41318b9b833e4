/*
 * Holds a video source's token, frame rate and resolution as read-only values set once in the
 * constructor.
 */
namespace Dalledor.Onvif.Media;

public class VideoSource
{
    public VideoSource(string token, float framerate, VideoResolution resolution)
    {
        Token = token;
        Framerate = framerate;
        Resolution = resolution;
    }

    public string Token { get; }
    public float Framerate { get; }
    public VideoResolution Resolution { get; }
}
