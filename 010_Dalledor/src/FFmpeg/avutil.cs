using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security;
using Native;

namespace FFmpeg
{
    [LibraryImports]
    [VersionFunction("avutil_version", typeof(FFmpegVersion), typeof(VersionChecker))]
    [MinimumVersion(57, 10, 100)]
    [MaximumVersion(57, 255, 255)]
    internal sealed unsafe partial class avutil : IDisposable
    {
        #region AVAudioFifo

        public readonly delegate* unmanaged[Cdecl]
        <AVAudioFifo*, void> av_audio_fifo_free;

        public readonly delegate* unmanaged[Cdecl]
        <AVSampleFormat, int, int, AVAudioFifo*> av_audio_fifo_alloc;

        public readonly delegate* unmanaged[Cdecl]
        <AVAudioFifo*, int, int> av_audio_fifo_realloc;

        public readonly delegate* unmanaged[Cdecl]
        <AVAudioFifo*, void**, int, int> av_audio_fifo_write;

        public readonly delegate* unmanaged[Cdecl]
        <AVAudioFifo*, void**, int, int> av_audio_fifo_peek;

        public readonly delegate* unmanaged[Cdecl]
        <AVAudioFifo*, void**, int, int, int> av_audio_fifo_peek_at;

        public readonly delegate* unmanaged[Cdecl]
        <AVAudioFifo*, void**, int, int> av_audio_fifo_read;

        public readonly delegate* unmanaged[Cdecl]
        <AVAudioFifo*, int, int> av_audio_fifo_drain;

        public readonly delegate* unmanaged[Cdecl]
        <AVAudioFifo*, void> av_audio_fifo_reset;

        public readonly delegate* unmanaged[Cdecl]
        <AVAudioFifo*, int> av_audio_fifo_size;

        public readonly delegate* unmanaged[Cdecl]
        <AVAudioFifo*, int> av_audio_fifo_space;

        #endregion

        #region AVBuffer

        public readonly delegate* unmanaged[Cdecl]
        <nuint, AVBufferRef*> av_buffer_alloc;

        public readonly delegate* unmanaged[Cdecl]
        <nuint, AVBufferRef*> av_buffer_allocz;

        public readonly delegate* unmanaged[Cdecl]
        <byte*, nuint, void*, void*, int, AVBufferRef*> av_buffer_create;

        public readonly delegate* unmanaged[Cdecl]
        <void*, byte*, void> av_buffer_default_free;

        public readonly delegate* unmanaged[Cdecl]
        <AVBufferRef*, AVBufferRef*> av_buffer_ref;

        public readonly delegate* unmanaged[Cdecl]
        <AVBufferRef**, void> av_buffer_unref;

        public readonly delegate* unmanaged[Cdecl]
        <AVBufferRef*, int> av_buffer_is_writable;

        public readonly delegate* unmanaged[Cdecl]
        <AVBufferRef*, void*> av_buffer_get_opaque;

        public readonly delegate* unmanaged[Cdecl]
        <AVBufferRef*, int> av_buffer_get_ref_count;

        public readonly delegate* unmanaged[Cdecl]
        <AVBufferRef**, int> av_buffer_make_writable;

        public readonly delegate* unmanaged[Cdecl]
        <AVBufferRef**, nuint, int> av_buffer_realloc;

        public readonly delegate* unmanaged[Cdecl]
        <AVBufferRef**, AVBufferRef*, int> av_buffer_replace;

        #endregion

        #region AVBufferPool

        public readonly delegate* unmanaged[Cdecl]
        <nuint, void*, AVBufferPool*> av_buffer_pool_init;

        public readonly delegate* unmanaged[Cdecl]
        <nuint, void*, void*, void*, AVBufferPool*> av_buffer_pool_init2;

        public readonly delegate* unmanaged[Cdecl]
        <AVBufferPool**, void> av_buffer_pool_uninit;

        public readonly delegate* unmanaged[Cdecl]
        <AVBufferPool*, AVBufferRef*> av_buffer_pool_get;

        #endregion

        #region AVChannelLayout

        public readonly delegate* unmanaged[Cdecl]
        <SByte*, ulong> av_get_channel_layout;

        public readonly delegate* unmanaged[Cdecl]
        <SByte*, ulong*, int*, int> av_get_extended_channel_layout;

        public readonly delegate* unmanaged[Cdecl]
        <SByte*, int, int, ulong, void> av_get_channel_layout_string;

        public readonly delegate* unmanaged[Cdecl]
        <AVBPrint*, int, ulong, void> av_bprint_channel_layout;

        public readonly delegate* unmanaged[Cdecl]
        <ulong, int> av_get_channel_layout_nb_channels;

        public readonly delegate* unmanaged[Cdecl]
        <int, ulong> av_get_default_channel_layout;

        public readonly delegate* unmanaged[Cdecl]
        <ulong, ulong, int> av_get_channel_layout_channel_index;

        public readonly delegate* unmanaged[Cdecl]
        <ulong, int, ulong> av_channel_layout_extract_channel;

        public readonly delegate* unmanaged[Cdecl]
        <ulong, SByte*> av_get_channel_name;

        public readonly delegate* unmanaged[Cdecl]
        <ulong, SByte*> av_get_channel_description;

        public readonly delegate* unmanaged[Cdecl]
        <uint, ulong*, SByte**, int> av_get_standard_channel_layout;

        #endregion

        #region AVCPUFlags

        public readonly delegate* unmanaged[Cdecl]
        <int> av_get_cpu_flags;

        public readonly delegate* unmanaged[Cdecl]
        <int, void> av_force_cpu_flags;

        public readonly delegate* unmanaged[Cdecl]
        <uint*, SByte*, int> av_parse_cpu_caps;

        public readonly delegate* unmanaged[Cdecl]
        <int> av_cpu_count;

        public readonly delegate* unmanaged[Cdecl]
        <nuint> av_cpu_max_align;

        #endregion

        #region AVUtil

        public const int MajorVersion = 57;
        public readonly delegate* unmanaged[Cdecl]
        <uint> avutil_version;

        public readonly delegate* unmanaged[Cdecl]
        <SByte*> av_version_info;

        public readonly delegate* unmanaged[Cdecl]
        <SByte*> avutil_configuration;

        public readonly delegate* unmanaged[Cdecl]
        <AVMediaType, SByte*> av_get_media_type_string;

        public readonly delegate* unmanaged[Cdecl]
        <AVPictureType, SByte> av_get_picture_type_char;

        public readonly delegate* unmanaged[Cdecl]
        <SByte*> avutil_license;

        #endregion

        #region AVDetectionBBox

        public readonly delegate* unmanaged[Cdecl]
        <uint, nuint*, AVDetectionBBoxHeader*> av_detection_bbox_alloc;

        public readonly delegate* unmanaged[Cdecl]
        <AVFrame*, uint, AVDetectionBBoxHeader*> av_detection_bbox_create_side_data;

        #endregion

        #region AVDictionary

        public readonly delegate* unmanaged[Cdecl]
        <AVDictionary*, SByte*, AVDictionaryEntry*, int, AVDictionaryEntry*> av_dict_get;

        public readonly delegate* unmanaged[Cdecl]
        <AVDictionary*, int> av_dict_count;

        public readonly delegate* unmanaged[Cdecl]
        <AVDictionary**, SByte*, SByte*, int, int> av_dict_set;

        public readonly delegate* unmanaged[Cdecl]
        <AVDictionary**, SByte*, long, int, int> av_dict_set_int;

        public readonly delegate* unmanaged[Cdecl]
        <AVDictionary**, SByte*, SByte*, SByte*, int, int> av_dict_parse_string;

        public readonly delegate* unmanaged[Cdecl]
        <AVDictionary**, AVDictionary*, int, int> av_dict_copy;

        public readonly delegate* unmanaged[Cdecl]
        <AVDictionary**, void> av_dict_free;

        public readonly delegate* unmanaged[Cdecl]
        <AVDictionary*, SByte**, SByte, SByte, int> av_dict_get_string;

        #endregion

        #region AVDISPLAY

        public readonly delegate* unmanaged[Cdecl]
        <int*, double> av_display_rotation_get;

        public readonly delegate* unmanaged[Cdecl]
        <int*, double, void> av_display_rotation_set;

        public readonly delegate* unmanaged[Cdecl]
        <int*, int, int, void> av_display_matrix_flip;

        #endregion

        #region AVDownmixInfo

        public readonly delegate* unmanaged[Cdecl]
        <AVFrame*, AVDownmixInfo*> av_downmix_info_update_side_data;

        #endregion

        #region AVError

        public readonly delegate* unmanaged[Cdecl]
        <int, SByte*, nuint, int> av_strerror;

        #endregion

        #region AVFilmGrainParams

        public readonly delegate* unmanaged[Cdecl]
        <nuint*, AVFilmGrainParams*> av_film_grain_params_alloc;

        public readonly delegate* unmanaged[Cdecl]
        <AVFrame*, AVFilmGrainParams*> av_film_grain_params_create_side_data;

        #endregion

        #region AVFrame

        [Obsolete("Use av_color_space_name()")]
        public readonly delegate* unmanaged[Cdecl]
        <AVColorSpace, SByte*> av_get_colorspace_name;

        public readonly delegate* unmanaged[Cdecl]
        <AVFrame*> av_frame_alloc;

        public readonly delegate* unmanaged[Cdecl]
        <AVFrame**, void> av_frame_free;

        public readonly delegate* unmanaged[Cdecl]
        <AVFrame*, AVFrame*, int> av_frame_ref;

        public readonly delegate* unmanaged[Cdecl]
        <AVFrame*, AVFrame*> av_frame_clone;

        public readonly delegate* unmanaged[Cdecl]
        <AVFrame*, void> av_frame_unref;

        public readonly delegate* unmanaged[Cdecl]
        <AVFrame*, AVFrame*, void> av_frame_move_ref;

        public readonly delegate* unmanaged[Cdecl]
        <AVFrame*, int, int> av_frame_get_buffer;

        public readonly delegate* unmanaged[Cdecl]
        <AVFrame*, int> av_frame_is_writable;

        public readonly delegate* unmanaged[Cdecl]
        <AVFrame*, int> av_frame_make_writable;

        public readonly delegate* unmanaged[Cdecl]
        <AVFrame*, AVFrame*, int> av_frame_copy;

        public readonly delegate* unmanaged[Cdecl]
        <AVFrame*, AVFrame*, int> av_frame_copy_props;

        public readonly delegate* unmanaged[Cdecl]
        <AVFrame*, int, AVBufferRef*> av_frame_get_plane_buffer;

        public readonly delegate* unmanaged[Cdecl]
        <AVFrame*, AVFrameSideDataType, nuint, AVFrameSideData*> av_frame_new_side_data;

        public readonly delegate* unmanaged[Cdecl]
        <AVFrame*, AVFrameSideDataType, AVBufferRef*, AVFrameSideData*> av_frame_new_side_data_from_buf;

        public readonly delegate* unmanaged[Cdecl]
        <AVFrame*, AVFrameSideDataType, AVFrameSideData*> av_frame_get_side_data;

        public readonly delegate* unmanaged[Cdecl]
        <AVFrame*, AVFrameSideDataType, void> av_frame_remove_side_data;

        public readonly delegate* unmanaged[Cdecl]
        <AVFrame*, int, int> av_frame_apply_cropping;

        public readonly delegate* unmanaged[Cdecl]
        <AVFrameSideDataType, SByte*> av_frame_side_data_name;

        #endregion

        #region AVDynamicHDRPlus

        public readonly delegate* unmanaged[Cdecl]
        <nuint*, AVDynamicHDRPlus*> av_dynamic_hdr_plus_alloc;

        public readonly delegate* unmanaged[Cdecl]
        <AVFrame*, AVDynamicHDRPlus*> av_dynamic_hdr_plus_create_side_data;

        #endregion

        #region AVHWDevice

        public readonly delegate* unmanaged[Cdecl]
        <SByte*, AVHWDeviceType> av_hwdevice_find_type_by_name;

        public readonly delegate* unmanaged[Cdecl]
        <AVHWDeviceType, SByte*> av_hwdevice_get_type_name;

        public readonly delegate* unmanaged[Cdecl]
        <AVHWDeviceType, AVHWDeviceType> av_hwdevice_iterate_types;

        public readonly delegate* unmanaged[Cdecl]
        <AVHWDeviceType, AVBufferRef*> av_hwdevice_ctx_alloc;

        public readonly delegate* unmanaged[Cdecl]
        <AVBufferRef*, int> av_hwdevice_ctx_init;

        public readonly delegate* unmanaged[Cdecl]
        <AVBufferRef**, AVHWDeviceType, SByte*, AVDictionary*, int, int> av_hwdevice_ctx_create;

        public readonly delegate* unmanaged[Cdecl]
        <AVBufferRef**, AVHWDeviceType, AVBufferRef*, int, int> av_hwdevice_ctx_create_derived;

        public readonly delegate* unmanaged[Cdecl]
        <AVBufferRef**, AVHWDeviceType, AVBufferRef*, AVDictionary*, int, int> av_hwdevice_ctx_create_derived_opts;

        #endregion

        #region AVHWFrameCtx

        public readonly delegate* unmanaged[Cdecl]
        <AVBufferRef*, AVBufferRef*> av_hwframe_ctx_alloc;

        public readonly delegate* unmanaged[Cdecl]
        <AVBufferRef*, int> av_hwframe_ctx_init;

        public readonly delegate* unmanaged[Cdecl]
        <AVBufferRef*, AVFrame*, int, int> av_hwframe_get_buffer;

        public readonly delegate* unmanaged[Cdecl]
        <AVFrame*, AVFrame*, int, int> av_hwframe_transfer_data;

        public readonly delegate* unmanaged[Cdecl]
        <AVBufferRef*, AVHWFrameTransferDirection, AVPixelFormat**, int, int> av_hwframe_transfer_get_formats;

        public readonly delegate* unmanaged[Cdecl]
        <AVBufferRef*, void*> av_hwdevice_hwconfig_alloc;

        public readonly delegate* unmanaged[Cdecl]
        <AVBufferRef*, void*, AVHWFramesConstraints*> av_hwdevice_get_hwframe_constraints;

        public readonly delegate* unmanaged[Cdecl]
        <AVHWFramesConstraints**, void> av_hwframe_constraints_free;

        public readonly delegate* unmanaged[Cdecl]
        <AVFrame*, AVFrame*, int, int> av_hwframe_map;

        public readonly delegate* unmanaged[Cdecl]
        <AVBufferRef**, AVPixelFormat, AVBufferRef*, AVBufferRef*, int, int> av_hwframe_ctx_create_derived;

        #endregion

        #region AVImage

        public readonly delegate* unmanaged[Cdecl]
        <int*, int*, AVPixFmtDescriptor*, void> av_image_fill_max_pixsteps;

        public readonly delegate* unmanaged[Cdecl]
        <AVPixelFormat, int, int, int> av_image_get_linesize;

        public readonly delegate* unmanaged[Cdecl]
        <int*, AVPixelFormat, int, int> av_image_fill_linesizes;

        public readonly delegate* unmanaged[Cdecl]
        <nuint*, AVPixelFormat, int, nint*, int> av_image_fill_plane_sizes;

        public readonly delegate* unmanaged[Cdecl]
        <byte**, AVPixelFormat, int, byte*, int*, int> av_image_fill_pointers;

        public readonly delegate* unmanaged[Cdecl]
        <byte**, int*, int, int, AVPixelFormat, int, int> av_image_alloc;

        public readonly delegate* unmanaged[Cdecl]
        <byte*, int, byte*, int, int, int, void> av_image_copy_plane;

        public readonly delegate* unmanaged[Cdecl]
        <byte*, nint, byte*, nint, nint, int, void> av_image_copy_plane_uc_from;

        public readonly delegate* unmanaged[Cdecl]
        <byte**, int*, byte**, int*, AVPixelFormat, int, int, void> av_image_copy;

        public readonly delegate* unmanaged[Cdecl]
        <byte**, nint*, byte**, nint*, AVPixelFormat, int, int, void> av_image_copy_uc_from;

        public readonly delegate* unmanaged[Cdecl]
        <byte**, int*, byte*, AVPixelFormat, int, int, int, int> av_image_fill_arrays;

        public readonly delegate* unmanaged[Cdecl]
        <AVPixelFormat, int, int, int, int> av_image_get_buffer_size;

        public readonly delegate* unmanaged[Cdecl]
        <byte*, int, byte**, int*, AVPixelFormat, int, int, int, int> av_image_copy_to_buffer;

        public readonly delegate* unmanaged[Cdecl]
        <uint, uint, int, void*, int> av_image_check_size;

        public readonly delegate* unmanaged[Cdecl]
        <uint, uint, long, AVPixelFormat, int, void*, int> av_image_check_size2;

        public readonly delegate* unmanaged[Cdecl]
        <uint, uint, AVRational, int> av_image_check_sar;

        public readonly delegate* unmanaged[Cdecl]
        <byte**, nint*, AVPixelFormat, AVColorRange, int, int, int> av_image_fill_black;

        #endregion

        #region AVLog

        public readonly delegate* unmanaged[Cdecl]
        <int> av_log_get_level;

        public readonly delegate* unmanaged[Cdecl]
        <int, void> av_log_set_level;

        public readonly delegate* unmanaged[Cdecl]
        <void*, void> av_log_set_callback;

        [SuppressUnmanagedCodeSecurity]
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public unsafe delegate void log_callback(void* avcl, int level, SByte* fmt, SByte* vl);

        public readonly delegate* unmanaged[Cdecl]
        <void*, int, SByte*, SByte*, void> av_log_default_callback;

        public readonly delegate* unmanaged[Cdecl]
        <void*, SByte*> av_default_item_name;

        public readonly delegate* unmanaged[Cdecl]
        <void*, AVClassCategory> av_default_get_category;

        public readonly delegate* unmanaged[Cdecl]
        <void*, int, SByte*, SByte*, SByte*, int, int*, void> av_log_format_line;

        public readonly delegate* unmanaged[Cdecl]
        <void*, int, SByte*, SByte*, SByte*, int, int*, int> av_log_format_line2;

        public readonly delegate* unmanaged[Cdecl]
        <int, void> av_log_set_flags;

        public readonly delegate* unmanaged[Cdecl]
        <int> av_log_get_flags;

        #endregion

        #region AVMasteringDisplayMetadata

        public readonly delegate* unmanaged[Cdecl]
        <AVMasteringDisplayMetadata*> av_mastering_display_metadata_alloc;

        public readonly delegate* unmanaged[Cdecl]
        <AVFrame*, AVMasteringDisplayMetadata*> av_mastering_display_metadata_create_side_data;

        public readonly delegate* unmanaged[Cdecl]
        <nuint*, AVContentLightMetadata*> av_content_light_metadata_alloc;

        public readonly delegate* unmanaged[Cdecl]
        <AVFrame*, AVContentLightMetadata*> av_content_light_metadata_create_side_data;

        #endregion

        #region AVMatematics

        public readonly delegate* unmanaged[Cdecl]
        <long, long, long> av_gcd;

        public readonly delegate* unmanaged[Cdecl]
        <long, long, long, long> av_rescale;

        public readonly delegate* unmanaged[Cdecl]
        <long, long, long, AVRounding, long> av_rescale_rnd;

        public readonly delegate* unmanaged[Cdecl]
        <long, AVRational, AVRational, long> av_rescale_q;

        public readonly delegate* unmanaged[Cdecl]
        <long, AVRational, AVRational, AVRounding, long> av_rescale_q_rnd;

        public readonly delegate* unmanaged[Cdecl]
        <long, AVRational, long, AVRational, int> av_compare_ts;

        public readonly delegate* unmanaged[Cdecl]
        <ulong, ulong, ulong, long> av_compare_mod;

        public readonly delegate* unmanaged[Cdecl]
        <AVRational, long, AVRational, int, long*, AVRational, long> av_rescale_delta;

        public readonly delegate* unmanaged[Cdecl]
        <AVRational, long, AVRational, long, long> av_add_stable;

        public readonly delegate* unmanaged[Cdecl]
        <double, int, AVRational> av_d2q;

        public readonly delegate* unmanaged[Cdecl]
        <AVRational*, SByte*, int> av_parse_video_rate;

        public readonly delegate* unmanaged[Cdecl]
        <byte*, SByte*, int, void*, int> av_parse_color;

        #endregion

        #region AVMem

        public readonly delegate* unmanaged[Cdecl]
        <nuint, void*> av_malloc;

        public readonly delegate* unmanaged[Cdecl]
        <nuint, void*> av_mallocz;

        public readonly delegate* unmanaged[Cdecl]
        <nuint, nuint, void*> av_malloc_array;

        public readonly delegate* unmanaged[Cdecl]
        <nuint, nuint, void*> av_mallocz_array;

        public readonly delegate* unmanaged[Cdecl]
        <nuint, nuint, void*> av_calloc;

        public readonly delegate* unmanaged[Cdecl]
        <void*, nuint, void*> av_realloc;

        public readonly delegate* unmanaged[Cdecl]
        <void*, nuint, int> av_reallocp;

        public readonly delegate* unmanaged[Cdecl]
        <void*, nuint, nuint, void*> av_realloc_f;

        public readonly delegate* unmanaged[Cdecl]
        <void*, nuint, nuint, void*> av_realloc_array;

        public readonly delegate* unmanaged[Cdecl]
        <void*, nuint, nuint, int> av_reallocp_array;

        public readonly delegate* unmanaged[Cdecl]
        <void*, uint*, nuint, void*> av_fast_realloc;

        public readonly delegate* unmanaged[Cdecl]
        <void*, uint*, nuint, void> av_fast_malloc;

        public readonly delegate* unmanaged[Cdecl]
        <void*, uint*, nuint, void> av_fast_mallocz;

        public readonly delegate* unmanaged[Cdecl]
        <void*, void> av_free;

        public readonly delegate* unmanaged[Cdecl]
        <void*, void> av_freep;

        public readonly delegate* unmanaged[Cdecl]
        <SByte*, SByte*> av_strdup;

        public readonly delegate* unmanaged[Cdecl]
        <SByte*, nuint, SByte*> av_strndup;

        public readonly delegate* unmanaged[Cdecl]
        <void*, nuint, void*> av_memdup;

        public readonly delegate* unmanaged[Cdecl]
        <byte*, int, int, void> av_memcpy_backptr;

        public readonly delegate* unmanaged[Cdecl]
        <void*, int*, void*, void> av_dynarray_add;

        public readonly delegate* unmanaged[Cdecl]
        <void*, int*, void*, int> av_dynarray_add_nofree;

        public readonly delegate* unmanaged[Cdecl]
        <void**, int*, nuint, byte*, void*> av_dynarray2_add;

        public readonly delegate* unmanaged[Cdecl]
        <nuint, void> av_max_alloc;

        #endregion

        #region AVOption

        public readonly delegate* unmanaged[Cdecl]
        <void*, void*, int, int, int> av_opt_show2;

        public readonly delegate* unmanaged[Cdecl]
        <void*, void> av_opt_set_defaults;

        public readonly delegate* unmanaged[Cdecl]
        <void*, int, int, void> av_opt_set_defaults2;

        public readonly delegate* unmanaged[Cdecl]
        <void*, SByte*, SByte*, SByte*, int> av_set_options_string;

        public readonly delegate* unmanaged[Cdecl]
        <void*, SByte*, SByte**, SByte*, SByte*, int> av_opt_set_from_string;

        public readonly delegate* unmanaged[Cdecl]
        <void*, void> av_opt_free;

        public readonly delegate* unmanaged[Cdecl]
        <void*, SByte*, SByte*, int> av_opt_flag_is_set;

        public readonly delegate* unmanaged[Cdecl]
        <void*, AVDictionary**, int> av_opt_set_dict;

        public readonly delegate* unmanaged[Cdecl]
        <void*, AVDictionary**, int, int> av_opt_set_dict2;

        public readonly delegate* unmanaged[Cdecl]
        <SByte**, SByte*, SByte*, uint, SByte**, SByte**, int> av_opt_get_key_value;

        public readonly delegate* unmanaged[Cdecl]
        <void*, AVOption*, SByte*, int*, int> av_opt_eval_flags;

        public readonly delegate* unmanaged[Cdecl]
        <void*, AVOption*, SByte*, int*, int> av_opt_eval_int;

        public readonly delegate* unmanaged[Cdecl]
        <void*, AVOption*, SByte*, long*, int> av_opt_eval_int64;

        public readonly delegate* unmanaged[Cdecl]
        <void*, AVOption*, SByte*, float*, int> av_opt_eval_float;

        public readonly delegate* unmanaged[Cdecl]
        <void*, AVOption*, SByte*, double*, int> av_opt_eval_double;

        public readonly delegate* unmanaged[Cdecl]
        <void*, AVOption*, SByte*, AVRational*, int> av_opt_eval_q;

        public readonly delegate* unmanaged[Cdecl]
        <void*, SByte*, SByte*, int, int, AVOption*> av_opt_find;

        public readonly delegate* unmanaged[Cdecl]
        <void*, SByte*, SByte*, int, int, void**, AVOption*> av_opt_find2;

        public readonly delegate* unmanaged[Cdecl]
        <void*, AVOption*, AVOption*> av_opt_next;

        public readonly delegate* unmanaged[Cdecl]
        <void*, void*, void*> av_opt_child_next;

        public readonly delegate* unmanaged[Cdecl]
        <AVClass*, void**, AVClass*> av_opt_child_class_iterate;

        public readonly delegate* unmanaged[Cdecl]
        <void*, SByte*, SByte*, int, int> av_opt_set;

        public readonly delegate* unmanaged[Cdecl]
        <void*, SByte*, long, int, int> av_opt_set_int;

        public readonly delegate* unmanaged[Cdecl]
        <void*, SByte*, double, int, int> av_opt_set_double;

        public readonly delegate* unmanaged[Cdecl]
        <void*, SByte*, AVRational, int, int> av_opt_set_q;

        public readonly delegate* unmanaged[Cdecl]
        <void*, SByte*, byte*, int, int, int> av_opt_set_bin;

        public readonly delegate* unmanaged[Cdecl]
        <void*, SByte*, int, int, int, int> av_opt_set_image_size;

        public readonly delegate* unmanaged[Cdecl]
        <void*, SByte*, AVPixelFormat, int, int> av_opt_set_pixel_fmt;

        public readonly delegate* unmanaged[Cdecl]
        <void*, SByte*, AVSampleFormat, int, int> av_opt_set_sample_fmt;

        public readonly delegate* unmanaged[Cdecl]
        <void*, SByte*, AVRational, int, int> av_opt_set_video_rate;

        public readonly delegate* unmanaged[Cdecl]
        <void*, SByte*, long, int, int> av_opt_set_channel_layout;

        public readonly delegate* unmanaged[Cdecl]
        <void*, SByte*, AVDictionary*, int, int> av_opt_set_dict_val;

        public readonly delegate* unmanaged[Cdecl]
        <void*, SByte*, int, byte**, int> av_opt_get;

        public readonly delegate* unmanaged[Cdecl]
        <void*, SByte*, int, long*, int> av_opt_get_int;

        public readonly delegate* unmanaged[Cdecl]
        <void*, SByte*, int, double*, int> av_opt_get_double;

        public readonly delegate* unmanaged[Cdecl]
        <void*, SByte*, int, AVRational*, int> av_opt_get_q;

        public readonly delegate* unmanaged[Cdecl]
        <void*, SByte*, int, int*, int*, int> av_opt_get_image_size;

        public readonly delegate* unmanaged[Cdecl]
        <void*, SByte*, int, AVPixelFormat*, int> av_opt_get_pixel_fmt;

        public readonly delegate* unmanaged[Cdecl]
        <void*, SByte*, int, AVSampleFormat*, int> av_opt_get_sample_fmt;

        public readonly delegate* unmanaged[Cdecl]
        <void*, SByte*, int, AVRational*, int> av_opt_get_video_rate;

        public readonly delegate* unmanaged[Cdecl]
        <void*, SByte*, int, long*, int> av_opt_get_channel_layout;

        public readonly delegate* unmanaged[Cdecl]
        <void*, SByte*, int, AVDictionary**, int> av_opt_get_dict_val;

        public readonly delegate* unmanaged[Cdecl]
        <AVClass*, void*, SByte*, void*> av_opt_ptr;

        public readonly delegate* unmanaged[Cdecl]
        <AVOptionRanges**, void> av_opt_freep_ranges;

        public readonly delegate* unmanaged[Cdecl]
        <AVOptionRanges**, void*, SByte*, int, int> av_opt_query_ranges;

        public readonly delegate* unmanaged[Cdecl]
        <void*, void*, int> av_opt_copy;

        public readonly delegate* unmanaged[Cdecl]
        <AVOptionRanges**, void*, SByte*, int, int> av_opt_query_ranges_default;

        public readonly delegate* unmanaged[Cdecl]
        <void*, AVOption*, int> av_opt_is_set_to_default;

        public readonly delegate* unmanaged[Cdecl]
        <void*, SByte*, int, int> av_opt_is_set_to_default_by_name;

        public readonly delegate* unmanaged[Cdecl]
        <void*, int, int, SByte**, SByte, SByte, int> av_opt_serialize;

        #endregion

        #region AVPixFmtDescriptor

        public readonly delegate* unmanaged[Cdecl]
        <AVPixFmtDescriptor*, int> av_get_bits_per_pixel;

        public readonly delegate* unmanaged[Cdecl]
        <AVPixFmtDescriptor*, int> av_get_padded_bits_per_pixel;

        public readonly delegate* unmanaged[Cdecl]
        <AVPixelFormat, AVPixFmtDescriptor*> av_pix_fmt_desc_get;

        public readonly delegate* unmanaged[Cdecl]
        <AVPixFmtDescriptor*, AVPixFmtDescriptor*> av_pix_fmt_desc_next;

        public readonly delegate* unmanaged[Cdecl]
        <AVPixFmtDescriptor*, AVPixelFormat> av_pix_fmt_desc_get_id;

        public readonly delegate* unmanaged[Cdecl]
        <AVPixelFormat, int*, int*, int> av_pix_fmt_get_chroma_sub_sample;

        public readonly delegate* unmanaged[Cdecl]
        <AVPixelFormat, int> av_pix_fmt_count_planes;

        public readonly delegate* unmanaged[Cdecl]
        <AVColorRange, SByte*> av_color_range_name;

        public readonly delegate* unmanaged[Cdecl]
        <SByte*, int> av_color_range_from_name;

        public readonly delegate* unmanaged[Cdecl]
        <AVColorPrimaries, SByte*> av_color_primaries_name;

        public readonly delegate* unmanaged[Cdecl]
        <SByte*, int> av_color_primaries_from_name;

        public readonly delegate* unmanaged[Cdecl]
        <AVColorTransferCharacteristic, SByte*> av_color_transfer_name;

        public readonly delegate* unmanaged[Cdecl]
        <SByte*, int> av_color_transfer_from_name;

        public readonly delegate* unmanaged[Cdecl]
        <AVColorSpace, SByte*> av_color_space_name;

        public readonly delegate* unmanaged[Cdecl]
        <SByte*, int> av_color_space_from_name;

        public readonly delegate* unmanaged[Cdecl]
        <AVChromaLocation, SByte*> av_chroma_location_name;

        public readonly delegate* unmanaged[Cdecl]
        <SByte*, int> av_chroma_location_from_name;

        public readonly delegate* unmanaged[Cdecl]
        <SByte*, AVPixelFormat> av_get_pix_fmt;

        public readonly delegate* unmanaged[Cdecl]
        <AVPixelFormat, SByte*> av_get_pix_fmt_name;

        public readonly delegate* unmanaged[Cdecl]
        <SByte*, int, AVPixelFormat, SByte*> av_get_pix_fmt_string;

        public readonly delegate* unmanaged[Cdecl]
        <void*, byte**, int*, AVPixFmtDescriptor*, int, int, int, int, int, int, void> av_read_image_line2;

        public readonly delegate* unmanaged[Cdecl]
        <UInt16*, byte**, int*, AVPixFmtDescriptor*, int, int, int, int, int, void> av_read_image_line;

        public readonly delegate* unmanaged[Cdecl]
        <void*, byte**, int*, AVPixFmtDescriptor*, int, int, int, int, int, void> av_write_image_line2;

        public readonly delegate* unmanaged[Cdecl]
        <UInt16*, byte**, int*, AVPixFmtDescriptor*, int, int, int, int, void> av_write_image_line;

        public readonly delegate* unmanaged[Cdecl]
        <AVPixelFormat, AVPixelFormat> av_pix_fmt_swap_endianness;

        public readonly delegate* unmanaged[Cdecl]
        <AVPixelFormat, AVPixelFormat, int, int> av_get_pix_fmt_loss;

        public readonly delegate* unmanaged[Cdecl]
        <AVPixelFormat, AVPixelFormat, AVPixelFormat, int, int*, AVPixelFormat> av_find_best_pix_fmt_of_2;

        #endregion

        #region AVSampleFormat

        public readonly delegate* unmanaged[Cdecl]
        <AVSampleFormat, SByte*> av_get_sample_fmt_name;

        public readonly delegate* unmanaged[Cdecl]
        <SByte*, AVSampleFormat> av_get_sample_fmt;

        public readonly delegate* unmanaged[Cdecl]
        <AVSampleFormat, int, AVSampleFormat> av_get_alt_sample_fmt;

        public readonly delegate* unmanaged[Cdecl]
        <AVSampleFormat, AVSampleFormat> av_get_packed_sample_fmt;

        public readonly delegate* unmanaged[Cdecl]
        <AVSampleFormat, AVSampleFormat> av_get_planar_sample_fmt;

        public readonly delegate* unmanaged[Cdecl]
        <SByte*, int, AVSampleFormat, SByte*> av_get_sample_fmt_string;

        public readonly delegate* unmanaged[Cdecl]
        <AVSampleFormat, int> av_get_bytes_per_sample;

        public readonly delegate* unmanaged[Cdecl]
        <AVSampleFormat, int> av_sample_fmt_is_planar;

        public readonly delegate* unmanaged[Cdecl]
        <int*, int, int, AVSampleFormat, int, int> av_samples_get_buffer_size;

        public readonly delegate* unmanaged[Cdecl]
        <byte**, int*, byte*, int, int, AVSampleFormat, int, int> av_samples_fill_arrays;

        public readonly delegate* unmanaged[Cdecl]
        <byte**, int*, int, int, AVSampleFormat, int, int> av_samples_alloc;

        public readonly delegate* unmanaged[Cdecl]
        <byte***, int*, int, int, AVSampleFormat, int, int> av_samples_alloc_array_and_samples;

        public readonly delegate* unmanaged[Cdecl]
        <byte**, byte**, int, int, int, int, AVSampleFormat, int> av_samples_copy;

        public readonly delegate* unmanaged[Cdecl]
        <byte**, int, int, int, AVSampleFormat, int> av_samples_set_silence;

        #endregion

        #region AVSpherical

        public readonly delegate* unmanaged[Cdecl]
        <nuint*, AVSphericalMapping*> av_spherical_alloc;

        public readonly delegate* unmanaged[Cdecl]
        <AVSphericalMapping*, nuint, nuint, nuint*, nuint*, nuint*, nuint*, void> av_spherical_tile_bounds;

        public readonly delegate* unmanaged[Cdecl]
        <AVSphericalProjection, SByte*> av_spherical_projection_name;

        public readonly delegate* unmanaged[Cdecl]
        <SByte*, int> av_spherical_from_name;

        #endregion

        #region AVStereo3D

        public readonly delegate* unmanaged[Cdecl]
        <AVStereo3D*> av_stereo3d_alloc;

        public readonly delegate* unmanaged[Cdecl]
        <AVFrame*, AVStereo3D*> av_stereo3d_create_side_data;

        public readonly delegate* unmanaged[Cdecl]
        <uint, SByte*> av_stereo3d_type_name;

        public readonly delegate* unmanaged[Cdecl]
        <SByte*, int> av_stereo3d_from_name;

        #endregion

        #region AVTime

        public readonly delegate* unmanaged[Cdecl]
        <long> av_gettime;

        public readonly delegate* unmanaged[Cdecl]
        <long> av_gettime_relative;

        public readonly delegate* unmanaged[Cdecl]
        <int> av_gettime_relative_is_monotonic;

        public readonly delegate* unmanaged[Cdecl]
        <uint, int> av_usleep;

        #endregion

        #region AVTimecode

        public readonly delegate* unmanaged[Cdecl]
        <int, int, int> av_timecode_adjust_ntsc_framenum2;

        public readonly delegate* unmanaged[Cdecl]
        <AVTimecode*, int, uint> av_timecode_get_smpte_from_framenum;

        public readonly delegate* unmanaged[Cdecl]
        <AVRational, int, int, int, int, int, uint> av_timecode_get_smpte;

        public readonly delegate* unmanaged[Cdecl]
        <AVTimecode*, SByte*, int, SByte*> av_timecode_make_string;

        public readonly delegate* unmanaged[Cdecl]
        <SByte*, AVRational, uint, int, int, SByte*> av_timecode_make_smpte_tc_string2;

        public readonly delegate* unmanaged[Cdecl]
        <SByte*, uint, int, SByte*> av_timecode_make_smpte_tc_string;

        public readonly delegate* unmanaged[Cdecl]
        <SByte*, uint, SByte*> av_timecode_make_mpeg_tc_string;

        public readonly delegate* unmanaged[Cdecl]
        <AVTimecode*, AVRational, int, int, void*, int> av_timecode_init;

        public readonly delegate* unmanaged[Cdecl]
        <AVTimecode*, AVRational, int, int, int, int, int, void*, int> av_timecode_init_from_components;

        public readonly delegate* unmanaged[Cdecl]
        <AVTimecode*, AVRational, SByte*, void*, int> av_timecode_init_from_string;

        public readonly delegate* unmanaged[Cdecl]
        <AVRational, int> av_timecode_check_frame_rate;

        #endregion

        #region AVVideoEncParams

        public readonly delegate* unmanaged[Cdecl]
        <AVVideoEncParamsType, uint, nuint*, AVVideoEncParams*> av_video_enc_params_alloc;

        public readonly delegate* unmanaged[Cdecl]
        <AVFrame*, AVVideoEncParamsType, uint, AVVideoEncParams*> av_video_enc_params_create_side_data;

        #endregion

        [GeneratedCode("NativeLibraryImportsGenerator", "1.0.1.2")]
        private readonly Library _library;

        [GeneratedCode("NativeLibraryImportsGenerator", "1.0.1.2")]
        public readonly FFmpegVersion Version;

        [GeneratedCode("NativeLibraryImportsGenerator", "1.0.1.2")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        private nint __generated__LoadRequired(string methodName)
        {
            nint funcPtr = _library.GetFunctionPointer(methodName);
            if (funcPtr != IntPtr.Zero) return funcPtr;

            if (methodName != "avutil_version") throw new MissingMethodException($"avutil v{Version.ToString()}: {methodName} not found.");
            else throw new MissingMethodException($"avutil: {methodName} not found.");
        }

        [GeneratedCode("NativeLibraryImportsGenerator", "1.0.1.2")]
        public void Dispose()
        {
            _library.Dispose();
        }
    }
}
