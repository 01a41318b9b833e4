/*
 * Declares an enum naming two configuration targets, a video source and an image source.
 */
namespace Dalledor.Video.IPConf;

public enum ConfigurationTarget
{
    VideoSource,
    ImageSource
}
