/*
 * Exposes libavcodec entry points as unmanaged Cdecl function pointers, one readonly field per
 * native export, so callers reach the codec, parser, bitstream-filter and packet routines
 * directly. The attributes declare a version check through avcodec_version, FFmpegVersion and
 * VersionChecker against the range 59.0.100 to 59.255.255. FFmpeg packs a version as major<<16 |
 * minor<<8 | micro. Under that packing, 59.37.100 reads as 3876196, and the upper bound admits
 * every minor and micro number of major 59. Native strings appear as sbyte* null-terminated C
 * strings, and size_t parameters appear as nuint.
 */
using System;
using Native;

namespace FFmpeg
{
    [VersionFunction("avcodec_version", typeof(FFmpegVersion), typeof(VersionChecker))]
    [LibraryImports]
    [MinimumVersion(59, 0, 100)]
    [MaximumVersion(59, 255, 255)]
    internal sealed partial class avcodec : IDisposable
    {
        /// <summary>
        /// Takes a null-terminated filter name and returns the matching filter, or null when no
        /// filter has that name.
        /// </summary>
        public readonly unsafe delegate* unmanaged[Cdecl]<sbyte*, AVBitStreamFilter*> av_bsf_get_by_name;
        /// <summary>
        /// Walks the registered bitstream filters. The caller keeps a void* set to null before the
        /// first call, passes its address on each call, and stops when the result is null.
        /// av_codec_iterate and av_parser_iterate follow the same pattern.
        /// </summary>
        public readonly unsafe delegate* unmanaged[Cdecl]<void**, AVBitStreamFilter*> av_bsf_iterate;
        /// <summary>
        /// Writes the new context through the second argument and returns a negative error code on
        /// failure. The context's parameters must be filled in and av_bsf_init called before any
        /// packet is sent.
        /// </summary>
        public readonly unsafe delegate* unmanaged[Cdecl]<AVBitStreamFilter*, AVBSFContext**, int> av_bsf_alloc;
        public readonly unsafe delegate* unmanaged[Cdecl]<AVBSFContext*, int> av_bsf_init;
        /// <summary>
        /// Pairs with av_bsf_receive_packet: after each send, receive until AVERROR(EAGAIN).
        /// Sending a null packet starts draining, after which receive ends with AVERROR_EOF.
        /// </summary>
        public readonly unsafe delegate* unmanaged[Cdecl]<AVBSFContext*, AVPacket*, int> av_bsf_send_packet;
        public readonly unsafe delegate* unmanaged[Cdecl]<AVBSFContext*, AVPacket*, int> av_bsf_receive_packet;
        public readonly unsafe delegate* unmanaged[Cdecl]<AVBSFContext*, void> av_bsf_flush;
        /// <summary>
        /// Takes the address of the context pointer so the native side can free the context and
        /// reset the caller's pointer to null. The other double-pointer free functions here work
        /// the same way.
        /// </summary>
        public readonly unsafe delegate* unmanaged[Cdecl]<AVBSFContext**, void> av_bsf_free;
        public readonly unsafe delegate* unmanaged[Cdecl]<AVClass*> av_bsf_get_class;
        public readonly unsafe delegate* unmanaged[Cdecl]<AVBSFList*> av_bsf_list_alloc;
        public readonly unsafe delegate* unmanaged[Cdecl]<AVBSFList**, void> av_bsf_list_free;
        /// <summary>
        /// The appended context belongs to the list afterwards, so the caller must not free it
        /// separately.
        /// </summary>
        public readonly unsafe delegate* unmanaged[Cdecl]<AVBSFList*, AVBSFContext*, int> av_bsf_list_append;
        public readonly unsafe delegate* unmanaged[Cdecl]<AVBSFList*, sbyte*, AVDictionary**, int> av_bsf_list_append2;
        /// <summary>
        /// Turns the list into a single context, then frees the list and nulls the caller's list
        /// pointer.
        /// </summary>
        public readonly unsafe delegate* unmanaged[Cdecl]<AVBSFList**, AVBSFContext**, int> av_bsf_list_finalize;
        public readonly unsafe delegate* unmanaged[Cdecl]<sbyte*, AVBSFContext**, int> av_bsf_list_parse_str;
        /// <summary>
        /// Returns a context that passes packets through unchanged, for use where a filter context
        /// is required but no filtering is wanted.
        /// </summary>
        public readonly unsafe delegate* unmanaged[Cdecl]<AVBSFContext**, int> av_bsf_get_null_filter;
        public readonly unsafe delegate* unmanaged[Cdecl]<void**, AVCodec*> av_codec_iterate;
        public readonly unsafe delegate* unmanaged[Cdecl]<AVCodecID, AVCodec*> avcodec_find_decoder;
        public readonly unsafe delegate* unmanaged[Cdecl]<sbyte*, AVCodec*> avcodec_find_decoder_by_name;
        public readonly unsafe delegate* unmanaged[Cdecl]<AVCodecID, AVCodec*> avcodec_find_encoder;
        public readonly unsafe delegate* unmanaged[Cdecl]<sbyte*, AVCodec*> avcodec_find_encoder_by_name;
        /// <summary>
        /// These are C int results, where nonzero means true.
        /// </summary>
        public readonly unsafe delegate* unmanaged[Cdecl]<AVCodec*, int> av_codec_is_encoder;
        public readonly unsafe delegate* unmanaged[Cdecl]<AVCodec*, int> av_codec_is_decoder;
        public readonly unsafe delegate* unmanaged[Cdecl]<AVCodec*, int, sbyte*> av_get_profile_name;
        /// <summary>
        /// Query with index 0, 1, 2 and so on; a null result marks the end of the codec's hardware
        /// configurations.
        /// </summary>
        public readonly unsafe delegate* unmanaged[Cdecl]<AVCodec*, int, AVCodecHWConfig*> avcodec_get_hw_config;
        public readonly unsafe delegate* unmanaged[Cdecl]<AVCodecID, AVCodecDescriptor*> avcodec_descriptor_get;
        /// <summary>
        /// Passing null returns the first descriptor; each later call takes the previous result,
        /// and null marks the end.
        /// </summary>
        public readonly unsafe delegate* unmanaged[Cdecl]<AVCodecDescriptor*, AVCodecDescriptor*> avcodec_descriptor_next;
        public readonly unsafe delegate* unmanaged[Cdecl]<sbyte*, AVCodecDescriptor*> avcodec_descriptor_get_by_name;
        public readonly unsafe delegate* unmanaged[Cdecl]<AVCodecParameters*> avcodec_parameters_alloc;
        public readonly unsafe delegate* unmanaged[Cdecl]<AVCodecParameters**, void> avcodec_parameters_free;
        public readonly unsafe delegate* unmanaged[Cdecl]<AVCodecParameters*, AVCodecParameters*, int> avcodec_parameters_copy;
        /// <summary>
        /// Returns the duration in samples of a frame with the given byte count, or 0 when the
        /// parameters do not allow it to be derived.
        /// </summary>
        public readonly unsafe delegate* unmanaged[Cdecl]<AVCodecParameters*, int, int> av_get_audio_frame_duration2;

        /// <summary>
        /// Matches the major number of the minimum and maximum versions declared on the class.
        /// </summary>
        public const int MajorVersion = 59;

        /// <summary>
        /// Reports the version of the native binary actually loaded at runtime; shifting the result
        /// right by 16 gives its major number.
        /// </summary>
        public readonly unsafe delegate* unmanaged[Cdecl]<uint> avcodec_version;
        public readonly unsafe delegate* unmanaged[Cdecl]<sbyte*> avcodec_configuration;
        public readonly unsafe delegate* unmanaged[Cdecl]<sbyte*> avcodec_license;
        /// <summary>
        /// Allocates a context with defaults for the given codec; it is released with
        /// avcodec_free_context.
        /// </summary>
        public readonly unsafe delegate* unmanaged[Cdecl]<AVCodec*, AVCodecContext*> avcodec_alloc_context3;
        public readonly unsafe delegate* unmanaged[Cdecl]<AVCodecContext**, void> avcodec_free_context;
        public readonly unsafe delegate* unmanaged[Cdecl]<AVClass*> avcodec_get_class;
        public readonly unsafe delegate* unmanaged[Cdecl]<AVCodecParameters*, AVCodecContext*, int> avcodec_parameters_from_context;
        /// <summary>
        /// Copies stream parameters into the context; call it before avcodec_open2, because the
        /// codec reads them at open time.
        /// </summary>
        public readonly unsafe delegate* unmanaged[Cdecl]<AVCodecContext*, AVCodecParameters*, int> avcodec_parameters_to_context;
        /// <summary>
        /// On return, the dictionary holds only the options the codec did not consume, which lets
        /// callers detect unsupported options.
        /// </summary>
        public readonly unsafe delegate* unmanaged[Cdecl]<AVCodecContext*, AVCodec*, AVDictionary**, int> avcodec_open2;
        [Obsolete("Opening and closing a codec context multiple times is not supported anymore")]
        public readonly unsafe delegate* unmanaged[Cdecl]<AVCodecContext*, int> avcodec_close;
        public readonly unsafe delegate* unmanaged[Cdecl]<AVSubtitle*, void> avsubtitle_free;
        public readonly unsafe delegate* unmanaged[Cdecl]<AVCodecContext*, AVFrame*, int, int> avcodec_default_get_buffer2;
        public readonly unsafe delegate* unmanaged[Cdecl]<AVCodecContext*, int*, int*, void> avcodec_align_dimensions;
        /// <summary>
        /// Rounds the width and height up in place. It writes per-plane linesize alignments into a
        /// caller-supplied array with room for AV_NUM_DATA_POINTERS (8) entries.
        /// </summary>
        public readonly unsafe delegate* unmanaged[Cdecl]<AVCodecContext*, int*, int*, int*, void> avcodec_align_dimensions2;
        public readonly unsafe delegate* unmanaged[Cdecl]<int*, int*, AVChromaLocation, int> avcodec_enum_to_chroma_pos;
        public readonly unsafe delegate* unmanaged[Cdecl]<int, int, AVChromaLocation> avcodec_chroma_pos_to_enum;
        /// <summary>
        /// Sets the int behind the third argument to nonzero only when a subtitle was produced. The
        /// return value is the number of input bytes used, or a negative error.
        /// </summary>
        public readonly unsafe delegate* unmanaged[Cdecl]<AVCodecContext*, AVSubtitle*, int*, AVPacket*, int> avcodec_decode_subtitle2;
        /// <summary>
        /// Decoding loop: send a packet, then call avcodec_receive_frame until it returns
        /// AVERROR(EAGAIN). A null packet starts draining, and AVERROR_EOF ends it. Encoding
        /// mirrors this with avcodec_send_frame and avcodec_receive_packet.
        /// </summary>
        public readonly unsafe delegate* unmanaged[Cdecl]<AVCodecContext*, AVPacket*, int> avcodec_send_packet;
        public readonly unsafe delegate* unmanaged[Cdecl]<AVCodecContext*, AVFrame*, int> avcodec_receive_frame;
        public readonly unsafe delegate* unmanaged[Cdecl]<AVCodecContext*, AVFrame*, int> avcodec_send_frame;
        public readonly unsafe delegate* unmanaged[Cdecl]<AVCodecContext*, AVPacket*, int> avcodec_receive_packet;
        public readonly unsafe delegate* unmanaged[Cdecl]<AVCodecContext*, AVBufferRef*, AVPixelFormat, AVBufferRef**, int> avcodec_get_hw_frames_parameters;
        public readonly unsafe delegate* unmanaged[Cdecl]<void**, AVCodecParser*> av_parser_iterate;
        public readonly unsafe delegate* unmanaged[Cdecl]<int, AVCodecParserContext*> av_parser_init;
        /// <summary>
        /// Returns how many input bytes were consumed, and sets the output buffer pointer and size
        /// when a full frame is ready; an output size of 0 means no frame yet. Callers advance
        /// their input by the return value and loop until it is used up. The three longs are pts,
        /// dts and byte position.
        /// </summary>
        public readonly unsafe delegate* unmanaged[Cdecl]<AVCodecParserContext*, AVCodecContext*, byte**, int*, byte*, int, long, long, long, int> av_parser_parse2;
        public readonly unsafe delegate* unmanaged[Cdecl]<AVCodecParserContext*, void> av_parser_close;
        public readonly unsafe delegate* unmanaged[Cdecl]<AVCodecContext*, byte*, int, AVSubtitle*, int> avcodec_encode_subtitle;
        public readonly unsafe delegate* unmanaged[Cdecl]<AVPixelFormat, uint> avcodec_pix_fmt_to_codec_tag;
        /// <summary>
        /// The candidate list ends with AV_PIX_FMT_NONE; the last pointer receives the loss flags
        /// for the chosen format.
        /// </summary>
        public readonly unsafe delegate* unmanaged[Cdecl]<AVPixelFormat*, AVPixelFormat, int, int*, AVPixelFormat> avcodec_find_best_pix_fmt_of_list;
        public readonly unsafe delegate* unmanaged[Cdecl]<AVCodecContext*, AVPixelFormat*, AVPixelFormat> avcodec_default_get_format;
        public readonly unsafe delegate* unmanaged[Cdecl]<AVCodecID, int, sbyte*> avcodec_profile_name;
        public readonly unsafe delegate* unmanaged[Cdecl]<AVFrame*, int, AVSampleFormat, byte*, int, int, int> avcodec_fill_audio_frame;
        public readonly unsafe delegate* unmanaged[Cdecl]<AVCodecContext*, void> avcodec_flush_buffers;
        /// <summary>
        /// Returns 0 for codecs without a fixed sample size.
        /// </summary>
        public readonly unsafe delegate* unmanaged[Cdecl]<AVCodecID, int> av_get_bits_per_sample;
        public readonly unsafe delegate* unmanaged[Cdecl]<AVSampleFormat, int, AVCodecID> av_get_pcm_codec;
        public readonly unsafe delegate* unmanaged[Cdecl]<AVCodecID, int> av_get_exact_bits_per_sample;
        public readonly unsafe delegate* unmanaged[Cdecl]<AVCodecContext*, int, int> av_get_audio_frame_duration;
        public readonly unsafe delegate* unmanaged[Cdecl]<AVCodecID, AVMediaType> avcodec_get_type;
        public readonly unsafe delegate* unmanaged[Cdecl]<AVCodecID, sbyte*> avcodec_get_name;
        public readonly unsafe delegate* unmanaged[Cdecl]<AVCodecContext*, int> avcodec_is_open;
        /// <summary>
        /// Writes the size of the allocated structure through its argument.
        /// </summary>
        public readonly unsafe delegate* unmanaged[Cdecl]<nuint*, AVCPBProperties*> av_cpb_properties_alloc;
        /// <summary>
        /// Packets from this call are released with av_packet_free, which also unreferences their
        /// data.
        /// </summary>
        public readonly unsafe delegate* unmanaged[Cdecl]<AVPacket*> av_packet_alloc;
        public readonly unsafe delegate* unmanaged[Cdecl]<AVPacket*, AVPacket*> av_packet_clone;
        public readonly unsafe delegate* unmanaged[Cdecl]<AVPacket**, void> av_packet_free;
        [Obsolete("This function is deprecated. Once it's removed, sizeof(AVPacket) will not be a part of the ABI anymore.")]
        public readonly unsafe delegate* unmanaged[Cdecl]<AVPacket*, void> av_init_packet;
        /// <summary>
        /// Allocates a payload of the given size plus zeroed padding that decoders may read past
        /// the end.
        /// </summary>
        public readonly unsafe delegate* unmanaged[Cdecl]<AVPacket*, int, int> av_new_packet;
        public readonly unsafe delegate* unmanaged[Cdecl]<AVPacket*, int, void> av_shrink_packet;
        public readonly unsafe delegate* unmanaged[Cdecl]<AVPacket*, int, int> av_grow_packet;
        public readonly unsafe delegate* unmanaged[Cdecl]<AVPacket*, byte*, int, int> av_packet_from_data;
        /// <summary>
        /// Side data sizes are size_t, hence nuint. av_packet_get_side_data writes the found size
        /// through its pointer and returns null when the packet holds no entry of that type.
        /// </summary>
        public readonly unsafe delegate* unmanaged[Cdecl]<AVPacket*, AVPacketSideDataType, nuint, byte*> av_packet_new_side_data;
        public readonly unsafe delegate* unmanaged[Cdecl]<AVPacket*, AVPacketSideDataType, byte*, nuint, int> av_packet_add_side_data;
        public readonly unsafe delegate* unmanaged[Cdecl]<AVPacket*, AVPacketSideDataType, nuint, int> av_packet_shrink_side_data;
        public readonly unsafe delegate* unmanaged[Cdecl]<AVPacket*, AVPacketSideDataType, nuint*, byte*> av_packet_get_side_data;
        public readonly unsafe delegate* unmanaged[Cdecl]<AVPacketSideDataType, sbyte*> av_packet_side_data_name;
        /// <summary>
        /// Serialises a dictionary into a byte buffer and writes the buffer's length;
        /// av_packet_unpack_dictionary turns such a buffer back into a new dictionary.
        /// </summary>
        public readonly unsafe delegate* unmanaged[Cdecl]<AVDictionary*, nuint*, byte*> av_packet_pack_dictionary;
        public readonly unsafe delegate* unmanaged[Cdecl]<byte*, nuint, AVDictionary**, int> av_packet_unpack_dictionary;
        public readonly unsafe delegate* unmanaged[Cdecl]<AVPacket*, void> av_packet_free_side_data;
        /// <summary>
        /// Makes the destination share the source's buffer reference. av_packet_unref drops a
        /// reference and resets the fields. av_packet_move_ref hands everything over and leaves the
        /// source blank.
        /// </summary>
        public readonly unsafe delegate* unmanaged[Cdecl]<AVPacket*, AVPacket*, int> av_packet_ref;
        public readonly unsafe delegate* unmanaged[Cdecl]<AVPacket*, void> av_packet_unref;
        public readonly unsafe delegate* unmanaged[Cdecl]<AVPacket*, AVPacket*, void> av_packet_move_ref;
        public readonly unsafe delegate* unmanaged[Cdecl]<AVPacket*, AVPacket*, int> av_packet_copy_props;
        public readonly unsafe delegate* unmanaged[Cdecl]<AVPacket*, int> av_packet_make_refcounted;
        public readonly unsafe delegate* unmanaged[Cdecl]<AVPacket*, int> av_packet_make_writable;
        /// <summary>
        /// Converts timestamps from the first time base to the second; for example, pts 40 in
        /// 1/1000 becomes 3600 in 1/90000. Each AVRational is passed by value.
        /// </summary>
        public readonly unsafe delegate* unmanaged[Cdecl]<AVPacket*, AVRational, AVRational, void> av_packet_rescale_ts;
    }
}
