// The part of the swscale binding that the original build generated from the class's attributes
// ([LibraryImports], [VersionFunction], [MinimumVersion], [MaximumVersion]): the constructor that
// reads the version, checks it and binds every entry point of the loaded library.
using System;
using System.ComponentModel;
using Native;

namespace FFmpeg
{
    internal sealed unsafe partial class swscale
    {
        public swscale(Library library)
        {
            _library = library;
            swscale_version = (delegate* unmanaged[Cdecl]<uint>)__generated__LoadRequired("swscale_version");
            Version = new FFmpegVersion(swscale_version());
            VersionChecker.CheckVersion("swscale", Version, new FFmpegVersion(6, 0, 100), new FFmpegVersion(6, 255, 255));
            swscale_configuration = (delegate* unmanaged[Cdecl]<sbyte*>)__generated__LoadRequired("swscale_configuration");
            swscale_license = (delegate* unmanaged[Cdecl]<sbyte*>)__generated__LoadRequired("swscale_license");
            sws_get_class = (delegate* unmanaged[Cdecl]<AVClass*>)__generated__LoadRequired("sws_get_class");
            sws_alloc_context = (delegate* unmanaged[Cdecl]<SwsContext*>)__generated__LoadRequired("sws_alloc_context");
            sws_init_context = (delegate* unmanaged[Cdecl]<SwsContext*, SwsFilter*, SwsFilter*, int>)__generated__LoadRequired("sws_init_context");
            sws_freeContext = (delegate* unmanaged[Cdecl]<SwsContext*, void>)__generated__LoadRequired("sws_freeContext");
            sws_isSupportedInput = (delegate* unmanaged[Cdecl]<AVPixelFormat, int>)__generated__LoadRequired("sws_isSupportedInput");
            sws_isSupportedOutput = (delegate* unmanaged[Cdecl]<AVPixelFormat, int>)__generated__LoadRequired("sws_isSupportedOutput");
            sws_scale = (delegate* unmanaged[Cdecl]<SwsContext*, byte**, int*, int, int, byte**, int*, int>)__generated__LoadRequired("sws_scale");
            sws_scale_frame = (delegate* unmanaged[Cdecl]<SwsContext*, AVFrame*, AVFrame*, int>)__generated__LoadRequired("sws_scale_frame");
            sws_getCachedContext = (delegate* unmanaged[Cdecl]<SwsContext*, int, int, AVPixelFormat, int, int, AVPixelFormat, int, SwsFilter*, SwsFilter*, double*, SwsContext*>)__generated__LoadRequired("sws_getCachedContext");
            sws_setColorspaceDetails = (delegate* unmanaged[Cdecl]<SwsContext*, int*, int, int*, int, int, int, int, int>)__generated__LoadRequired("sws_setColorspaceDetails");
            sws_getCoefficients = (delegate* unmanaged[Cdecl]<int, int*>)__generated__LoadRequired("sws_getCoefficients");
        }
    }
}
