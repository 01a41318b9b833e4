// The part of the avfilter binding that the original build generated from the class's attributes
// ([LibraryImports], [VersionFunction], [MinimumVersion], [MaximumVersion]): the constructor that
// reads the version, checks it and binds every entry point of the loaded library.
using System;
using System.ComponentModel;
using Native;

namespace FFmpeg
{
    internal sealed unsafe partial class avfilter
    {
        private readonly Library _library;

        public readonly FFmpegVersion Version;

        [EditorBrowsable(EditorBrowsableState.Never)]
        private nint __generated__LoadRequired(string methodName)
        {
            nint funcPtr = _library.GetFunctionPointer(methodName);
            if (funcPtr != IntPtr.Zero) return funcPtr;

            if (methodName != "avfilter_version") throw new MissingMethodException($"avfilter v{Version.ToString()}: {methodName} not found.");
            else throw new MissingMethodException($"avfilter: {methodName} not found.");
        }

        public void Dispose()
        {
            _library.Dispose();
        }

        public avfilter(Library library)
        {
            _library = library;
            avfilter_version = (delegate* unmanaged[Cdecl]<uint>)__generated__LoadRequired("avfilter_version");
            Version = new FFmpegVersion(avfilter_version());
            VersionChecker.CheckVersion("avfilter", Version, new FFmpegVersion(8, 12, 100), new FFmpegVersion(8, 255, 255));
            av_buffersink_get_frame_flags = (delegate* unmanaged[Cdecl]<AVFilterContext*, AVFrame*, int, int>)__generated__LoadRequired("av_buffersink_get_frame_flags");
            av_buffersink_set_frame_size = (delegate* unmanaged[Cdecl]<AVFilterContext*, uint, void>)__generated__LoadRequired("av_buffersink_set_frame_size");
            av_buffersink_get_type = (delegate* unmanaged[Cdecl]<AVFilterContext*, AVMediaType>)__generated__LoadRequired("av_buffersink_get_type");
            av_buffersink_get_time_base = (delegate* unmanaged[Cdecl]<AVFilterContext*, AVRational>)__generated__LoadRequired("av_buffersink_get_time_base");
            av_buffersink_get_format = (delegate* unmanaged[Cdecl]<AVFilterContext*, int>)__generated__LoadRequired("av_buffersink_get_format");
            av_buffersink_get_frame_rate = (delegate* unmanaged[Cdecl]<AVFilterContext*, AVRational>)__generated__LoadRequired("av_buffersink_get_frame_rate");
            av_buffersink_get_w = (delegate* unmanaged[Cdecl]<AVFilterContext*, int>)__generated__LoadRequired("av_buffersink_get_w");
            av_buffersink_get_h = (delegate* unmanaged[Cdecl]<AVFilterContext*, int>)__generated__LoadRequired("av_buffersink_get_h");
            av_buffersink_get_sample_aspect_ratio = (delegate* unmanaged[Cdecl]<AVFilterContext*, AVRational>)__generated__LoadRequired("av_buffersink_get_sample_aspect_ratio");
            av_buffersink_get_channels = (delegate* unmanaged[Cdecl]<AVFilterContext*, int>)__generated__LoadRequired("av_buffersink_get_channels");
            av_buffersink_get_channel_layout = (delegate* unmanaged[Cdecl]<AVFilterContext*, ulong>)__generated__LoadRequired("av_buffersink_get_channel_layout");
            av_buffersink_get_sample_rate = (delegate* unmanaged[Cdecl]<AVFilterContext*, int>)__generated__LoadRequired("av_buffersink_get_sample_rate");
            av_buffersink_get_hw_frames_ctx = (delegate* unmanaged[Cdecl]<AVFilterContext*, AVBufferRef*>)__generated__LoadRequired("av_buffersink_get_hw_frames_ctx");
            av_buffersink_get_frame = (delegate* unmanaged[Cdecl]<AVFilterContext*, AVFrame*, int>)__generated__LoadRequired("av_buffersink_get_frame");
            av_buffersink_get_samples = (delegate* unmanaged[Cdecl]<AVFilterContext*, AVFrame*, int, int>)__generated__LoadRequired("av_buffersink_get_samples");
            av_buffersrc_parameters_alloc = (delegate* unmanaged[Cdecl]<AVBufferSrcParameters*>)__generated__LoadRequired("av_buffersrc_parameters_alloc");
            av_buffersrc_parameters_set = (delegate* unmanaged[Cdecl]<AVFilterContext*, AVBufferSrcParameters*, int>)__generated__LoadRequired("av_buffersrc_parameters_set");
            av_buffersrc_write_frame = (delegate* unmanaged[Cdecl]<AVFilterContext*, AVFrame*, int>)__generated__LoadRequired("av_buffersrc_write_frame");
            av_buffersrc_add_frame = (delegate* unmanaged[Cdecl]<AVFilterContext*, AVFrame*, int>)__generated__LoadRequired("av_buffersrc_add_frame");
            av_buffersrc_add_frame_flags = (delegate* unmanaged[Cdecl]<AVFilterContext*, AVFrame*, int, int>)__generated__LoadRequired("av_buffersrc_add_frame_flags");
            av_buffersrc_close = (delegate* unmanaged[Cdecl]<AVFilterContext*, long, uint, int>)__generated__LoadRequired("av_buffersrc_close");
            avfilter_configuration = (delegate* unmanaged[Cdecl]<sbyte*>)__generated__LoadRequired("avfilter_configuration");
            avfilter_license = (delegate* unmanaged[Cdecl]<sbyte*>)__generated__LoadRequired("avfilter_license");
            avfilter_pad_count = (delegate* unmanaged[Cdecl]<AVFilterPad*, int>)__generated__LoadRequired("avfilter_pad_count");
            avfilter_insert_filter = (delegate* unmanaged[Cdecl]<AVFilterLink*, AVFilterContext*, uint, uint, int>)__generated__LoadRequired("avfilter_insert_filter");
            avfilter_pad_get_name = (delegate* unmanaged[Cdecl]<AVFilterPad*, int, sbyte*>)__generated__LoadRequired("avfilter_pad_get_name");
            avfilter_pad_get_type = (delegate* unmanaged[Cdecl]<AVFilterPad*, int, AVMediaType>)__generated__LoadRequired("avfilter_pad_get_type");
            avfilter_link = (delegate* unmanaged[Cdecl]<AVFilterContext*, uint, AVFilterContext*, uint, int>)__generated__LoadRequired("avfilter_link");
            avfilter_link_free = (delegate* unmanaged[Cdecl]<AVFilterLink**, void>)__generated__LoadRequired("avfilter_link_free");
            avfilter_config_links = (delegate* unmanaged[Cdecl]<AVFilterContext*, int>)__generated__LoadRequired("avfilter_config_links");
            avfilter_process_command = (delegate* unmanaged[Cdecl]<AVFilterContext*, sbyte*, sbyte*, sbyte*, int, int, int>)__generated__LoadRequired("avfilter_process_command");
            av_filter_iterate = (delegate* unmanaged[Cdecl]<void**, AVFilter*>)__generated__LoadRequired("av_filter_iterate");
            avfilter_get_by_name = (delegate* unmanaged[Cdecl]<sbyte*, AVFilter*>)__generated__LoadRequired("avfilter_get_by_name");
            avfilter_init_str = (delegate* unmanaged[Cdecl]<AVFilterContext*, sbyte*, int>)__generated__LoadRequired("avfilter_init_str");
            avfilter_init_dict = (delegate* unmanaged[Cdecl]<AVFilterContext*, AVDictionary**, int>)__generated__LoadRequired("avfilter_init_dict");
            avfilter_free = (delegate* unmanaged[Cdecl]<AVFilterContext*, void>)__generated__LoadRequired("avfilter_free");
            avfilter_get_class = (delegate* unmanaged[Cdecl]<AVClass*>)__generated__LoadRequired("avfilter_get_class");
            avfilter_graph_alloc = (delegate* unmanaged[Cdecl]<AVFilterGraph*>)__generated__LoadRequired("avfilter_graph_alloc");
            avfilter_graph_alloc_filter = (delegate* unmanaged[Cdecl]<AVFilterGraph*, AVFilter*, sbyte*, AVFilterContext*>)__generated__LoadRequired("avfilter_graph_alloc_filter");
            avfilter_graph_get_filter = (delegate* unmanaged[Cdecl]<AVFilterGraph*, sbyte*, AVFilterContext*>)__generated__LoadRequired("avfilter_graph_get_filter");
            avfilter_graph_create_filter = (delegate* unmanaged[Cdecl]<AVFilterContext**, AVFilter*, sbyte*, sbyte*, void*, AVFilterGraph*, int>)__generated__LoadRequired("avfilter_graph_create_filter");
            avfilter_graph_set_auto_convert = (delegate* unmanaged[Cdecl]<AVFilterGraph*, uint, void>)__generated__LoadRequired("avfilter_graph_set_auto_convert");
            avfilter_graph_config = (delegate* unmanaged[Cdecl]<AVFilterGraph*, void*, int>)__generated__LoadRequired("avfilter_graph_config");
            avfilter_graph_free = (delegate* unmanaged[Cdecl]<AVFilterGraph**, void>)__generated__LoadRequired("avfilter_graph_free");
            avfilter_inout_alloc = (delegate* unmanaged[Cdecl]<AVFilterInOut*>)__generated__LoadRequired("avfilter_inout_alloc");
            avfilter_inout_free = (delegate* unmanaged[Cdecl]<AVFilterInOut**, void>)__generated__LoadRequired("avfilter_inout_free");
            avfilter_graph_parse = (delegate* unmanaged[Cdecl]<AVFilterGraph*, sbyte*, AVFilterInOut*, AVFilterInOut*, void*, int>)__generated__LoadRequired("avfilter_graph_parse");
            avfilter_graph_parse_ptr = (delegate* unmanaged[Cdecl]<AVFilterGraph*, sbyte*, AVFilterInOut**, AVFilterInOut**, void*, int>)__generated__LoadRequired("avfilter_graph_parse_ptr");
            avfilter_graph_parse2 = (delegate* unmanaged[Cdecl]<AVFilterGraph*, sbyte*, AVFilterInOut**, AVFilterInOut**, int>)__generated__LoadRequired("avfilter_graph_parse2");
            avfilter_graph_send_command = (delegate* unmanaged[Cdecl]<AVFilterGraph*, sbyte*, sbyte*, sbyte*, sbyte*, int, int, int>)__generated__LoadRequired("avfilter_graph_send_command");
            avfilter_graph_queue_command = (delegate* unmanaged[Cdecl]<AVFilterGraph*, sbyte*, sbyte*, sbyte*, int, double, int>)__generated__LoadRequired("avfilter_graph_queue_command");
            avfilter_graph_dump = (delegate* unmanaged[Cdecl]<AVFilterGraph*, sbyte*, sbyte*>)__generated__LoadRequired("avfilter_graph_dump");
            avfilter_graph_request_oldest = (delegate* unmanaged[Cdecl]<AVFilterGraph*, int>)__generated__LoadRequired("avfilter_graph_request_oldest");
        }
    }
}
