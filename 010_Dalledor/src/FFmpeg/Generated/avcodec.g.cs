// The part of the avcodec binding that the original build generated from the class's attributes
// ([LibraryImports], [VersionFunction], [MinimumVersion], [MaximumVersion]): the constructor that
// reads the version, checks it and binds every entry point of the loaded library.
using System;
using System.ComponentModel;
using Native;

namespace FFmpeg
{
    internal sealed unsafe partial class avcodec
    {
        private readonly Library _library;

        public readonly FFmpegVersion Version;

        [EditorBrowsable(EditorBrowsableState.Never)]
        private nint __generated__LoadRequired(string methodName)
        {
            nint funcPtr = _library.GetFunctionPointer(methodName);
            if (funcPtr != IntPtr.Zero) return funcPtr;

            if (methodName != "avcodec_version") throw new MissingMethodException($"avcodec v{Version.ToString()}: {methodName} not found.");
            else throw new MissingMethodException($"avcodec: {methodName} not found.");
        }

        public void Dispose()
        {
            _library.Dispose();
        }

        public avcodec(Library library)
        {
            _library = library;
            avcodec_version = (delegate* unmanaged[Cdecl]<uint>)__generated__LoadRequired("avcodec_version");
            Version = new FFmpegVersion(avcodec_version());
            VersionChecker.CheckVersion("avcodec", Version, new FFmpegVersion(59, 0, 100), new FFmpegVersion(59, 255, 255));
            av_bsf_get_by_name = (delegate* unmanaged[Cdecl]<sbyte*, AVBitStreamFilter*>)__generated__LoadRequired("av_bsf_get_by_name");
            av_bsf_iterate = (delegate* unmanaged[Cdecl]<void**, AVBitStreamFilter*>)__generated__LoadRequired("av_bsf_iterate");
            av_bsf_alloc = (delegate* unmanaged[Cdecl]<AVBitStreamFilter*, AVBSFContext**, int>)__generated__LoadRequired("av_bsf_alloc");
            av_bsf_init = (delegate* unmanaged[Cdecl]<AVBSFContext*, int>)__generated__LoadRequired("av_bsf_init");
            av_bsf_send_packet = (delegate* unmanaged[Cdecl]<AVBSFContext*, AVPacket*, int>)__generated__LoadRequired("av_bsf_send_packet");
            av_bsf_receive_packet = (delegate* unmanaged[Cdecl]<AVBSFContext*, AVPacket*, int>)__generated__LoadRequired("av_bsf_receive_packet");
            av_bsf_flush = (delegate* unmanaged[Cdecl]<AVBSFContext*, void>)__generated__LoadRequired("av_bsf_flush");
            av_bsf_free = (delegate* unmanaged[Cdecl]<AVBSFContext**, void>)__generated__LoadRequired("av_bsf_free");
            av_bsf_get_class = (delegate* unmanaged[Cdecl]<AVClass*>)__generated__LoadRequired("av_bsf_get_class");
            av_bsf_list_alloc = (delegate* unmanaged[Cdecl]<AVBSFList*>)__generated__LoadRequired("av_bsf_list_alloc");
            av_bsf_list_free = (delegate* unmanaged[Cdecl]<AVBSFList**, void>)__generated__LoadRequired("av_bsf_list_free");
            av_bsf_list_append = (delegate* unmanaged[Cdecl]<AVBSFList*, AVBSFContext*, int>)__generated__LoadRequired("av_bsf_list_append");
            av_bsf_list_append2 = (delegate* unmanaged[Cdecl]<AVBSFList*, sbyte*, AVDictionary**, int>)__generated__LoadRequired("av_bsf_list_append2");
            av_bsf_list_finalize = (delegate* unmanaged[Cdecl]<AVBSFList**, AVBSFContext**, int>)__generated__LoadRequired("av_bsf_list_finalize");
            av_bsf_list_parse_str = (delegate* unmanaged[Cdecl]<sbyte*, AVBSFContext**, int>)__generated__LoadRequired("av_bsf_list_parse_str");
            av_bsf_get_null_filter = (delegate* unmanaged[Cdecl]<AVBSFContext**, int>)__generated__LoadRequired("av_bsf_get_null_filter");
            av_codec_iterate = (delegate* unmanaged[Cdecl]<void**, AVCodec*>)__generated__LoadRequired("av_codec_iterate");
            avcodec_find_decoder = (delegate* unmanaged[Cdecl]<AVCodecID, AVCodec*>)__generated__LoadRequired("avcodec_find_decoder");
            avcodec_find_decoder_by_name = (delegate* unmanaged[Cdecl]<sbyte*, AVCodec*>)__generated__LoadRequired("avcodec_find_decoder_by_name");
            avcodec_find_encoder = (delegate* unmanaged[Cdecl]<AVCodecID, AVCodec*>)__generated__LoadRequired("avcodec_find_encoder");
            avcodec_find_encoder_by_name = (delegate* unmanaged[Cdecl]<sbyte*, AVCodec*>)__generated__LoadRequired("avcodec_find_encoder_by_name");
            av_codec_is_encoder = (delegate* unmanaged[Cdecl]<AVCodec*, int>)__generated__LoadRequired("av_codec_is_encoder");
            av_codec_is_decoder = (delegate* unmanaged[Cdecl]<AVCodec*, int>)__generated__LoadRequired("av_codec_is_decoder");
            av_get_profile_name = (delegate* unmanaged[Cdecl]<AVCodec*, int, sbyte*>)__generated__LoadRequired("av_get_profile_name");
            avcodec_get_hw_config = (delegate* unmanaged[Cdecl]<AVCodec*, int, AVCodecHWConfig*>)__generated__LoadRequired("avcodec_get_hw_config");
            avcodec_descriptor_get = (delegate* unmanaged[Cdecl]<AVCodecID, AVCodecDescriptor*>)__generated__LoadRequired("avcodec_descriptor_get");
            avcodec_descriptor_next = (delegate* unmanaged[Cdecl]<AVCodecDescriptor*, AVCodecDescriptor*>)__generated__LoadRequired("avcodec_descriptor_next");
            avcodec_descriptor_get_by_name = (delegate* unmanaged[Cdecl]<sbyte*, AVCodecDescriptor*>)__generated__LoadRequired("avcodec_descriptor_get_by_name");
            avcodec_parameters_alloc = (delegate* unmanaged[Cdecl]<AVCodecParameters*>)__generated__LoadRequired("avcodec_parameters_alloc");
            avcodec_parameters_free = (delegate* unmanaged[Cdecl]<AVCodecParameters**, void>)__generated__LoadRequired("avcodec_parameters_free");
            avcodec_parameters_copy = (delegate* unmanaged[Cdecl]<AVCodecParameters*, AVCodecParameters*, int>)__generated__LoadRequired("avcodec_parameters_copy");
            av_get_audio_frame_duration2 = (delegate* unmanaged[Cdecl]<AVCodecParameters*, int, int>)__generated__LoadRequired("av_get_audio_frame_duration2");
            avcodec_configuration = (delegate* unmanaged[Cdecl]<sbyte*>)__generated__LoadRequired("avcodec_configuration");
            avcodec_license = (delegate* unmanaged[Cdecl]<sbyte*>)__generated__LoadRequired("avcodec_license");
            avcodec_alloc_context3 = (delegate* unmanaged[Cdecl]<AVCodec*, AVCodecContext*>)__generated__LoadRequired("avcodec_alloc_context3");
            avcodec_free_context = (delegate* unmanaged[Cdecl]<AVCodecContext**, void>)__generated__LoadRequired("avcodec_free_context");
            avcodec_get_class = (delegate* unmanaged[Cdecl]<AVClass*>)__generated__LoadRequired("avcodec_get_class");
            avcodec_parameters_from_context = (delegate* unmanaged[Cdecl]<AVCodecParameters*, AVCodecContext*, int>)__generated__LoadRequired("avcodec_parameters_from_context");
            avcodec_parameters_to_context = (delegate* unmanaged[Cdecl]<AVCodecContext*, AVCodecParameters*, int>)__generated__LoadRequired("avcodec_parameters_to_context");
            avcodec_open2 = (delegate* unmanaged[Cdecl]<AVCodecContext*, AVCodec*, AVDictionary**, int>)__generated__LoadRequired("avcodec_open2");
            avcodec_close = (delegate* unmanaged[Cdecl]<AVCodecContext*, int>)__generated__LoadRequired("avcodec_close");
            avsubtitle_free = (delegate* unmanaged[Cdecl]<AVSubtitle*, void>)__generated__LoadRequired("avsubtitle_free");
            avcodec_default_get_buffer2 = (delegate* unmanaged[Cdecl]<AVCodecContext*, AVFrame*, int, int>)__generated__LoadRequired("avcodec_default_get_buffer2");
            avcodec_align_dimensions = (delegate* unmanaged[Cdecl]<AVCodecContext*, int*, int*, void>)__generated__LoadRequired("avcodec_align_dimensions");
            avcodec_align_dimensions2 = (delegate* unmanaged[Cdecl]<AVCodecContext*, int*, int*, int*, void>)__generated__LoadRequired("avcodec_align_dimensions2");
            avcodec_enum_to_chroma_pos = (delegate* unmanaged[Cdecl]<int*, int*, AVChromaLocation, int>)__generated__LoadRequired("avcodec_enum_to_chroma_pos");
            avcodec_chroma_pos_to_enum = (delegate* unmanaged[Cdecl]<int, int, AVChromaLocation>)__generated__LoadRequired("avcodec_chroma_pos_to_enum");
            avcodec_decode_subtitle2 = (delegate* unmanaged[Cdecl]<AVCodecContext*, AVSubtitle*, int*, AVPacket*, int>)__generated__LoadRequired("avcodec_decode_subtitle2");
            avcodec_send_packet = (delegate* unmanaged[Cdecl]<AVCodecContext*, AVPacket*, int>)__generated__LoadRequired("avcodec_send_packet");
            avcodec_receive_frame = (delegate* unmanaged[Cdecl]<AVCodecContext*, AVFrame*, int>)__generated__LoadRequired("avcodec_receive_frame");
            avcodec_send_frame = (delegate* unmanaged[Cdecl]<AVCodecContext*, AVFrame*, int>)__generated__LoadRequired("avcodec_send_frame");
            avcodec_receive_packet = (delegate* unmanaged[Cdecl]<AVCodecContext*, AVPacket*, int>)__generated__LoadRequired("avcodec_receive_packet");
            avcodec_get_hw_frames_parameters = (delegate* unmanaged[Cdecl]<AVCodecContext*, AVBufferRef*, AVPixelFormat, AVBufferRef**, int>)__generated__LoadRequired("avcodec_get_hw_frames_parameters");
            av_parser_iterate = (delegate* unmanaged[Cdecl]<void**, AVCodecParser*>)__generated__LoadRequired("av_parser_iterate");
            av_parser_init = (delegate* unmanaged[Cdecl]<int, AVCodecParserContext*>)__generated__LoadRequired("av_parser_init");
            av_parser_parse2 = (delegate* unmanaged[Cdecl]<AVCodecParserContext*, AVCodecContext*, byte**, int*, byte*, int, long, long, long, int>)__generated__LoadRequired("av_parser_parse2");
            av_parser_close = (delegate* unmanaged[Cdecl]<AVCodecParserContext*, void>)__generated__LoadRequired("av_parser_close");
            avcodec_encode_subtitle = (delegate* unmanaged[Cdecl]<AVCodecContext*, byte*, int, AVSubtitle*, int>)__generated__LoadRequired("avcodec_encode_subtitle");
            avcodec_pix_fmt_to_codec_tag = (delegate* unmanaged[Cdecl]<AVPixelFormat, uint>)__generated__LoadRequired("avcodec_pix_fmt_to_codec_tag");
            avcodec_find_best_pix_fmt_of_list = (delegate* unmanaged[Cdecl]<AVPixelFormat*, AVPixelFormat, int, int*, AVPixelFormat>)__generated__LoadRequired("avcodec_find_best_pix_fmt_of_list");
            avcodec_default_get_format = (delegate* unmanaged[Cdecl]<AVCodecContext*, AVPixelFormat*, AVPixelFormat>)__generated__LoadRequired("avcodec_default_get_format");
            avcodec_profile_name = (delegate* unmanaged[Cdecl]<AVCodecID, int, sbyte*>)__generated__LoadRequired("avcodec_profile_name");
            avcodec_fill_audio_frame = (delegate* unmanaged[Cdecl]<AVFrame*, int, AVSampleFormat, byte*, int, int, int>)__generated__LoadRequired("avcodec_fill_audio_frame");
            avcodec_flush_buffers = (delegate* unmanaged[Cdecl]<AVCodecContext*, void>)__generated__LoadRequired("avcodec_flush_buffers");
            av_get_bits_per_sample = (delegate* unmanaged[Cdecl]<AVCodecID, int>)__generated__LoadRequired("av_get_bits_per_sample");
            av_get_pcm_codec = (delegate* unmanaged[Cdecl]<AVSampleFormat, int, AVCodecID>)__generated__LoadRequired("av_get_pcm_codec");
            av_get_exact_bits_per_sample = (delegate* unmanaged[Cdecl]<AVCodecID, int>)__generated__LoadRequired("av_get_exact_bits_per_sample");
            av_get_audio_frame_duration = (delegate* unmanaged[Cdecl]<AVCodecContext*, int, int>)__generated__LoadRequired("av_get_audio_frame_duration");
            avcodec_get_type = (delegate* unmanaged[Cdecl]<AVCodecID, AVMediaType>)__generated__LoadRequired("avcodec_get_type");
            avcodec_get_name = (delegate* unmanaged[Cdecl]<AVCodecID, sbyte*>)__generated__LoadRequired("avcodec_get_name");
            avcodec_is_open = (delegate* unmanaged[Cdecl]<AVCodecContext*, int>)__generated__LoadRequired("avcodec_is_open");
            av_cpb_properties_alloc = (delegate* unmanaged[Cdecl]<nuint*, AVCPBProperties*>)__generated__LoadRequired("av_cpb_properties_alloc");
            av_packet_alloc = (delegate* unmanaged[Cdecl]<AVPacket*>)__generated__LoadRequired("av_packet_alloc");
            av_packet_clone = (delegate* unmanaged[Cdecl]<AVPacket*, AVPacket*>)__generated__LoadRequired("av_packet_clone");
            av_packet_free = (delegate* unmanaged[Cdecl]<AVPacket**, void>)__generated__LoadRequired("av_packet_free");
            av_init_packet = (delegate* unmanaged[Cdecl]<AVPacket*, void>)__generated__LoadRequired("av_init_packet");
            av_new_packet = (delegate* unmanaged[Cdecl]<AVPacket*, int, int>)__generated__LoadRequired("av_new_packet");
            av_shrink_packet = (delegate* unmanaged[Cdecl]<AVPacket*, int, void>)__generated__LoadRequired("av_shrink_packet");
            av_grow_packet = (delegate* unmanaged[Cdecl]<AVPacket*, int, int>)__generated__LoadRequired("av_grow_packet");
            av_packet_from_data = (delegate* unmanaged[Cdecl]<AVPacket*, byte*, int, int>)__generated__LoadRequired("av_packet_from_data");
            av_packet_new_side_data = (delegate* unmanaged[Cdecl]<AVPacket*, AVPacketSideDataType, nuint, byte*>)__generated__LoadRequired("av_packet_new_side_data");
            av_packet_add_side_data = (delegate* unmanaged[Cdecl]<AVPacket*, AVPacketSideDataType, byte*, nuint, int>)__generated__LoadRequired("av_packet_add_side_data");
            av_packet_shrink_side_data = (delegate* unmanaged[Cdecl]<AVPacket*, AVPacketSideDataType, nuint, int>)__generated__LoadRequired("av_packet_shrink_side_data");
            av_packet_get_side_data = (delegate* unmanaged[Cdecl]<AVPacket*, AVPacketSideDataType, nuint*, byte*>)__generated__LoadRequired("av_packet_get_side_data");
            av_packet_side_data_name = (delegate* unmanaged[Cdecl]<AVPacketSideDataType, sbyte*>)__generated__LoadRequired("av_packet_side_data_name");
            av_packet_pack_dictionary = (delegate* unmanaged[Cdecl]<AVDictionary*, nuint*, byte*>)__generated__LoadRequired("av_packet_pack_dictionary");
            av_packet_unpack_dictionary = (delegate* unmanaged[Cdecl]<byte*, nuint, AVDictionary**, int>)__generated__LoadRequired("av_packet_unpack_dictionary");
            av_packet_free_side_data = (delegate* unmanaged[Cdecl]<AVPacket*, void>)__generated__LoadRequired("av_packet_free_side_data");
            av_packet_ref = (delegate* unmanaged[Cdecl]<AVPacket*, AVPacket*, int>)__generated__LoadRequired("av_packet_ref");
            av_packet_unref = (delegate* unmanaged[Cdecl]<AVPacket*, void>)__generated__LoadRequired("av_packet_unref");
            av_packet_move_ref = (delegate* unmanaged[Cdecl]<AVPacket*, AVPacket*, void>)__generated__LoadRequired("av_packet_move_ref");
            av_packet_copy_props = (delegate* unmanaged[Cdecl]<AVPacket*, AVPacket*, int>)__generated__LoadRequired("av_packet_copy_props");
            av_packet_make_refcounted = (delegate* unmanaged[Cdecl]<AVPacket*, int>)__generated__LoadRequired("av_packet_make_refcounted");
            av_packet_make_writable = (delegate* unmanaged[Cdecl]<AVPacket*, int>)__generated__LoadRequired("av_packet_make_writable");
            av_packet_rescale_ts = (delegate* unmanaged[Cdecl]<AVPacket*, AVRational, AVRational, void>)__generated__LoadRequired("av_packet_rescale_ts");
        }
    }
}
