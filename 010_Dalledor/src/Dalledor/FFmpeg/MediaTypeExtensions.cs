using FFmpeg;

namespace Dalledor.FFmpeg;

/// <summary>
/// FFmpeg's name of a media type ("video", "audio", ...: av_get_media_type_string).
/// </summary>
public static class MediaTypeExtensions
{
    public static unsafe string GetName(this MediaType mediaType)
        => Utility.AsManagedString(lib.avutil.av_get_media_type_string((AVMediaType)mediaType)) ?? mediaType.ToString();
}
