// The part of the swresample binding that the original build generated from the class's attributes
// ([LibraryImports], [VersionFunction], [MinimumVersion], [MaximumVersion]): the constructor that
// reads the version, checks it and binds every entry point of the loaded library.
using System;
using System.ComponentModel;
using Native;

namespace FFmpeg
{
    internal sealed unsafe partial class swresample
    {
        public swresample(Library library)
        {
            _library = library;
            swresample_version = (delegate* unmanaged[Cdecl]<uint>)__generated__LoadRequired("swresample_version");
            Version = new FFmpegVersion(swresample_version());
            VersionChecker.CheckVersion("swresample", Version, new FFmpegVersion(4, 0, 100), new FFmpegVersion(4, 255, 255));
            swr_get_class = (delegate* unmanaged[Cdecl]<AVClass*>)__generated__LoadRequired("swr_get_class");
            swr_alloc = (delegate* unmanaged[Cdecl]<SwrContext*>)__generated__LoadRequired("swr_alloc");
            swr_init = (delegate* unmanaged[Cdecl]<SwrContext*, int>)__generated__LoadRequired("swr_init");
            swr_is_initialized = (delegate* unmanaged[Cdecl]<SwrContext*, int>)__generated__LoadRequired("swr_is_initialized");
            swr_alloc_set_opts = (delegate* unmanaged[Cdecl]<SwrContext*, long, AVSampleFormat, int, long, AVSampleFormat, int, int, void*, SwrContext*>)__generated__LoadRequired("swr_alloc_set_opts");
            swr_free = (delegate* unmanaged[Cdecl]<SwrContext**, void>)__generated__LoadRequired("swr_free");
            swr_close = (delegate* unmanaged[Cdecl]<SwrContext*, void>)__generated__LoadRequired("swr_close");
            swr_convert = (delegate* unmanaged[Cdecl]<SwrContext*, byte**, int, byte**, int, int>)__generated__LoadRequired("swr_convert");
            swr_next_pts = (delegate* unmanaged[Cdecl]<SwrContext*, long, long>)__generated__LoadRequired("swr_next_pts");
            swr_set_compensation = (delegate* unmanaged[Cdecl]<SwrContext*, int, int, int>)__generated__LoadRequired("swr_set_compensation");
            swr_set_channel_mapping = (delegate* unmanaged[Cdecl]<SwrContext*, int*, int>)__generated__LoadRequired("swr_set_channel_mapping");
            swr_build_matrix = (delegate* unmanaged[Cdecl]<ulong, ulong, double, double, double, double, double, double*, int, AVMatrixEncoding, void*, int>)__generated__LoadRequired("swr_build_matrix");
            swr_set_matrix = (delegate* unmanaged[Cdecl]<SwrContext*, double*, int, int>)__generated__LoadRequired("swr_set_matrix");
            swr_drop_output = (delegate* unmanaged[Cdecl]<SwrContext*, int, int>)__generated__LoadRequired("swr_drop_output");
            swr_inject_silence = (delegate* unmanaged[Cdecl]<SwrContext*, int, int>)__generated__LoadRequired("swr_inject_silence");
            swr_get_delay = (delegate* unmanaged[Cdecl]<SwrContext*, long, long>)__generated__LoadRequired("swr_get_delay");
            swr_get_out_samples = (delegate* unmanaged[Cdecl]<SwrContext*, int, int>)__generated__LoadRequired("swr_get_out_samples");
            swresample_configuration = (delegate* unmanaged[Cdecl]<sbyte*>)__generated__LoadRequired("swresample_configuration");
            swresample_license = (delegate* unmanaged[Cdecl]<sbyte*>)__generated__LoadRequired("swresample_license");
            swr_convert_frame = (delegate* unmanaged[Cdecl]<SwrContext*, AVFrame*, AVFrame*, int>)__generated__LoadRequired("swr_convert_frame");
            swr_config_frame = (delegate* unmanaged[Cdecl]<SwrContext*, AVFrame*, AVFrame*, int>)__generated__LoadRequired("swr_config_frame");
        }
    }
}
