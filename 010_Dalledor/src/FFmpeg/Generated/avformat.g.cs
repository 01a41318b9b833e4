// The part of the avformat binding that the original build generated from the class's attributes
// ([LibraryImports], [VersionFunction], [MinimumVersion], [MaximumVersion]): the constructor that
// reads the version, checks it and binds every entry point of the loaded library.
using System;
using System.ComponentModel;
using Native;

namespace FFmpeg
{
    internal sealed unsafe partial class avformat
    {
        private readonly Library _library;

        public readonly FFmpegVersion Version;

        [EditorBrowsable(EditorBrowsableState.Never)]
        private nint __generated__LoadRequired(string methodName)
        {
            nint funcPtr = _library.GetFunctionPointer(methodName);
            if (funcPtr != IntPtr.Zero) return funcPtr;

            if (methodName != "avformat_version") throw new MissingMethodException($"avformat v{Version.ToString()}: {methodName} not found.");
            else throw new MissingMethodException($"avformat: {methodName} not found.");
        }

        public void Dispose()
        {
            _library.Dispose();
        }

        public avformat(Library library)
        {
            _library = library;
            avformat_version = (delegate* unmanaged[Cdecl]<uint>)__generated__LoadRequired("avformat_version");
            Version = new FFmpegVersion(avformat_version());
            VersionChecker.CheckVersion("avformat", Version, new FFmpegVersion(59, 6, 100), new FFmpegVersion(59, 255, 255));
            avformat_configuration = (delegate* unmanaged[Cdecl]<sbyte*>)__generated__LoadRequired("avformat_configuration");
            avio_find_protocol_name = (delegate* unmanaged[Cdecl]<sbyte*, sbyte*>)__generated__LoadRequired("avio_find_protocol_name");
            avio_check = (delegate* unmanaged[Cdecl]<sbyte*, int, int>)__generated__LoadRequired("avio_check");
            avio_open_dir = (delegate* unmanaged[Cdecl]<AVIODirContext**, sbyte*, AVDictionary**, int>)__generated__LoadRequired("avio_open_dir");
            avio_read_dir = (delegate* unmanaged[Cdecl]<AVIODirContext*, AVIODirEntry**, int>)__generated__LoadRequired("avio_read_dir");
            avio_close_dir = (delegate* unmanaged[Cdecl]<AVIODirContext**, int>)__generated__LoadRequired("avio_close_dir");
            avio_free_directory_entry = (delegate* unmanaged[Cdecl]<AVIODirEntry**, void>)__generated__LoadRequired("avio_free_directory_entry");
            avio_alloc_context = (delegate* unmanaged[Cdecl]<byte*, int, int, void*, void*, void*, void*, AVIOContext*>)__generated__LoadRequired("avio_alloc_context");
            avio_context_free = (delegate* unmanaged[Cdecl]<AVIOContext**, void>)__generated__LoadRequired("avio_context_free");
            avio_w8 = (delegate* unmanaged[Cdecl]<AVIOContext*, int, void>)__generated__LoadRequired("avio_w8");
            avio_write = (delegate* unmanaged[Cdecl]<AVIOContext*, byte*, int, void>)__generated__LoadRequired("avio_write");
            avio_wl64 = (delegate* unmanaged[Cdecl]<AVIOContext*, ulong, void>)__generated__LoadRequired("avio_wl64");
            avio_wb64 = (delegate* unmanaged[Cdecl]<AVIOContext*, ulong, void>)__generated__LoadRequired("avio_wb64");
            avio_wl32 = (delegate* unmanaged[Cdecl]<AVIOContext*, uint, void>)__generated__LoadRequired("avio_wl32");
            avio_wb32 = (delegate* unmanaged[Cdecl]<AVIOContext*, uint, void>)__generated__LoadRequired("avio_wb32");
            avio_wl24 = (delegate* unmanaged[Cdecl]<AVIOContext*, uint, void>)__generated__LoadRequired("avio_wl24");
            avio_wb24 = (delegate* unmanaged[Cdecl]<AVIOContext*, uint, void>)__generated__LoadRequired("avio_wb24");
            avio_wl16 = (delegate* unmanaged[Cdecl]<AVIOContext*, uint, void>)__generated__LoadRequired("avio_wl16");
            avio_wb16 = (delegate* unmanaged[Cdecl]<AVIOContext*, uint, void>)__generated__LoadRequired("avio_wb16");
            avio_put_str = (delegate* unmanaged[Cdecl]<AVIOContext*, sbyte*, int>)__generated__LoadRequired("avio_put_str");
            avio_put_str16le = (delegate* unmanaged[Cdecl]<AVIOContext*, sbyte*, int>)__generated__LoadRequired("avio_put_str16le");
            avio_put_str16be = (delegate* unmanaged[Cdecl]<AVIOContext*, sbyte*, int>)__generated__LoadRequired("avio_put_str16be");
            avio_write_marker = (delegate* unmanaged[Cdecl]<AVIOContext*, long, AVIODataMarkerType, void>)__generated__LoadRequired("avio_write_marker");
            avio_seek = (delegate* unmanaged[Cdecl]<AVIOContext*, long, int, long>)__generated__LoadRequired("avio_seek");
            avio_size = (delegate* unmanaged[Cdecl]<AVIOContext*, long>)__generated__LoadRequired("avio_size");
            avio_feof = (delegate* unmanaged[Cdecl]<AVIOContext*, int>)__generated__LoadRequired("avio_feof");
            avio_flush = (delegate* unmanaged[Cdecl]<AVIOContext*, void>)__generated__LoadRequired("avio_flush");
            avio_read = (delegate* unmanaged[Cdecl]<AVIOContext*, byte*, int, int>)__generated__LoadRequired("avio_read");
            avio_read_partial = (delegate* unmanaged[Cdecl]<AVIOContext*, byte*, int, int>)__generated__LoadRequired("avio_read_partial");
            avio_r8 = (delegate* unmanaged[Cdecl]<AVIOContext*, int>)__generated__LoadRequired("avio_r8");
            avio_rl16 = (delegate* unmanaged[Cdecl]<AVIOContext*, uint>)__generated__LoadRequired("avio_rl16");
            avio_rl24 = (delegate* unmanaged[Cdecl]<AVIOContext*, uint>)__generated__LoadRequired("avio_rl24");
            avio_rl32 = (delegate* unmanaged[Cdecl]<AVIOContext*, uint>)__generated__LoadRequired("avio_rl32");
            avio_rl64 = (delegate* unmanaged[Cdecl]<AVIOContext*, ulong>)__generated__LoadRequired("avio_rl64");
            avio_rb16 = (delegate* unmanaged[Cdecl]<AVIOContext*, uint>)__generated__LoadRequired("avio_rb16");
            avio_rb24 = (delegate* unmanaged[Cdecl]<AVIOContext*, uint>)__generated__LoadRequired("avio_rb24");
            avio_rb32 = (delegate* unmanaged[Cdecl]<AVIOContext*, uint>)__generated__LoadRequired("avio_rb32");
            avio_rb64 = (delegate* unmanaged[Cdecl]<AVIOContext*, ulong>)__generated__LoadRequired("avio_rb64");
            avio_get_str = (delegate* unmanaged[Cdecl]<AVIOContext*, int, sbyte*, int, int>)__generated__LoadRequired("avio_get_str");
            avio_get_str16le = (delegate* unmanaged[Cdecl]<AVIOContext*, int, sbyte*, int, int>)__generated__LoadRequired("avio_get_str16le");
            avio_get_str16be = (delegate* unmanaged[Cdecl]<AVIOContext*, int, sbyte*, int, int>)__generated__LoadRequired("avio_get_str16be");
            avio_open = (delegate* unmanaged[Cdecl]<AVIOContext**, sbyte*, int, int>)__generated__LoadRequired("avio_open");
            avio_open2 = (delegate* unmanaged[Cdecl]<AVIOContext**, sbyte*, int, AVIOInterruptCB*, AVDictionary**, int>)__generated__LoadRequired("avio_open2");
            avio_close = (delegate* unmanaged[Cdecl]<AVIOContext*, int>)__generated__LoadRequired("avio_close");
            avio_closep = (delegate* unmanaged[Cdecl]<AVIOContext**, int>)__generated__LoadRequired("avio_closep");
            avio_open_dyn_buf = (delegate* unmanaged[Cdecl]<AVIOContext**, int>)__generated__LoadRequired("avio_open_dyn_buf");
            avio_get_dyn_buf = (delegate* unmanaged[Cdecl]<AVIOContext*, byte**, int>)__generated__LoadRequired("avio_get_dyn_buf");
            avio_close_dyn_buf = (delegate* unmanaged[Cdecl]<AVIOContext*, byte**, int>)__generated__LoadRequired("avio_close_dyn_buf");
            avio_enum_protocols = (delegate* unmanaged[Cdecl]<void**, int, sbyte*>)__generated__LoadRequired("avio_enum_protocols");
            avio_pause = (delegate* unmanaged[Cdecl]<AVIOContext*, int, int>)__generated__LoadRequired("avio_pause");
            avio_seek_time = (delegate* unmanaged[Cdecl]<AVIOContext*, int, long, int, long>)__generated__LoadRequired("avio_seek_time");
            avio_read_to_bprint = (delegate* unmanaged[Cdecl]<AVIOContext*, AVBPrint*, nuint, int>)__generated__LoadRequired("avio_read_to_bprint");
            avio_accept = (delegate* unmanaged[Cdecl]<AVIOContext*, AVIOContext**, int>)__generated__LoadRequired("avio_accept");
            avio_handshake = (delegate* unmanaged[Cdecl]<AVIOContext*, int>)__generated__LoadRequired("avio_handshake");
            av_get_packet = (delegate* unmanaged[Cdecl]<AVIOContext*, AVPacket*, int, int>)__generated__LoadRequired("av_get_packet");
            av_append_packet = (delegate* unmanaged[Cdecl]<AVIOContext*, AVPacket*, int, int>)__generated__LoadRequired("av_append_packet");
            av_stream_get_parser = (delegate* unmanaged[Cdecl]<AVStream*, AVCodecParserContext*>)__generated__LoadRequired("av_stream_get_parser");
            av_stream_get_end_pts = (delegate* unmanaged[Cdecl]<AVStream*, long>)__generated__LoadRequired("av_stream_get_end_pts");
            av_stream_add_side_data = (delegate* unmanaged[Cdecl]<AVStream*, AVPacketSideDataType, byte*, nuint, int>)__generated__LoadRequired("av_stream_add_side_data");
            av_stream_new_side_data = (delegate* unmanaged[Cdecl]<AVStream*, AVPacketSideDataType, nuint, byte*>)__generated__LoadRequired("av_stream_new_side_data");
            av_format_inject_global_side_data = (delegate* unmanaged[Cdecl]<AVFormatContext*, void>)__generated__LoadRequired("av_format_inject_global_side_data");
            av_stream_get_side_data = (delegate* unmanaged[Cdecl]<AVStream*, AVPacketSideDataType, nuint*, byte*>)__generated__LoadRequired("av_stream_get_side_data");
            avformat_license = (delegate* unmanaged[Cdecl]<sbyte*>)__generated__LoadRequired("avformat_license");
            avformat_network_init = (delegate* unmanaged[Cdecl]<int>)__generated__LoadRequired("avformat_network_init");
            avformat_network_deinit = (delegate* unmanaged[Cdecl]<int>)__generated__LoadRequired("avformat_network_deinit");
            av_muxer_iterate = (delegate* unmanaged[Cdecl]<void**, AVOutputFormat*>)__generated__LoadRequired("av_muxer_iterate");
            av_demuxer_iterate = (delegate* unmanaged[Cdecl]<void**, AVInputFormat*>)__generated__LoadRequired("av_demuxer_iterate");
            avformat_alloc_context = (delegate* unmanaged[Cdecl]<AVFormatContext*>)__generated__LoadRequired("avformat_alloc_context");
            avformat_free_context = (delegate* unmanaged[Cdecl]<AVFormatContext*, void>)__generated__LoadRequired("avformat_free_context");
            avformat_get_class = (delegate* unmanaged[Cdecl]<AVClass*>)__generated__LoadRequired("avformat_get_class");
            avformat_new_stream = (delegate* unmanaged[Cdecl]<AVFormatContext*, AVCodec*, AVStream*>)__generated__LoadRequired("avformat_new_stream");
            av_new_program = (delegate* unmanaged[Cdecl]<AVFormatContext*, int, AVProgram*>)__generated__LoadRequired("av_new_program");
            avformat_alloc_output_context2 = (delegate* unmanaged[Cdecl]<AVFormatContext**, AVOutputFormat*, sbyte*, sbyte*, int>)__generated__LoadRequired("avformat_alloc_output_context2");
            av_find_input_format = (delegate* unmanaged[Cdecl]<sbyte*, AVInputFormat*>)__generated__LoadRequired("av_find_input_format");
            av_probe_input_format = (delegate* unmanaged[Cdecl]<AVProbeData*, int, AVInputFormat*>)__generated__LoadRequired("av_probe_input_format");
            av_probe_input_format2 = (delegate* unmanaged[Cdecl]<AVProbeData*, int, int*, AVInputFormat*>)__generated__LoadRequired("av_probe_input_format2");
            av_probe_input_format3 = (delegate* unmanaged[Cdecl]<AVProbeData*, int, int*, AVInputFormat*>)__generated__LoadRequired("av_probe_input_format3");
            av_probe_input_buffer2 = (delegate* unmanaged[Cdecl]<AVIOContext*, AVInputFormat**, sbyte*, void*, uint, uint, int>)__generated__LoadRequired("av_probe_input_buffer2");
            av_probe_input_buffer = (delegate* unmanaged[Cdecl]<AVIOContext*, AVInputFormat**, sbyte*, void*, uint, uint, int>)__generated__LoadRequired("av_probe_input_buffer");
            avformat_open_input = (delegate* unmanaged[Cdecl]<AVFormatContext**, sbyte*, AVInputFormat*, AVDictionary**, int>)__generated__LoadRequired("avformat_open_input");
            avformat_find_stream_info = (delegate* unmanaged[Cdecl]<AVFormatContext*, AVDictionary**, int>)__generated__LoadRequired("avformat_find_stream_info");
            av_find_program_from_stream = (delegate* unmanaged[Cdecl]<AVFormatContext*, AVProgram*, int, AVProgram*>)__generated__LoadRequired("av_find_program_from_stream");
            av_program_add_stream_index = (delegate* unmanaged[Cdecl]<AVFormatContext*, int, uint, void>)__generated__LoadRequired("av_program_add_stream_index");
            av_find_best_stream = (delegate* unmanaged[Cdecl]<AVFormatContext*, AVMediaType, int, int, AVCodec**, int, int>)__generated__LoadRequired("av_find_best_stream");
            av_read_frame = (delegate* unmanaged[Cdecl]<AVFormatContext*, AVPacket*, int>)__generated__LoadRequired("av_read_frame");
            av_seek_frame = (delegate* unmanaged[Cdecl]<AVFormatContext*, int, long, int, int>)__generated__LoadRequired("av_seek_frame");
            avformat_seek_file = (delegate* unmanaged[Cdecl]<AVFormatContext*, int, long, long, long, int, int>)__generated__LoadRequired("avformat_seek_file");
            avformat_flush = (delegate* unmanaged[Cdecl]<AVFormatContext*, int>)__generated__LoadRequired("avformat_flush");
            av_read_play = (delegate* unmanaged[Cdecl]<AVFormatContext*, int>)__generated__LoadRequired("av_read_play");
            av_read_pause = (delegate* unmanaged[Cdecl]<AVFormatContext*, int>)__generated__LoadRequired("av_read_pause");
            avformat_close_input = (delegate* unmanaged[Cdecl]<AVFormatContext**, void>)__generated__LoadRequired("avformat_close_input");
            avformat_write_header = (delegate* unmanaged[Cdecl]<AVFormatContext*, AVDictionary**, int>)__generated__LoadRequired("avformat_write_header");
            avformat_init_output = (delegate* unmanaged[Cdecl]<AVFormatContext*, AVDictionary**, int>)__generated__LoadRequired("avformat_init_output");
            av_write_frame = (delegate* unmanaged[Cdecl]<AVFormatContext*, AVPacket*, int>)__generated__LoadRequired("av_write_frame");
            av_interleaved_write_frame = (delegate* unmanaged[Cdecl]<AVFormatContext*, AVPacket*, int>)__generated__LoadRequired("av_interleaved_write_frame");
            av_write_uncoded_frame = (delegate* unmanaged[Cdecl]<AVFormatContext*, int, AVFrame*, int>)__generated__LoadRequired("av_write_uncoded_frame");
            av_interleaved_write_uncoded_frame = (delegate* unmanaged[Cdecl]<AVFormatContext*, int, AVFrame*, int>)__generated__LoadRequired("av_interleaved_write_uncoded_frame");
            av_write_uncoded_frame_query = (delegate* unmanaged[Cdecl]<AVFormatContext*, int, int>)__generated__LoadRequired("av_write_uncoded_frame_query");
            av_write_trailer = (delegate* unmanaged[Cdecl]<AVFormatContext*, int>)__generated__LoadRequired("av_write_trailer");
            av_guess_format = (delegate* unmanaged[Cdecl]<sbyte*, sbyte*, sbyte*, AVOutputFormat*>)__generated__LoadRequired("av_guess_format");
            av_guess_codec = (delegate* unmanaged[Cdecl]<AVOutputFormat*, sbyte*, sbyte*, sbyte*, AVMediaType, AVCodecID>)__generated__LoadRequired("av_guess_codec");
            av_get_output_timestamp = (delegate* unmanaged[Cdecl]<AVFormatContext*, int, long*, long*, int>)__generated__LoadRequired("av_get_output_timestamp");
            av_guess_sample_aspect_ratio = (delegate* unmanaged[Cdecl]<AVFormatContext*, AVStream*, AVFrame*, AVRational>)__generated__LoadRequired("av_guess_sample_aspect_ratio");
            av_guess_frame_rate = (delegate* unmanaged[Cdecl]<AVFormatContext*, AVStream*, AVFrame*, AVRational>)__generated__LoadRequired("av_guess_frame_rate");
            avformat_query_codec = (delegate* unmanaged[Cdecl]<AVOutputFormat*, AVCodecID, int, int>)__generated__LoadRequired("avformat_query_codec");
        }
    }
}
