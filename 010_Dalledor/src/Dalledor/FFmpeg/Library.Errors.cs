using FFmpeg;

namespace Dalledor.FFmpeg;

// The text FFmpeg gives an error code (av_strerror).
public static partial class Library
{
    internal static unsafe string GetErrorMessage(int ret)
    {
        const int size = 256;
        sbyte* buffer = stackalloc sbyte[size];
        if (lib.avutil.av_strerror(ret, buffer, size) < 0)
            return "FFmpeg error " + ret + ".";

        return Utility.AsManagedString(buffer);
    }
}
