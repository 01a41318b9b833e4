// FFmpeg 5.1's native structs (libavutil 57, libavcodec/libavformat/libavdevice 59, libavfilter 8),
// written from Debian bookworm's libav*-dev headers with the fields in the headers' order, so
// that the layout matches the native ABI. Structs that the wrapper only passes by pointer are empty.
using System.Runtime.InteropServices;

// ReSharper disable InconsistentNaming
#pragma warning disable 1591

namespace FFmpeg
{
    internal unsafe partial struct AVBSFContext
    {
    /// <summary>
    /// Fields follow the native declaration order one for one, because this struct is read through
    /// pointers the library hands out. Inserting, removing or reordering any field shifts every
    /// later offset, so reads land on the wrong bytes without any error being raised. av_class
    /// comes first, as in every FFmpeg context that logs, so the library can treat a pointer to the
    /// struct as a pointer to its class pointer.
    /// </summary>
    public AVClass* av_class;
    /// <summary>
    /// Points at the static filter description the context was created from. That description
    /// belongs to the library and is not freed along with the context.
    /// </summary>
    public AVBitStreamFilter* filter;
    public void* priv_data;
    /// <summary>
    /// par_in and par_out are separate parameter blocks. The caller fills par_in before the context
    /// is initialised, and initialisation fills par_out, so par_out holds defaults until that step
    /// has run.
    /// </summary>
    public AVCodecParameters* par_in;
    public AVCodecParameters* par_out;
    /// <summary>
    /// AVRational sits inline by value as a numerator and denominator, not behind a pointer. The
    /// caller sets time_base_in, and the library sets time_base_out during initialisation,
    /// mirroring the parameter pair above.
    /// </summary>
    public AVRational time_base_in;
    public AVRational time_base_out;
    }

    internal unsafe partial struct AVBitStreamFilter
    {
    /// <summary>
    /// Only the public head of the native description is declared, and the native struct carries
    /// more members after it. The type must therefore only be read through a pointer obtained from
    /// the library, never allocated or copied by value here.
    /// </summary>
    public sbyte* name;
    /// <summary>
    /// A list of codec IDs that ends with the "none" codec ID, or null when the filter accepts any
    /// codec. There is no count field, so walk the list until the terminator.
    /// </summary>
    public AVCodecID* codec_ids;
    /// <summary>
    /// Describes the filter's private options; null when the filter has none.
    /// </summary>
    public AVClass* priv_class;
    }

    internal unsafe partial struct AVBufferRef
    {
    /// <summary>
    /// A reference, not the buffer itself: several AVBufferRef values can point at one AVBuffer,
    /// which is freed when its last reference is released. Copying this struct by value does not
    /// add a reference, so a copy can outlive the data it points to.
    /// </summary>
    public AVBuffer* buffer;
    /// <summary>
    /// data and size belong to this reference and may describe only a window of the shared buffer.
    /// Two references to the same buffer can therefore expose different ranges.
    /// </summary>
    public byte* data;
    /// <summary>
    /// nuint has the width of native size_t on each platform, 4 bytes on 32-bit and 8 on 64-bit,
    /// which keeps the offsets right on both.
    /// </summary>
    public nuint size;
    }

    internal unsafe partial struct AVBufferSrcParameters
    {
    /// <summary>
    /// Holds an AVPixelFormat for a video source or an AVSampleFormat for an audio source, as a
    /// plain int the width of the native enum field.
    /// </summary>
    public int format;
    public AVRational time_base;
    /// <summary>
    /// width, height, sample_aspect_ratio and frame_rate apply to video sources. sample_rate and
    /// the two channel fields apply to audio sources. The group that does not match the media type
    /// keeps its defaults.
    /// </summary>
    public int width;
    public int height;
    public AVRational sample_aspect_ratio;
    public AVRational frame_rate;
    /// <summary>
    /// A reference to a hardware frames context, used only when the source delivers hardware video
    /// frames; null for software frames.
    /// </summary>
    public AVBufferRef* hw_frames_ctx;
    public int sample_rate;
    /// <summary>
    /// The older bitmask form of the channel layout, kept beside ch_layout. Both occupy space in
    /// the native struct, so neither can be left out of the declaration, even when only one of them
    /// is used.
    /// </summary>
    public ulong channel_layout;
    /// <summary>
    /// Embedded by value. AVChannelLayout's own fields, including its union and trailing pointer,
    /// must add up to the exact native size, or anything placed after this field would be misread.
    /// </summary>
    public AVChannelLayout ch_layout;
    }

    internal unsafe partial struct AVCPBProperties
    {
    /// <summary>
    /// Rates are in bits per second as signed 64-bit values, and zero means the rate is not
    /// specified.
    /// </summary>
    public long max_bitrate;
    public long min_bitrate;
    public long avg_bitrate;
    /// <summary>
    /// Given in bits, not bytes.
    /// </summary>
    public long buffer_size;
    /// <summary>
    /// Declared ulong to match the native uint64_t, so large values are not read as negative.
    /// </summary>
    public ulong vbv_delay;
    }

    internal unsafe partial struct AVChapter
    {
    /// <summary>
    /// A 64-bit identifier that is unique among the chapters of one format context.
    /// </summary>
    public long id;
    /// <summary>
    /// start and end are counted in this time base. For example, with a time base of 1/1000, a
    /// start of 5000 and an end of 12000 place the chapter from 5 s to 12 s.
    /// </summary>
    public AVRational time_base;
    public long start;
    public long end;
    /// <summary>
    /// AVDictionary has no declared fields here, so entries are reached through the dictionary
    /// functions, never by reading this pointer's target directly.
    /// </summary>
    public AVDictionary* metadata;
    }

    internal unsafe partial struct AVClass
    {
    /// <summary>
    /// Several fields below are untyped void* slots that stand in for native function pointers.
    /// They only reserve pointer-sized room so that later offsets come out right; they are not
    /// called through this declaration.
    /// </summary>
    public sbyte* class_name;
    /// <summary>
    /// A native callback slot kept as void*; only its width, one pointer, matters for the layout of
    /// the fields that follow.
    /// </summary>
    public void* item_name;
    /// <summary>
    /// Points at an array of AVOption entries that ends with an entry whose name is null.
    /// </summary>
    public AVOption* option;
    /// <summary>
    /// The libavutil version the class was built with; the library compares it to decide which
    /// later fields of the class it may trust.
    /// </summary>
    public int version;
    /// <summary>
    /// This field and the next hold byte offsets into the object that owns the class, not into
    /// AVClass; zero means the feature is absent.
    /// </summary>
    public int log_level_offset_offset;
    public int parent_log_context_offset;
    /// <summary>
    /// The enum's underlying type has to be four bytes wide so that it fills the same slot as the
    /// native enum field.
    /// </summary>
    public AVClassCategory category;
    public void* get_category;
    public void* query_ranges;
    /// <summary>
    /// child_next and child_class_iterate let an option search descend into nested objects; they
    /// are null for classes that have no children.
    /// </summary>
    public void* child_next;
    public void* child_class_iterate;
    }

    internal unsafe partial struct AVCodec
    {
    /// <summary>
    /// Only the public head of the native codec description is declared. Codec descriptions live as
    /// static data inside the library and are reached by pointer, so this type is never created or
    /// copied on the managed side.
    /// </summary>
    public sbyte* name;
    public sbyte* long_name;
    /// <summary>
    /// Says whether the codec handles video, audio, subtitles or another media type.
    /// </summary>
    public AVMediaType type;
    public AVCodecID id;
    /// <summary>
    /// A bitmask of codec capability flags; test single bits with a mask rather than comparing the
    /// whole value.
    /// </summary>
    public int capabilities;
    /// <summary>
    /// A single byte, as in the native struct; the padding before the next pointer comes from the
    /// default sequential layout, just as the C compiler inserts it.
    /// </summary>
    public byte max_lowres;
    /// <summary>
    /// This field and the lists after it are terminated arrays, or null when the codec accepts any
    /// value. Frame rates end with a 0/0 entry, pixel and sample formats end with the -1 "none"
    /// value, and sample rates end with 0.
    /// </summary>
    public AVRational* supported_framerates;
    public AVPixelFormat* pix_fmts;
    public int* supported_samplerates;
    public AVSampleFormat* sample_fmts;
    /// <summary>
    /// The older bitmask list, ending with 0. ch_layouts at the end of the struct carries the same
    /// information in the newer form and ends with an entry that has zero channels.
    /// </summary>
    public ulong* channel_layouts;
    public AVClass* priv_class;
    public AVProfile* profiles;
    /// <summary>
    /// Non-null when the codec is backed by an external or hardware library rather than one of the
    /// library's own implementations.
    /// </summary>
    public sbyte* wrapper_name;
    public AVChannelLayout* ch_layouts;
    }

    internal unsafe partial struct AVCodecContext
    {
    /// <summary>
    /// Fields are reached through pointers to contexts that the library allocates. A single missing
    /// or extra field shifts everything after it and silently yields wrong values rather than a
    /// failure, so the list must stay identical to the native declaration.
    /// </summary>
    public AVClass* av_class;
    public int log_level_offset;
    public AVMediaType codec_type;
    /// <summary>
    /// Set when the context is opened with a codec; it stays null before that in a context
    /// allocated without one.
    /// </summary>
    public AVCodec* codec;
    public AVCodecID codec_id;
    /// <summary>
    /// A four-character code packed little-endian, with the first character in the lowest byte; for
    /// example the tag "avc1" is 0x31637661.
    /// </summary>
    public uint codec_tag;
    public void* priv_data;
    /// <summary>
    /// The @ prefix is needed because internal is a C# keyword; the native field name is internal.
    /// </summary>
    public AVCodecInternal* @internal;
    public void* opaque;
    /// <summary>
    /// Average bit rate in bits per second; zero lets an encoder choose the rate and means unknown
    /// on decode.
    /// </summary>
    public long bit_rate;
    public int bit_rate_tolerance;
    public int global_quality;
    public int compression_level;
    public int flags;
    public int flags2;
    /// <summary>
    /// extradata and extradata_size belong together. The buffer must come from the FFmpeg
    /// allocator, because the library frees it, and it must carry the library's input padding after
    /// extradata_size, because parsers may read past the end.
    /// </summary>
    public byte* extradata;
    public int extradata_size;
    /// <summary>
    /// For encoding, this is the unit in which frame timestamps are given; for example, 1/25 for 25
    /// fps video, where each frame's pts advances by 1.
    /// </summary>
    public AVRational time_base;
    /// <summary>
    /// Number of time_base ticks that make up one frame; for example, a 1/50 time base with 2 ticks
    /// per frame gives 25 frames per second.
    /// </summary>
    public int ticks_per_frame;
    public int delay;
    /// <summary>
    /// width and height are the visible size. coded_width and coded_height can be larger; for
    /// example, 1920x1088 is coded for a 1920x1080 picture because of block alignment.
    /// </summary>
    public int width;
    public int height;
    public int coded_width;
    public int coded_height;
    public int gop_size;
    /// <summary>
    /// The pixel format of decoded frames. With hardware decoding this is the hardware surface
    /// format, and sw_pix_fmt below names the matching software layout.
    /// </summary>
    public AVPixelFormat pix_fmt;
    /// <summary>
    /// Callback slots are typed void* because only their pointer width matters for the layout.
    /// Anything stored in them must be an unmanaged function pointer with the native calling
    /// convention.
    /// </summary>
    public void* draw_horiz_band;
    public void* get_format;
    public int max_b_frames;
    /// <summary>
    /// 32-bit floats like the native ones. The quantizer tuning fields from here through
    /// dark_masking are used by encoders only.
    /// </summary>
    public float b_quant_factor;
    public float b_quant_offset;
    public int has_b_frames;
    public float i_quant_factor;
    public float i_quant_offset;
    public float lumi_masking;
    public float temporal_cplx_masking;
    public float spatial_cplx_masking;
    public float p_masking;
    public float dark_masking;
    public int slice_count;
    /// <summary>
    /// An array of slice_count offsets; the pointer and the count are only meaningful together.
    /// </summary>
    public int* slice_offset;
    /// <summary>
    /// Pixel aspect ratio, where 0/1 means unknown. Display width is width times num over den; for
    /// example, 720 times 16/15 gives 768.
    /// </summary>
    public AVRational sample_aspect_ratio;
    public int me_cmp;
    public int me_sub_cmp;
    public int mb_cmp;
    public int ildct_cmp;
    public int dia_size;
    public int last_predictor_count;
    public int me_pre_cmp;
    public int pre_dia_size;
    public int me_subpel_quality;
    public int me_range;
    public int slice_flags;
    public int mb_decision;
    /// <summary>
    /// Custom quantization matrices of 64 entries each. If set, they must come from the FFmpeg
    /// allocator, because freeing the context frees them.
    /// </summary>
    public ushort* intra_matrix;
    public ushort* inter_matrix;
    public int intra_dc_precision;
    public int skip_top;
    public int skip_bottom;
    public int mb_lmin;
    public int mb_lmax;
    public int bidir_refine;
    public int keyint_min;
    public int refs;
    public int mv0_threshold;
    /// <summary>
    /// These five fields describe the colour properties of the signal; setting them labels the data
    /// but converts nothing.
    /// </summary>
    public AVColorPrimaries color_primaries;
    public AVColorTransferCharacteristic color_trc;
    public AVColorSpace colorspace;
    public AVColorRange color_range;
    public AVChromaLocation chroma_sample_location;
    public int slices;
    public AVFieldOrder field_order;
    /// <summary>
    /// Audio fields start here and stay zero for video contexts.
    /// </summary>
    public int sample_rate;
    /// <summary>
    /// The older channel count, which describes the same thing as ch_layout at the end of the
    /// struct.
    /// </summary>
    public int channels;
    public AVSampleFormat sample_fmt;
    /// <summary>
    /// Samples per channel in each audio frame; zero means the encoder accepts frames of any size.
    /// AAC, for example, uses 1024.
    /// </summary>
    public int frame_size;
    /// <summary>
    /// Counts the frames that have passed through the codec. It is a 32-bit int, so it overflows
    /// after about 2.1 billion frames.
    /// </summary>
    public int frame_number;
    public int block_align;
    public int cutoff;
    /// <summary>
    /// Older unsigned bitmask layout with one bit per channel. request_channel_layout below is what
    /// a caller asks the decoder for, not what it delivers.
    /// </summary>
    public ulong channel_layout;
    public ulong request_channel_layout;
    public AVAudioServiceType audio_service_type;
    public AVSampleFormat request_sample_fmt;
    /// <summary>
    /// Callback slot through which the decoder gets frame buffers, kept as a pointer-sized void*.
    /// </summary>
    public void* get_buffer2;
    public float qcompress;
    public float qblur;
    /// <summary>
    /// Quantizer limits used by encoders; qmin must not exceed qmax.
    /// </summary>
    public int qmin;
    public int qmax;
    public int max_qdiff;
    public int rc_buffer_size;
    public int rc_override_count;
    /// <summary>
    /// An array of rc_override_count entries, paired with that count.
    /// </summary>
    public RcOverride* rc_override;
    public long rc_max_rate;
    public long rc_min_rate;
    public float rc_max_available_vbv_use;
    public float rc_min_vbv_overflow_use;
    public int rc_initial_buffer_occupancy;
    public int trellis;
    /// <summary>
    /// Used for two-pass encoding: the first pass writes stats_out, which the caller saves and
    /// passes back as stats_in on the second pass.
    /// </summary>
    public sbyte* stats_out;
    public sbyte* stats_in;
    public int workaround_bugs;
    public int strict_std_compliance;
    public int error_concealment;
    public int debug;
    public int err_recognition;
    /// <summary>
    /// An opaque 64-bit value copied from input to output so that a caller can match frames after
    /// codec reordering.
    /// </summary>
    public long reordered_opaque;
    public AVHWAccel* hwaccel;
    public void* hwaccel_context;
    /// <summary>
    /// A fixed buffer of eight 64-bit values, one per data plane. A fixed buffer is allowed here
    /// because ulong is a primitive type; pointer arrays elsewhere cannot use one and are spelled
    /// out field by field.
    /// </summary>
    public fixed ulong error[8];
    public int dct_algo;
    public int idct_algo;
    public int bits_per_coded_sample;
    public int bits_per_raw_sample;
    public int lowres;
    /// <summary>
    /// Zero asks the library to choose the number of threads itself.
    /// </summary>
    public int thread_count;
    public int thread_type;
    public int active_thread_type;
    public int thread_safe_callbacks;
    /// <summary>
    /// Execution callback slots, kept as pointer-sized void* like the other callbacks.
    /// </summary>
    public void* execute;
    public void* execute2;
    public int nsse_weight;
    /// <summary>
    /// Codec-specific profile and level numbers; -99 is the library's unknown value for both.
    /// </summary>
    public int profile;
    public int level;
    /// <summary>
    /// Each AVDiscard value sets which frames may skip the named decoding stage.
    /// </summary>
    public AVDiscard skip_loop_filter;
    public AVDiscard skip_idct;
    public AVDiscard skip_frame;
    /// <summary>
    /// Subtitle header bytes with their length in subtitle_header_size; like extradata, the buffer
    /// belongs to the FFmpeg allocator.
    /// </summary>
    public byte* subtitle_header;
    public int subtitle_header_size;
    public int initial_padding;
    /// <summary>
    /// On decode, the frame rate the stream reports; 0/1 means unknown.
    /// </summary>
    public AVRational framerate;
    public AVPixelFormat sw_pix_fmt;
    /// <summary>
    /// Time base of the packets fed to the decoder, which can differ from time_base. Timestamps
    /// have to be rescaled between the two; for example, 180000 in 1/90000 is 2 s, which is 50 in
    /// 1/25.
    /// </summary>
    public AVRational pkt_timebase;
    /// <summary>
    /// Points at the static descriptor for codec_id, which belongs to the library.
    /// </summary>
    public AVCodecDescriptor* codec_descriptor;
    /// <summary>
    /// Counters kept by the library's timestamp correction; callers only read them.
    /// </summary>
    public long pts_correction_num_faulty_pts;
    public long pts_correction_num_faulty_dts;
    public long pts_correction_last_pts;
    public long pts_correction_last_dts;
    /// <summary>
    /// Character encoding of input subtitles; sub_charenc_mode says how the conversion is applied.
    /// </summary>
    public sbyte* sub_charenc;
    public int sub_charenc_mode;
    public int skip_alpha;
    public int seek_preroll;
    public int debug_mv;
    public ushort* chroma_intra_matrix;
    public byte* dump_separator;
    public sbyte* codec_whitelist;
    /// <summary>
    /// A bitmask of stream properties that the decoder reports.
    /// </summary>
    public uint properties;
    /// <summary>
    /// An array of nb_coded_side_data entries exported by an encoder.
    /// </summary>
    public AVPacketSideData* coded_side_data;
    public int nb_coded_side_data;
    /// <summary>
    /// Reference to a hardware frames context; the context holds its own reference and releases it
    /// when freed.
    /// </summary>
    public AVBufferRef* hw_frames_ctx;
    public int sub_text_format;
    public int trailing_padding;
    /// <summary>
    /// Upper limit on width times height for a single image; for example, 1920x1080 needs at least
    /// 2073600.
    /// </summary>
    public long max_pixels;
    public AVBufferRef* hw_device_ctx;
    public int hwaccel_flags;
    public int apply_cropping;
    public int extra_hw_frames;
    public int discard_damaged_percentage;
    /// <summary>
    /// Upper limit on the samples in one audio frame, which bounds allocation for malformed input.
    /// </summary>
    public long max_samples;
    public int export_side_data;
    /// <summary>
    /// Callback slot for encoder output buffers, pointer-sized.
    /// </summary>
    public void* get_encode_buffer;
    /// <summary>
    /// The last field, embedded by value, so the size of the whole struct depends on
    /// AVChannelLayout matching its native size, including the union and the trailing opaque
    /// pointer.
    /// </summary>
    public AVChannelLayout ch_layout;
    }

    internal unsafe partial struct AVCodecDescriptor
    {
    /// <summary>
    /// Static description of a codec ID; pointers to it stay valid for the life of the process.
    /// </summary>
    public AVCodecID id;
    public AVMediaType type;
    public sbyte* name;
    public sbyte* long_name;
    public int props;
    /// <summary>
    /// An array of C strings that ends with a null pointer, or null itself when no MIME types
    /// exist.
    /// </summary>
    public sbyte** mime_types;
    /// <summary>
    /// Ends with an entry whose profile is the unknown value, -99.
    /// </summary>
    public AVProfile* profiles;
    }

    internal unsafe partial struct AVCodecHWConfig
    {
    /// <summary>
    /// The pixel format the decoder outputs when this hardware configuration is used.
    /// </summary>
    public AVPixelFormat pix_fmt;
    /// <summary>
    /// A bitmask of hardware setup methods that says how the hardware context has to be supplied.
    /// </summary>
    public int methods;
    /// <summary>
    /// The device type needed when one of the methods uses a device context.
    /// </summary>
    public AVHWDeviceType device_type;
    }

    internal unsafe partial struct AVCodecParameters
    {
    /// <summary>
    /// Describes a stream without holding codec state; values are copied between this struct and
    /// codec contexts in both directions.
    /// </summary>
    public AVMediaType codec_type;
    public AVCodecID codec_id;
    public uint codec_tag;
    /// <summary>
    /// Follows the same allocation and padding rule as the codec context's extradata. Copying only
    /// the pointer between two structs would leave both owning one buffer, and each would free it.
    /// </summary>
    public byte* extradata;
    public int extradata_size;
    /// <summary>
    /// Pixel format for video or sample format for audio, stored as an int; -1 means unset.
    /// </summary>
    public int format;
    public long bit_rate;
    public int bits_per_coded_sample;
    public int bits_per_raw_sample;
    public int profile;
    public int level;
    public int width;
    public int height;
    /// <summary>
    /// Pixel aspect ratio, where 0/1 means unknown.
    /// </summary>
    public AVRational sample_aspect_ratio;
    public AVFieldOrder field_order;
    public AVColorRange color_range;
    public AVColorPrimaries color_primaries;
    public AVColorTransferCharacteristic color_trc;
    public AVColorSpace color_space;
    public AVChromaLocation chroma_location;
    /// <summary>
    /// Number of frames the decoder holds back for reordering.
    /// </summary>
    public int video_delay;
    /// <summary>
    /// Older bitmask layout; channels beside it is the older count, both shadowed by ch_layout at
    /// the end.
    /// </summary>
    public ulong channel_layout;
    public int channels;
    public int sample_rate;
    public int block_align;
    /// <summary>
    /// Samples per channel in each audio frame when the format fixes it; zero otherwise.
    /// </summary>
    public int frame_size;
    /// <summary>
    /// Priming samples at the start, with trailing_padding giving the same at the end, so a player
    /// can trim both.
    /// </summary>
    public int initial_padding;
    public int trailing_padding;
    /// <summary>
    /// Samples to decode and throw away after a seek before output is correct.
    /// </summary>
    public int seek_preroll;
    /// <summary>
    /// Embedded by value, so its declared size decides the total size of the struct.
    /// </summary>
    public AVChannelLayout ch_layout;
    }

    internal unsafe partial struct AVCodecParser
    {
    /// <summary>
    /// Seven codec IDs stored as plain ints, with unused slots left at zero. The element type is
    /// int because an enum cannot be the element type of a fixed buffer.
    /// </summary>
    public fixed int codec_ids[7];
    /// <summary>
    /// Size of the private state the library allocates for each parser context.
    /// </summary>
    public int priv_data_size;
    /// <summary>
    /// Callback slots, kept pointer-sized.
    /// </summary>
    public void* parser_init;
    public void* parser_parse;
    public void* parser_close;
    public void* split;
    }

    internal unsafe partial struct AVCodecParserContext
    {
    /// <summary>
    /// The parser's private state, owned and freed by the library.
    /// </summary>
    public void* priv_data;
    public AVCodecParser* parser;
    /// <summary>
    /// Byte offsets into the input: frame_offset is where the current frame began, cur_offset the
    /// read position, and next_frame_offset where the next frame is expected.
    /// </summary>
    public long frame_offset;
    public long cur_offset;
    public long next_frame_offset;
    public int pict_type;
    /// <summary>
    /// Extra field repeats: 1 means the frame is shown for one and a half frame durations.
    /// </summary>
    public int repeat_pict;
    /// <summary>
    /// Timestamps of the current frame in the stream time base; the minimum long marks an unknown
    /// value.
    /// </summary>
    public long pts;
    public long dts;
    public long last_pts;
    public long last_dts;
    public int fetch_timestamp;
    /// <summary>
    /// Index into the four slots of the cur_frame_* buffers. It cycles 0, 1, 2, 3, 0, so each
    /// buffer holds values for the last four packets.
    /// </summary>
    public int cur_frame_start_index;
    /// <summary>
    /// Four longs per buffer, one per remembered packet. All cur_frame_* buffers are indexed by the
    /// same slot number.
    /// </summary>
    public fixed long cur_frame_offset[4];
    public fixed long cur_frame_pts[4];
    public fixed long cur_frame_dts[4];
    /// <summary>
    /// Parser status flags as a bitmask.
    /// </summary>
    public int flags;
    public long offset;
    public fixed long cur_frame_end[4];
    /// <summary>
    /// Set to 1 for key frames and 0 otherwise; it starts at -1, so -1 means the parser never
    /// decided.
    /// </summary>
    public int key_frame;
    /// <summary>
    /// Fields used for timestamp derivation in formats that signal sync points.
    /// </summary>
    public int dts_sync_point;
    public int dts_ref_dts_delta;
    public int pts_dts_delta;
    public fixed long cur_frame_pos[4];
    public long pos;
    public long last_pos;
    /// <summary>
    /// Duration of the current frame in stream time base units; 0 when unknown.
    /// </summary>
    public int duration;
    public AVFieldOrder field_order;
    public AVPictureStructure picture_structure;
    public int output_picture_number;
    public int width;
    public int height;
    public int coded_width;
    public int coded_height;
    /// <summary>
    /// Pixel or sample format as an int; -1 when unknown.
    /// </summary>
    public int format;
    }

    internal unsafe partial struct AVComponentDescriptor
    {
    /// <summary>
    /// Which data plane holds this component.
    /// </summary>
    public int plane;
    /// <summary>
    /// Bytes between horizontally neighbouring samples of the component; for example 3 in packed
    /// 24-bit RGB, where each component repeats every third byte.
    /// </summary>
    public int step;
    /// <summary>
    /// Bytes before the first sample of the component; in packed RGB24 green has offset 1 and blue
    /// offset 2.
    /// </summary>
    public int offset;
    /// <summary>
    /// Bits to shift right after reading to reach the value.
    /// </summary>
    public int shift;
    /// <summary>
    /// Number of bits in the component, for example 8 or 10.
    /// </summary>
    public int depth;
    }

    internal unsafe partial struct AVContentLightMetadata
    {
    /// <summary>
    /// Maximum content light level and maximum frame-average light level, in candelas per square
    /// metre.
    /// </summary>
    public uint MaxCLL;
    public uint MaxFALL;
    }

    internal unsafe partial struct AVDetectionBBoxHeader
    {
    /// <summary>
    /// A 256-byte inline name buffer ending with a zero byte, not a pointer.
    /// </summary>
    public fixed sbyte source[256];
    /// <summary>
    /// Number of boxes stored after the header.
    /// </summary>
    public uint nb_bboxes;
    /// <summary>
    /// Byte offset from the start of this header to the first box; boxes then follow every
    /// bbox_size bytes. For example, an offset of 280 and a size of 64 put box 2 at byte 280 + 2×64
    /// = 408.
    /// </summary>
    public nuint bboxes_offset;
    public nuint bbox_size;
    }

    internal unsafe partial struct AVDeviceCapabilitiesQuery
    {
    /// <summary>
    /// Fields from codec onward carry the values being queried or set for a device.
    /// </summary>
    public AVClass* av_class;
    public AVFormatContext* device_context;
    public AVCodecID codec;
    public AVSampleFormat sample_format;
    public AVPixelFormat pixel_format;
    public int sample_rate;
    public int channels;
    /// <summary>
    /// A signed 64-bit value matching the native int64_t, unlike the unsigned layout masks in the
    /// other structs.
    /// </summary>
    public long channel_layout;
    public int window_width;
    public int window_height;
    public int frame_width;
    public int frame_height;
    public AVRational fps;
    }

    internal unsafe partial struct AVDeviceInfo
    {
    /// <summary>
    /// Both strings are owned by the device list they came from.
    /// </summary>
    public sbyte* device_name;
    public sbyte* device_description;
    /// <summary>
    /// An array of nb_media_types entries.
    /// </summary>
    public AVMediaType* media_types;
    public int nb_media_types;
    }

    internal unsafe partial struct AVDeviceInfoList
    {
    /// <summary>
    /// An array of nb_devices pointers. default_device indexes into it, or is -1 when no default
    /// exists.
    /// </summary>
    public AVDeviceInfo** devices;
    public int nb_devices;
    public int default_device;
    }

    internal unsafe partial struct AVDictionaryEntry
    {
    /// <summary>
    /// Both strings belong to the dictionary and become invalid when it is changed or freed, so
    /// copy them before that.
    /// </summary>
    public sbyte* key;
    public sbyte* value;
    }

    internal unsafe partial struct AVDownmixInfo
    {
    /// <summary>
    /// Which downmix the stream prefers; the level fields below hold gains for it.
    /// </summary>
    public AVDownmixType preferred_downmix_type;
    /// <summary>
    /// Gains as plain factors, not decibels; for example 0.707 is about minus 3 dB.
    /// </summary>
    public double center_mix_level;
    public double center_mix_level_ltrt;
    public double surround_mix_level;
    public double surround_mix_level_ltrt;
    public double lfe_mix_level;
    }

    internal unsafe partial struct AVDynamicHDRPlus
    {
    /// <summary>
    /// Header bytes of the dynamic metadata block, in native order.
    /// </summary>
    public byte itu_t_t35_country_code;
    public byte application_version;
    /// <summary>
    /// Number of params entries in use, from 1 to 3.
    /// </summary>
    public byte num_windows;
    /// <summary>
    /// The native array of three window parameter structs is spelled out as params0, params1 and
    /// params2, because a fixed buffer cannot hold struct elements. All three are present in memory
    /// whatever num_windows says.
    /// </summary>
    public AVHDRPlusColorTransformParams @params0;
    public AVHDRPlusColorTransformParams @params1;
    public AVHDRPlusColorTransformParams @params2;
    /// <summary>
    /// Peak luminance of the target display as a rational.
    /// </summary>
    public AVRational targeted_system_display_maximum_luminance;
    public byte targeted_system_display_actual_peak_luminance_flag;
    /// <summary>
    /// num_rows and num_cols say how much of the 25 by 25 grid below holds data.
    /// </summary>
    public byte num_rows_targeted_system_display_actual_peak_luminance;
    public byte num_cols_targeted_system_display_actual_peak_luminance;
    /// <summary>
    /// The native 25 by 25 array is spelled out row by row as 625 fields, so row r, column c is
    /// field r×25+c; for example, row 2, column 3 is field 53. Only the first num_rows rows and
    /// num_cols columns carry data.
    /// </summary>
    public AVRational targeted_system_display_actual_peak_luminance0;
    public AVRational targeted_system_display_actual_peak_luminance1;
    public AVRational targeted_system_display_actual_peak_luminance2;
    public AVRational targeted_system_display_actual_peak_luminance3;
    public AVRational targeted_system_display_actual_peak_luminance4;
    public AVRational targeted_system_display_actual_peak_luminance5;
    public AVRational targeted_system_display_actual_peak_luminance6;
    public AVRational targeted_system_display_actual_peak_luminance7;
    public AVRational targeted_system_display_actual_peak_luminance8;
    public AVRational targeted_system_display_actual_peak_luminance9;
    public AVRational targeted_system_display_actual_peak_luminance10;
    public AVRational targeted_system_display_actual_peak_luminance11;
    public AVRational targeted_system_display_actual_peak_luminance12;
    public AVRational targeted_system_display_actual_peak_luminance13;
    public AVRational targeted_system_display_actual_peak_luminance14;
    public AVRational targeted_system_display_actual_peak_luminance15;
    public AVRational targeted_system_display_actual_peak_luminance16;
    public AVRational targeted_system_display_actual_peak_luminance17;
    public AVRational targeted_system_display_actual_peak_luminance18;
    public AVRational targeted_system_display_actual_peak_luminance19;
    public AVRational targeted_system_display_actual_peak_luminance20;
    public AVRational targeted_system_display_actual_peak_luminance21;
    public AVRational targeted_system_display_actual_peak_luminance22;
    public AVRational targeted_system_display_actual_peak_luminance23;
    public AVRational targeted_system_display_actual_peak_luminance24;
    public AVRational targeted_system_display_actual_peak_luminance25;
    public AVRational targeted_system_display_actual_peak_luminance26;
    public AVRational targeted_system_display_actual_peak_luminance27;
    public AVRational targeted_system_display_actual_peak_luminance28;
    public AVRational targeted_system_display_actual_peak_luminance29;
    public AVRational targeted_system_display_actual_peak_luminance30;
    public AVRational targeted_system_display_actual_peak_luminance31;
    public AVRational targeted_system_display_actual_peak_luminance32;
    public AVRational targeted_system_display_actual_peak_luminance33;
    public AVRational targeted_system_display_actual_peak_luminance34;
    public AVRational targeted_system_display_actual_peak_luminance35;
    public AVRational targeted_system_display_actual_peak_luminance36;
    public AVRational targeted_system_display_actual_peak_luminance37;
    public AVRational targeted_system_display_actual_peak_luminance38;
    public AVRational targeted_system_display_actual_peak_luminance39;
    public AVRational targeted_system_display_actual_peak_luminance40;
    public AVRational targeted_system_display_actual_peak_luminance41;
    public AVRational targeted_system_display_actual_peak_luminance42;
    public AVRational targeted_system_display_actual_peak_luminance43;
    public AVRational targeted_system_display_actual_peak_luminance44;
    public AVRational targeted_system_display_actual_peak_luminance45;
    public AVRational targeted_system_display_actual_peak_luminance46;
    public AVRational targeted_system_display_actual_peak_luminance47;
    public AVRational targeted_system_display_actual_peak_luminance48;
    public AVRational targeted_system_display_actual_peak_luminance49;
    public AVRational targeted_system_display_actual_peak_luminance50;
    public AVRational targeted_system_display_actual_peak_luminance51;
    public AVRational targeted_system_display_actual_peak_luminance52;
    public AVRational targeted_system_display_actual_peak_luminance53;
    public AVRational targeted_system_display_actual_peak_luminance54;
    public AVRational targeted_system_display_actual_peak_luminance55;
    public AVRational targeted_system_display_actual_peak_luminance56;
    public AVRational targeted_system_display_actual_peak_luminance57;
    public AVRational targeted_system_display_actual_peak_luminance58;
    public AVRational targeted_system_display_actual_peak_luminance59;
    public AVRational targeted_system_display_actual_peak_luminance60;
    public AVRational targeted_system_display_actual_peak_luminance61;
    public AVRational targeted_system_display_actual_peak_luminance62;
    public AVRational targeted_system_display_actual_peak_luminance63;
    public AVRational targeted_system_display_actual_peak_luminance64;
    public AVRational targeted_system_display_actual_peak_luminance65;
    public AVRational targeted_system_display_actual_peak_luminance66;
    public AVRational targeted_system_display_actual_peak_luminance67;
    public AVRational targeted_system_display_actual_peak_luminance68;
    public AVRational targeted_system_display_actual_peak_luminance69;
    public AVRational targeted_system_display_actual_peak_luminance70;
    public AVRational targeted_system_display_actual_peak_luminance71;
    public AVRational targeted_system_display_actual_peak_luminance72;
    public AVRational targeted_system_display_actual_peak_luminance73;
    public AVRational targeted_system_display_actual_peak_luminance74;
    public AVRational targeted_system_display_actual_peak_luminance75;
    public AVRational targeted_system_display_actual_peak_luminance76;
    public AVRational targeted_system_display_actual_peak_luminance77;
    public AVRational targeted_system_display_actual_peak_luminance78;
    public AVRational targeted_system_display_actual_peak_luminance79;
    public AVRational targeted_system_display_actual_peak_luminance80;
    public AVRational targeted_system_display_actual_peak_luminance81;
    public AVRational targeted_system_display_actual_peak_luminance82;
    public AVRational targeted_system_display_actual_peak_luminance83;
    public AVRational targeted_system_display_actual_peak_luminance84;
    public AVRational targeted_system_display_actual_peak_luminance85;
    public AVRational targeted_system_display_actual_peak_luminance86;
    public AVRational targeted_system_display_actual_peak_luminance87;
    public AVRational targeted_system_display_actual_peak_luminance88;
    public AVRational targeted_system_display_actual_peak_luminance89;
    public AVRational targeted_system_display_actual_peak_luminance90;
    public AVRational targeted_system_display_actual_peak_luminance91;
    public AVRational targeted_system_display_actual_peak_luminance92;
    public AVRational targeted_system_display_actual_peak_luminance93;
    public AVRational targeted_system_display_actual_peak_luminance94;
    public AVRational targeted_system_display_actual_peak_luminance95;
    public AVRational targeted_system_display_actual_peak_luminance96;
    public AVRational targeted_system_display_actual_peak_luminance97;
    public AVRational targeted_system_display_actual_peak_luminance98;
    public AVRational targeted_system_display_actual_peak_luminance99;
    public AVRational targeted_system_display_actual_peak_luminance100;
    public AVRational targeted_system_display_actual_peak_luminance101;
    public AVRational targeted_system_display_actual_peak_luminance102;
    public AVRational targeted_system_display_actual_peak_luminance103;
    public AVRational targeted_system_display_actual_peak_luminance104;
    public AVRational targeted_system_display_actual_peak_luminance105;
    public AVRational targeted_system_display_actual_peak_luminance106;
    public AVRational targeted_system_display_actual_peak_luminance107;
    public AVRational targeted_system_display_actual_peak_luminance108;
    public AVRational targeted_system_display_actual_peak_luminance109;
    public AVRational targeted_system_display_actual_peak_luminance110;
    public AVRational targeted_system_display_actual_peak_luminance111;
    public AVRational targeted_system_display_actual_peak_luminance112;
    public AVRational targeted_system_display_actual_peak_luminance113;
    public AVRational targeted_system_display_actual_peak_luminance114;
    public AVRational targeted_system_display_actual_peak_luminance115;
    public AVRational targeted_system_display_actual_peak_luminance116;
    public AVRational targeted_system_display_actual_peak_luminance117;
    public AVRational targeted_system_display_actual_peak_luminance118;
    public AVRational targeted_system_display_actual_peak_luminance119;
    public AVRational targeted_system_display_actual_peak_luminance120;
    public AVRational targeted_system_display_actual_peak_luminance121;
    public AVRational targeted_system_display_actual_peak_luminance122;
    public AVRational targeted_system_display_actual_peak_luminance123;
    public AVRational targeted_system_display_actual_peak_luminance124;
    public AVRational targeted_system_display_actual_peak_luminance125;
    public AVRational targeted_system_display_actual_peak_luminance126;
    public AVRational targeted_system_display_actual_peak_luminance127;
    public AVRational targeted_system_display_actual_peak_luminance128;
    public AVRational targeted_system_display_actual_peak_luminance129;
    public AVRational targeted_system_display_actual_peak_luminance130;
    public AVRational targeted_system_display_actual_peak_luminance131;
    public AVRational targeted_system_display_actual_peak_luminance132;
    public AVRational targeted_system_display_actual_peak_luminance133;
    public AVRational targeted_system_display_actual_peak_luminance134;
    public AVRational targeted_system_display_actual_peak_luminance135;
    public AVRational targeted_system_display_actual_peak_luminance136;
    public AVRational targeted_system_display_actual_peak_luminance137;
    public AVRational targeted_system_display_actual_peak_luminance138;
    public AVRational targeted_system_display_actual_peak_luminance139;
    public AVRational targeted_system_display_actual_peak_luminance140;
    public AVRational targeted_system_display_actual_peak_luminance141;
    public AVRational targeted_system_display_actual_peak_luminance142;
    public AVRational targeted_system_display_actual_peak_luminance143;
    public AVRational targeted_system_display_actual_peak_luminance144;
    public AVRational targeted_system_display_actual_peak_luminance145;
    public AVRational targeted_system_display_actual_peak_luminance146;
    public AVRational targeted_system_display_actual_peak_luminance147;
    public AVRational targeted_system_display_actual_peak_luminance148;
    public AVRational targeted_system_display_actual_peak_luminance149;
    public AVRational targeted_system_display_actual_peak_luminance150;
    public AVRational targeted_system_display_actual_peak_luminance151;
    public AVRational targeted_system_display_actual_peak_luminance152;
    public AVRational targeted_system_display_actual_peak_luminance153;
    public AVRational targeted_system_display_actual_peak_luminance154;
    public AVRational targeted_system_display_actual_peak_luminance155;
    public AVRational targeted_system_display_actual_peak_luminance156;
    public AVRational targeted_system_display_actual_peak_luminance157;
    public AVRational targeted_system_display_actual_peak_luminance158;
    public AVRational targeted_system_display_actual_peak_luminance159;
    public AVRational targeted_system_display_actual_peak_luminance160;
    public AVRational targeted_system_display_actual_peak_luminance161;
    public AVRational targeted_system_display_actual_peak_luminance162;
    public AVRational targeted_system_display_actual_peak_luminance163;
    public AVRational targeted_system_display_actual_peak_luminance164;
    public AVRational targeted_system_display_actual_peak_luminance165;
    public AVRational targeted_system_display_actual_peak_luminance166;
    public AVRational targeted_system_display_actual_peak_luminance167;
    public AVRational targeted_system_display_actual_peak_luminance168;
    public AVRational targeted_system_display_actual_peak_luminance169;
    public AVRational targeted_system_display_actual_peak_luminance170;
    public AVRational targeted_system_display_actual_peak_luminance171;
    public AVRational targeted_system_display_actual_peak_luminance172;
    public AVRational targeted_system_display_actual_peak_luminance173;
    public AVRational targeted_system_display_actual_peak_luminance174;
    public AVRational targeted_system_display_actual_peak_luminance175;
    public AVRational targeted_system_display_actual_peak_luminance176;
    public AVRational targeted_system_display_actual_peak_luminance177;
    public AVRational targeted_system_display_actual_peak_luminance178;
    public AVRational targeted_system_display_actual_peak_luminance179;
    public AVRational targeted_system_display_actual_peak_luminance180;
    public AVRational targeted_system_display_actual_peak_luminance181;
    public AVRational targeted_system_display_actual_peak_luminance182;
    public AVRational targeted_system_display_actual_peak_luminance183;
    public AVRational targeted_system_display_actual_peak_luminance184;
    public AVRational targeted_system_display_actual_peak_luminance185;
    public AVRational targeted_system_display_actual_peak_luminance186;
    public AVRational targeted_system_display_actual_peak_luminance187;
    public AVRational targeted_system_display_actual_peak_luminance188;
    public AVRational targeted_system_display_actual_peak_luminance189;
    public AVRational targeted_system_display_actual_peak_luminance190;
    public AVRational targeted_system_display_actual_peak_luminance191;
    public AVRational targeted_system_display_actual_peak_luminance192;
    public AVRational targeted_system_display_actual_peak_luminance193;
    public AVRational targeted_system_display_actual_peak_luminance194;
    public AVRational targeted_system_display_actual_peak_luminance195;
    public AVRational targeted_system_display_actual_peak_luminance196;
    public AVRational targeted_system_display_actual_peak_luminance197;
    public AVRational targeted_system_display_actual_peak_luminance198;
    public AVRational targeted_system_display_actual_peak_luminance199;
    public AVRational targeted_system_display_actual_peak_luminance200;
    public AVRational targeted_system_display_actual_peak_luminance201;
    public AVRational targeted_system_display_actual_peak_luminance202;
    public AVRational targeted_system_display_actual_peak_luminance203;
    public AVRational targeted_system_display_actual_peak_luminance204;
    public AVRational targeted_system_display_actual_peak_luminance205;
    public AVRational targeted_system_display_actual_peak_luminance206;
    public AVRational targeted_system_display_actual_peak_luminance207;
    public AVRational targeted_system_display_actual_peak_luminance208;
    public AVRational targeted_system_display_actual_peak_luminance209;
    public AVRational targeted_system_display_actual_peak_luminance210;
    public AVRational targeted_system_display_actual_peak_luminance211;
    public AVRational targeted_system_display_actual_peak_luminance212;
    public AVRational targeted_system_display_actual_peak_luminance213;
    public AVRational targeted_system_display_actual_peak_luminance214;
    public AVRational targeted_system_display_actual_peak_luminance215;
    public AVRational targeted_system_display_actual_peak_luminance216;
    public AVRational targeted_system_display_actual_peak_luminance217;
    public AVRational targeted_system_display_actual_peak_luminance218;
    public AVRational targeted_system_display_actual_peak_luminance219;
    public AVRational targeted_system_display_actual_peak_luminance220;
    public AVRational targeted_system_display_actual_peak_luminance221;
    public AVRational targeted_system_display_actual_peak_luminance222;
    public AVRational targeted_system_display_actual_peak_luminance223;
    public AVRational targeted_system_display_actual_peak_luminance224;
    public AVRational targeted_system_display_actual_peak_luminance225;
    public AVRational targeted_system_display_actual_peak_luminance226;
    public AVRational targeted_system_display_actual_peak_luminance227;
    public AVRational targeted_system_display_actual_peak_luminance228;
    public AVRational targeted_system_display_actual_peak_luminance229;
    public AVRational targeted_system_display_actual_peak_luminance230;
    public AVRational targeted_system_display_actual_peak_luminance231;
    public AVRational targeted_system_display_actual_peak_luminance232;
    public AVRational targeted_system_display_actual_peak_luminance233;
    public AVRational targeted_system_display_actual_peak_luminance234;
    public AVRational targeted_system_display_actual_peak_luminance235;
    public AVRational targeted_system_display_actual_peak_luminance236;
    public AVRational targeted_system_display_actual_peak_luminance237;
    public AVRational targeted_system_display_actual_peak_luminance238;
    public AVRational targeted_system_display_actual_peak_luminance239;
    public AVRational targeted_system_display_actual_peak_luminance240;
    public AVRational targeted_system_display_actual_peak_luminance241;
    public AVRational targeted_system_display_actual_peak_luminance242;
    public AVRational targeted_system_display_actual_peak_luminance243;
    public AVRational targeted_system_display_actual_peak_luminance244;
    public AVRational targeted_system_display_actual_peak_luminance245;
    public AVRational targeted_system_display_actual_peak_luminance246;
    public AVRational targeted_system_display_actual_peak_luminance247;
    public AVRational targeted_system_display_actual_peak_luminance248;
    public AVRational targeted_system_display_actual_peak_luminance249;
    /// <summary>
    /// Continuing the row-by-row order, fields 250 to 274 form row 10 of the grid.
    /// </summary>
    public AVRational targeted_system_display_actual_peak_luminance250;
    public AVRational targeted_system_display_actual_peak_luminance251;
    public AVRational targeted_system_display_actual_peak_luminance252;
    public AVRational targeted_system_display_actual_peak_luminance253;
    public AVRational targeted_system_display_actual_peak_luminance254;
    public AVRational targeted_system_display_actual_peak_luminance255;
    public AVRational targeted_system_display_actual_peak_luminance256;
    public AVRational targeted_system_display_actual_peak_luminance257;
    public AVRational targeted_system_display_actual_peak_luminance258;
    public AVRational targeted_system_display_actual_peak_luminance259;
    public AVRational targeted_system_display_actual_peak_luminance260;
    public AVRational targeted_system_display_actual_peak_luminance261;
    public AVRational targeted_system_display_actual_peak_luminance262;
    public AVRational targeted_system_display_actual_peak_luminance263;
    public AVRational targeted_system_display_actual_peak_luminance264;
    public AVRational targeted_system_display_actual_peak_luminance265;
    public AVRational targeted_system_display_actual_peak_luminance266;
    public AVRational targeted_system_display_actual_peak_luminance267;
    public AVRational targeted_system_display_actual_peak_luminance268;
    public AVRational targeted_system_display_actual_peak_luminance269;
    public AVRational targeted_system_display_actual_peak_luminance270;
    public AVRational targeted_system_display_actual_peak_luminance271;
    public AVRational targeted_system_display_actual_peak_luminance272;
    public AVRational targeted_system_display_actual_peak_luminance273;
    public AVRational targeted_system_display_actual_peak_luminance274;
    public AVRational targeted_system_display_actual_peak_luminance275;
    public AVRational targeted_system_display_actual_peak_luminance276;
    public AVRational targeted_system_display_actual_peak_luminance277;
    public AVRational targeted_system_display_actual_peak_luminance278;
    public AVRational targeted_system_display_actual_peak_luminance279;
    public AVRational targeted_system_display_actual_peak_luminance280;
    public AVRational targeted_system_display_actual_peak_luminance281;
    public AVRational targeted_system_display_actual_peak_luminance282;
    public AVRational targeted_system_display_actual_peak_luminance283;
    public AVRational targeted_system_display_actual_peak_luminance284;
    public AVRational targeted_system_display_actual_peak_luminance285;
    public AVRational targeted_system_display_actual_peak_luminance286;
    public AVRational targeted_system_display_actual_peak_luminance287;
    public AVRational targeted_system_display_actual_peak_luminance288;
    public AVRational targeted_system_display_actual_peak_luminance289;
    public AVRational targeted_system_display_actual_peak_luminance290;
    public AVRational targeted_system_display_actual_peak_luminance291;
    public AVRational targeted_system_display_actual_peak_luminance292;
    public AVRational targeted_system_display_actual_peak_luminance293;
    public AVRational targeted_system_display_actual_peak_luminance294;
    public AVRational targeted_system_display_actual_peak_luminance295;
    public AVRational targeted_system_display_actual_peak_luminance296;
    public AVRational targeted_system_display_actual_peak_luminance297;
    public AVRational targeted_system_display_actual_peak_luminance298;
    public AVRational targeted_system_display_actual_peak_luminance299;
    public AVRational targeted_system_display_actual_peak_luminance300;
    public AVRational targeted_system_display_actual_peak_luminance301;
    public AVRational targeted_system_display_actual_peak_luminance302;
    public AVRational targeted_system_display_actual_peak_luminance303;
    public AVRational targeted_system_display_actual_peak_luminance304;
    public AVRational targeted_system_display_actual_peak_luminance305;
    public AVRational targeted_system_display_actual_peak_luminance306;
    public AVRational targeted_system_display_actual_peak_luminance307;
    public AVRational targeted_system_display_actual_peak_luminance308;
    public AVRational targeted_system_display_actual_peak_luminance309;
    public AVRational targeted_system_display_actual_peak_luminance310;
    public AVRational targeted_system_display_actual_peak_luminance311;
    public AVRational targeted_system_display_actual_peak_luminance312;
    public AVRational targeted_system_display_actual_peak_luminance313;
    public AVRational targeted_system_display_actual_peak_luminance314;
    public AVRational targeted_system_display_actual_peak_luminance315;
    public AVRational targeted_system_display_actual_peak_luminance316;
    public AVRational targeted_system_display_actual_peak_luminance317;
    public AVRational targeted_system_display_actual_peak_luminance318;
    public AVRational targeted_system_display_actual_peak_luminance319;
    public AVRational targeted_system_display_actual_peak_luminance320;
    public AVRational targeted_system_display_actual_peak_luminance321;
    public AVRational targeted_system_display_actual_peak_luminance322;
    public AVRational targeted_system_display_actual_peak_luminance323;
    public AVRational targeted_system_display_actual_peak_luminance324;
    public AVRational targeted_system_display_actual_peak_luminance325;
    public AVRational targeted_system_display_actual_peak_luminance326;
    public AVRational targeted_system_display_actual_peak_luminance327;
    public AVRational targeted_system_display_actual_peak_luminance328;
    public AVRational targeted_system_display_actual_peak_luminance329;
    public AVRational targeted_system_display_actual_peak_luminance330;
    public AVRational targeted_system_display_actual_peak_luminance331;
    public AVRational targeted_system_display_actual_peak_luminance332;
    public AVRational targeted_system_display_actual_peak_luminance333;
    public AVRational targeted_system_display_actual_peak_luminance334;
    public AVRational targeted_system_display_actual_peak_luminance335;
    public AVRational targeted_system_display_actual_peak_luminance336;
    public AVRational targeted_system_display_actual_peak_luminance337;
    public AVRational targeted_system_display_actual_peak_luminance338;
    public AVRational targeted_system_display_actual_peak_luminance339;
    public AVRational targeted_system_display_actual_peak_luminance340;
    public AVRational targeted_system_display_actual_peak_luminance341;
    public AVRational targeted_system_display_actual_peak_luminance342;
    public AVRational targeted_system_display_actual_peak_luminance343;
    public AVRational targeted_system_display_actual_peak_luminance344;
    public AVRational targeted_system_display_actual_peak_luminance345;
    public AVRational targeted_system_display_actual_peak_luminance346;
    public AVRational targeted_system_display_actual_peak_luminance347;
    public AVRational targeted_system_display_actual_peak_luminance348;
    public AVRational targeted_system_display_actual_peak_luminance349;
    public AVRational targeted_system_display_actual_peak_luminance350;
    public AVRational targeted_system_display_actual_peak_luminance351;
    public AVRational targeted_system_display_actual_peak_luminance352;
    public AVRational targeted_system_display_actual_peak_luminance353;
    public AVRational targeted_system_display_actual_peak_luminance354;
    public AVRational targeted_system_display_actual_peak_luminance355;
    public AVRational targeted_system_display_actual_peak_luminance356;
    public AVRational targeted_system_display_actual_peak_luminance357;
    public AVRational targeted_system_display_actual_peak_luminance358;
    public AVRational targeted_system_display_actual_peak_luminance359;
    public AVRational targeted_system_display_actual_peak_luminance360;
    public AVRational targeted_system_display_actual_peak_luminance361;
    public AVRational targeted_system_display_actual_peak_luminance362;
    public AVRational targeted_system_display_actual_peak_luminance363;
    public AVRational targeted_system_display_actual_peak_luminance364;
    public AVRational targeted_system_display_actual_peak_luminance365;
    public AVRational targeted_system_display_actual_peak_luminance366;
    public AVRational targeted_system_display_actual_peak_luminance367;
    public AVRational targeted_system_display_actual_peak_luminance368;
    public AVRational targeted_system_display_actual_peak_luminance369;
    public AVRational targeted_system_display_actual_peak_luminance370;
    public AVRational targeted_system_display_actual_peak_luminance371;
    public AVRational targeted_system_display_actual_peak_luminance372;
    public AVRational targeted_system_display_actual_peak_luminance373;
    public AVRational targeted_system_display_actual_peak_luminance374;
    public AVRational targeted_system_display_actual_peak_luminance375;
    public AVRational targeted_system_display_actual_peak_luminance376;
    public AVRational targeted_system_display_actual_peak_luminance377;
    public AVRational targeted_system_display_actual_peak_luminance378;
    public AVRational targeted_system_display_actual_peak_luminance379;
    public AVRational targeted_system_display_actual_peak_luminance380;
    public AVRational targeted_system_display_actual_peak_luminance381;
    public AVRational targeted_system_display_actual_peak_luminance382;
    public AVRational targeted_system_display_actual_peak_luminance383;
    public AVRational targeted_system_display_actual_peak_luminance384;
    public AVRational targeted_system_display_actual_peak_luminance385;
    public AVRational targeted_system_display_actual_peak_luminance386;
    public AVRational targeted_system_display_actual_peak_luminance387;
    public AVRational targeted_system_display_actual_peak_luminance388;
    public AVRational targeted_system_display_actual_peak_luminance389;
    public AVRational targeted_system_display_actual_peak_luminance390;
    public AVRational targeted_system_display_actual_peak_luminance391;
    public AVRational targeted_system_display_actual_peak_luminance392;
    public AVRational targeted_system_display_actual_peak_luminance393;
    public AVRational targeted_system_display_actual_peak_luminance394;
    public AVRational targeted_system_display_actual_peak_luminance395;
    public AVRational targeted_system_display_actual_peak_luminance396;
    public AVRational targeted_system_display_actual_peak_luminance397;
    public AVRational targeted_system_display_actual_peak_luminance398;
    public AVRational targeted_system_display_actual_peak_luminance399;
    public AVRational targeted_system_display_actual_peak_luminance400;
    public AVRational targeted_system_display_actual_peak_luminance401;
    public AVRational targeted_system_display_actual_peak_luminance402;
    public AVRational targeted_system_display_actual_peak_luminance403;
    public AVRational targeted_system_display_actual_peak_luminance404;
    public AVRational targeted_system_display_actual_peak_luminance405;
    public AVRational targeted_system_display_actual_peak_luminance406;
    public AVRational targeted_system_display_actual_peak_luminance407;
    public AVRational targeted_system_display_actual_peak_luminance408;
    public AVRational targeted_system_display_actual_peak_luminance409;
    public AVRational targeted_system_display_actual_peak_luminance410;
    public AVRational targeted_system_display_actual_peak_luminance411;
    public AVRational targeted_system_display_actual_peak_luminance412;
    public AVRational targeted_system_display_actual_peak_luminance413;
    public AVRational targeted_system_display_actual_peak_luminance414;
    public AVRational targeted_system_display_actual_peak_luminance415;
    public AVRational targeted_system_display_actual_peak_luminance416;
    public AVRational targeted_system_display_actual_peak_luminance417;
    public AVRational targeted_system_display_actual_peak_luminance418;
    public AVRational targeted_system_display_actual_peak_luminance419;
    public AVRational targeted_system_display_actual_peak_luminance420;
    public AVRational targeted_system_display_actual_peak_luminance421;
    public AVRational targeted_system_display_actual_peak_luminance422;
    public AVRational targeted_system_display_actual_peak_luminance423;
    public AVRational targeted_system_display_actual_peak_luminance424;
    public AVRational targeted_system_display_actual_peak_luminance425;
    public AVRational targeted_system_display_actual_peak_luminance426;
    public AVRational targeted_system_display_actual_peak_luminance427;
    public AVRational targeted_system_display_actual_peak_luminance428;
    public AVRational targeted_system_display_actual_peak_luminance429;
    public AVRational targeted_system_display_actual_peak_luminance430;
    public AVRational targeted_system_display_actual_peak_luminance431;
    public AVRational targeted_system_display_actual_peak_luminance432;
    public AVRational targeted_system_display_actual_peak_luminance433;
    public AVRational targeted_system_display_actual_peak_luminance434;
    public AVRational targeted_system_display_actual_peak_luminance435;
    public AVRational targeted_system_display_actual_peak_luminance436;
    public AVRational targeted_system_display_actual_peak_luminance437;
    public AVRational targeted_system_display_actual_peak_luminance438;
    public AVRational targeted_system_display_actual_peak_luminance439;
    public AVRational targeted_system_display_actual_peak_luminance440;
    public AVRational targeted_system_display_actual_peak_luminance441;
    public AVRational targeted_system_display_actual_peak_luminance442;
    public AVRational targeted_system_display_actual_peak_luminance443;
    public AVRational targeted_system_display_actual_peak_luminance444;
    public AVRational targeted_system_display_actual_peak_luminance445;
    public AVRational targeted_system_display_actual_peak_luminance446;
    public AVRational targeted_system_display_actual_peak_luminance447;
    public AVRational targeted_system_display_actual_peak_luminance448;
    public AVRational targeted_system_display_actual_peak_luminance449;
    public AVRational targeted_system_display_actual_peak_luminance450;
    public AVRational targeted_system_display_actual_peak_luminance451;
    public AVRational targeted_system_display_actual_peak_luminance452;
    public AVRational targeted_system_display_actual_peak_luminance453;
    public AVRational targeted_system_display_actual_peak_luminance454;
    public AVRational targeted_system_display_actual_peak_luminance455;
    public AVRational targeted_system_display_actual_peak_luminance456;
    public AVRational targeted_system_display_actual_peak_luminance457;
    public AVRational targeted_system_display_actual_peak_luminance458;
    public AVRational targeted_system_display_actual_peak_luminance459;
    public AVRational targeted_system_display_actual_peak_luminance460;
    public AVRational targeted_system_display_actual_peak_luminance461;
    public AVRational targeted_system_display_actual_peak_luminance462;
    public AVRational targeted_system_display_actual_peak_luminance463;
    public AVRational targeted_system_display_actual_peak_luminance464;
    public AVRational targeted_system_display_actual_peak_luminance465;
    public AVRational targeted_system_display_actual_peak_luminance466;
    public AVRational targeted_system_display_actual_peak_luminance467;
    public AVRational targeted_system_display_actual_peak_luminance468;
    public AVRational targeted_system_display_actual_peak_luminance469;
    public AVRational targeted_system_display_actual_peak_luminance470;
    public AVRational targeted_system_display_actual_peak_luminance471;
    public AVRational targeted_system_display_actual_peak_luminance472;
    public AVRational targeted_system_display_actual_peak_luminance473;
    public AVRational targeted_system_display_actual_peak_luminance474;
    public AVRational targeted_system_display_actual_peak_luminance475;
    public AVRational targeted_system_display_actual_peak_luminance476;
    public AVRational targeted_system_display_actual_peak_luminance477;
    public AVRational targeted_system_display_actual_peak_luminance478;
    public AVRational targeted_system_display_actual_peak_luminance479;
    public AVRational targeted_system_display_actual_peak_luminance480;
    public AVRational targeted_system_display_actual_peak_luminance481;
    public AVRational targeted_system_display_actual_peak_luminance482;
    public AVRational targeted_system_display_actual_peak_luminance483;
    public AVRational targeted_system_display_actual_peak_luminance484;
    public AVRational targeted_system_display_actual_peak_luminance485;
    public AVRational targeted_system_display_actual_peak_luminance486;
    public AVRational targeted_system_display_actual_peak_luminance487;
    public AVRational targeted_system_display_actual_peak_luminance488;
    public AVRational targeted_system_display_actual_peak_luminance489;
    public AVRational targeted_system_display_actual_peak_luminance490;
    public AVRational targeted_system_display_actual_peak_luminance491;
    public AVRational targeted_system_display_actual_peak_luminance492;
    public AVRational targeted_system_display_actual_peak_luminance493;
    public AVRational targeted_system_display_actual_peak_luminance494;
    public AVRational targeted_system_display_actual_peak_luminance495;
    public AVRational targeted_system_display_actual_peak_luminance496;
    public AVRational targeted_system_display_actual_peak_luminance497;
    public AVRational targeted_system_display_actual_peak_luminance498;
    public AVRational targeted_system_display_actual_peak_luminance499;
    public AVRational targeted_system_display_actual_peak_luminance500;
    public AVRational targeted_system_display_actual_peak_luminance501;
    public AVRational targeted_system_display_actual_peak_luminance502;
    public AVRational targeted_system_display_actual_peak_luminance503;
    public AVRational targeted_system_display_actual_peak_luminance504;
    public AVRational targeted_system_display_actual_peak_luminance505;
    public AVRational targeted_system_display_actual_peak_luminance506;
    public AVRational targeted_system_display_actual_peak_luminance507;
    public AVRational targeted_system_display_actual_peak_luminance508;
    public AVRational targeted_system_display_actual_peak_luminance509;
    public AVRational targeted_system_display_actual_peak_luminance510;
    public AVRational targeted_system_display_actual_peak_luminance511;
    public AVRational targeted_system_display_actual_peak_luminance512;
    public AVRational targeted_system_display_actual_peak_luminance513;
    public AVRational targeted_system_display_actual_peak_luminance514;
    public AVRational targeted_system_display_actual_peak_luminance515;
    public AVRational targeted_system_display_actual_peak_luminance516;
    public AVRational targeted_system_display_actual_peak_luminance517;
    public AVRational targeted_system_display_actual_peak_luminance518;
    public AVRational targeted_system_display_actual_peak_luminance519;
    public AVRational targeted_system_display_actual_peak_luminance520;
    public AVRational targeted_system_display_actual_peak_luminance521;
    public AVRational targeted_system_display_actual_peak_luminance522;
    public AVRational targeted_system_display_actual_peak_luminance523;
    public AVRational targeted_system_display_actual_peak_luminance524;
    public AVRational targeted_system_display_actual_peak_luminance525;
    public AVRational targeted_system_display_actual_peak_luminance526;
    public AVRational targeted_system_display_actual_peak_luminance527;
    public AVRational targeted_system_display_actual_peak_luminance528;
    public AVRational targeted_system_display_actual_peak_luminance529;
    public AVRational targeted_system_display_actual_peak_luminance530;
    public AVRational targeted_system_display_actual_peak_luminance531;
    public AVRational targeted_system_display_actual_peak_luminance532;
    public AVRational targeted_system_display_actual_peak_luminance533;
    public AVRational targeted_system_display_actual_peak_luminance534;
    public AVRational targeted_system_display_actual_peak_luminance535;
    public AVRational targeted_system_display_actual_peak_luminance536;
    public AVRational targeted_system_display_actual_peak_luminance537;
    public AVRational targeted_system_display_actual_peak_luminance538;
    public AVRational targeted_system_display_actual_peak_luminance539;
    public AVRational targeted_system_display_actual_peak_luminance540;
    public AVRational targeted_system_display_actual_peak_luminance541;
    public AVRational targeted_system_display_actual_peak_luminance542;
    public AVRational targeted_system_display_actual_peak_luminance543;
    public AVRational targeted_system_display_actual_peak_luminance544;
    public AVRational targeted_system_display_actual_peak_luminance545;
    public AVRational targeted_system_display_actual_peak_luminance546;
    public AVRational targeted_system_display_actual_peak_luminance547;
    public AVRational targeted_system_display_actual_peak_luminance548;
    public AVRational targeted_system_display_actual_peak_luminance549;
    public AVRational targeted_system_display_actual_peak_luminance550;
    public AVRational targeted_system_display_actual_peak_luminance551;
    public AVRational targeted_system_display_actual_peak_luminance552;
    public AVRational targeted_system_display_actual_peak_luminance553;
    public AVRational targeted_system_display_actual_peak_luminance554;
    public AVRational targeted_system_display_actual_peak_luminance555;
    public AVRational targeted_system_display_actual_peak_luminance556;
    public AVRational targeted_system_display_actual_peak_luminance557;
    public AVRational targeted_system_display_actual_peak_luminance558;
    public AVRational targeted_system_display_actual_peak_luminance559;
    public AVRational targeted_system_display_actual_peak_luminance560;
    public AVRational targeted_system_display_actual_peak_luminance561;
    public AVRational targeted_system_display_actual_peak_luminance562;
    public AVRational targeted_system_display_actual_peak_luminance563;
    public AVRational targeted_system_display_actual_peak_luminance564;
    public AVRational targeted_system_display_actual_peak_luminance565;
    public AVRational targeted_system_display_actual_peak_luminance566;
    public AVRational targeted_system_display_actual_peak_luminance567;
    public AVRational targeted_system_display_actual_peak_luminance568;
    public AVRational targeted_system_display_actual_peak_luminance569;
    public AVRational targeted_system_display_actual_peak_luminance570;
    public AVRational targeted_system_display_actual_peak_luminance571;
    public AVRational targeted_system_display_actual_peak_luminance572;
    public AVRational targeted_system_display_actual_peak_luminance573;
    public AVRational targeted_system_display_actual_peak_luminance574;
    public AVRational targeted_system_display_actual_peak_luminance575;
    public AVRational targeted_system_display_actual_peak_luminance576;
    public AVRational targeted_system_display_actual_peak_luminance577;
    public AVRational targeted_system_display_actual_peak_luminance578;
    public AVRational targeted_system_display_actual_peak_luminance579;
    public AVRational targeted_system_display_actual_peak_luminance580;
    public AVRational targeted_system_display_actual_peak_luminance581;
    public AVRational targeted_system_display_actual_peak_luminance582;
    public AVRational targeted_system_display_actual_peak_luminance583;
    public AVRational targeted_system_display_actual_peak_luminance584;
    public AVRational targeted_system_display_actual_peak_luminance585;
    public AVRational targeted_system_display_actual_peak_luminance586;
    public AVRational targeted_system_display_actual_peak_luminance587;
    public AVRational targeted_system_display_actual_peak_luminance588;
    public AVRational targeted_system_display_actual_peak_luminance589;
    public AVRational targeted_system_display_actual_peak_luminance590;
    public AVRational targeted_system_display_actual_peak_luminance591;
    public AVRational targeted_system_display_actual_peak_luminance592;
    public AVRational targeted_system_display_actual_peak_luminance593;
    public AVRational targeted_system_display_actual_peak_luminance594;
    public AVRational targeted_system_display_actual_peak_luminance595;
    public AVRational targeted_system_display_actual_peak_luminance596;
    public AVRational targeted_system_display_actual_peak_luminance597;
    public AVRational targeted_system_display_actual_peak_luminance598;
    public AVRational targeted_system_display_actual_peak_luminance599;
    public AVRational targeted_system_display_actual_peak_luminance600;
    public AVRational targeted_system_display_actual_peak_luminance601;
    public AVRational targeted_system_display_actual_peak_luminance602;
    public AVRational targeted_system_display_actual_peak_luminance603;
    public AVRational targeted_system_display_actual_peak_luminance604;
    public AVRational targeted_system_display_actual_peak_luminance605;
    public AVRational targeted_system_display_actual_peak_luminance606;
    public AVRational targeted_system_display_actual_peak_luminance607;
    public AVRational targeted_system_display_actual_peak_luminance608;
    public AVRational targeted_system_display_actual_peak_luminance609;
    public AVRational targeted_system_display_actual_peak_luminance610;
    public AVRational targeted_system_display_actual_peak_luminance611;
    public AVRational targeted_system_display_actual_peak_luminance612;
    public AVRational targeted_system_display_actual_peak_luminance613;
    public AVRational targeted_system_display_actual_peak_luminance614;
    public AVRational targeted_system_display_actual_peak_luminance615;
    public AVRational targeted_system_display_actual_peak_luminance616;
    public AVRational targeted_system_display_actual_peak_luminance617;
    public AVRational targeted_system_display_actual_peak_luminance618;
    public AVRational targeted_system_display_actual_peak_luminance619;
    public AVRational targeted_system_display_actual_peak_luminance620;
    public AVRational targeted_system_display_actual_peak_luminance621;
    public AVRational targeted_system_display_actual_peak_luminance622;
    public AVRational targeted_system_display_actual_peak_luminance623;
    /// <summary>
    /// Field 624 is row 24, column 24, the last cell of the grid; the mastering display fields
    /// begin right after it.
    /// </summary>
    public AVRational targeted_system_display_actual_peak_luminance624;
    /// <summary>
    /// The mastering display grid follows the same 25 by 25 row-by-row layout, preceded by its own
    /// flag and row and column counts.
    /// </summary>
    public byte mastering_display_actual_peak_luminance_flag;
    public byte num_rows_mastering_display_actual_peak_luminance;
    public byte num_cols_mastering_display_actual_peak_luminance;
    /// <summary>
    /// Cell r, c of the mastering grid is mastering_display_actual_peak_luminance number r×25+c;
    /// for example, row 1, column 0 is number 25.
    /// </summary>
    public AVRational mastering_display_actual_peak_luminance0;
    public AVRational mastering_display_actual_peak_luminance1;
    public AVRational mastering_display_actual_peak_luminance2;
    public AVRational mastering_display_actual_peak_luminance3;
    public AVRational mastering_display_actual_peak_luminance4;
    public AVRational mastering_display_actual_peak_luminance5;
    public AVRational mastering_display_actual_peak_luminance6;
    public AVRational mastering_display_actual_peak_luminance7;
    public AVRational mastering_display_actual_peak_luminance8;
    public AVRational mastering_display_actual_peak_luminance9;
    public AVRational mastering_display_actual_peak_luminance10;
    public AVRational mastering_display_actual_peak_luminance11;
    public AVRational mastering_display_actual_peak_luminance12;
    public AVRational mastering_display_actual_peak_luminance13;
    public AVRational mastering_display_actual_peak_luminance14;
    public AVRational mastering_display_actual_peak_luminance15;
    public AVRational mastering_display_actual_peak_luminance16;
    public AVRational mastering_display_actual_peak_luminance17;
    public AVRational mastering_display_actual_peak_luminance18;
    public AVRational mastering_display_actual_peak_luminance19;
    public AVRational mastering_display_actual_peak_luminance20;
    public AVRational mastering_display_actual_peak_luminance21;
    public AVRational mastering_display_actual_peak_luminance22;
    public AVRational mastering_display_actual_peak_luminance23;
    public AVRational mastering_display_actual_peak_luminance24;
    public AVRational mastering_display_actual_peak_luminance25;
    public AVRational mastering_display_actual_peak_luminance26;
    public AVRational mastering_display_actual_peak_luminance27;
    public AVRational mastering_display_actual_peak_luminance28;
    public AVRational mastering_display_actual_peak_luminance29;
    public AVRational mastering_display_actual_peak_luminance30;
    public AVRational mastering_display_actual_peak_luminance31;
    public AVRational mastering_display_actual_peak_luminance32;
    public AVRational mastering_display_actual_peak_luminance33;
    public AVRational mastering_display_actual_peak_luminance34;
    public AVRational mastering_display_actual_peak_luminance35;
    public AVRational mastering_display_actual_peak_luminance36;
    public AVRational mastering_display_actual_peak_luminance37;
    public AVRational mastering_display_actual_peak_luminance38;
    public AVRational mastering_display_actual_peak_luminance39;
    public AVRational mastering_display_actual_peak_luminance40;
    public AVRational mastering_display_actual_peak_luminance41;
    public AVRational mastering_display_actual_peak_luminance42;
    public AVRational mastering_display_actual_peak_luminance43;
    public AVRational mastering_display_actual_peak_luminance44;
    public AVRational mastering_display_actual_peak_luminance45;
    public AVRational mastering_display_actual_peak_luminance46;
    public AVRational mastering_display_actual_peak_luminance47;
    public AVRational mastering_display_actual_peak_luminance48;
    public AVRational mastering_display_actual_peak_luminance49;
    public AVRational mastering_display_actual_peak_luminance50;
    public AVRational mastering_display_actual_peak_luminance51;
    public AVRational mastering_display_actual_peak_luminance52;
    public AVRational mastering_display_actual_peak_luminance53;
    public AVRational mastering_display_actual_peak_luminance54;
    public AVRational mastering_display_actual_peak_luminance55;
    public AVRational mastering_display_actual_peak_luminance56;
    public AVRational mastering_display_actual_peak_luminance57;
    public AVRational mastering_display_actual_peak_luminance58;
    public AVRational mastering_display_actual_peak_luminance59;
    public AVRational mastering_display_actual_peak_luminance60;
    public AVRational mastering_display_actual_peak_luminance61;
    public AVRational mastering_display_actual_peak_luminance62;
    public AVRational mastering_display_actual_peak_luminance63;
    public AVRational mastering_display_actual_peak_luminance64;
    public AVRational mastering_display_actual_peak_luminance65;
    public AVRational mastering_display_actual_peak_luminance66;
    public AVRational mastering_display_actual_peak_luminance67;
    public AVRational mastering_display_actual_peak_luminance68;
    public AVRational mastering_display_actual_peak_luminance69;
    public AVRational mastering_display_actual_peak_luminance70;
    public AVRational mastering_display_actual_peak_luminance71;
    public AVRational mastering_display_actual_peak_luminance72;
    public AVRational mastering_display_actual_peak_luminance73;
    public AVRational mastering_display_actual_peak_luminance74;
    public AVRational mastering_display_actual_peak_luminance75;
    public AVRational mastering_display_actual_peak_luminance76;
    public AVRational mastering_display_actual_peak_luminance77;
    public AVRational mastering_display_actual_peak_luminance78;
    public AVRational mastering_display_actual_peak_luminance79;
    public AVRational mastering_display_actual_peak_luminance80;
    public AVRational mastering_display_actual_peak_luminance81;
    public AVRational mastering_display_actual_peak_luminance82;
    public AVRational mastering_display_actual_peak_luminance83;
    public AVRational mastering_display_actual_peak_luminance84;
    public AVRational mastering_display_actual_peak_luminance85;
    public AVRational mastering_display_actual_peak_luminance86;
    public AVRational mastering_display_actual_peak_luminance87;
    public AVRational mastering_display_actual_peak_luminance88;
    public AVRational mastering_display_actual_peak_luminance89;
    public AVRational mastering_display_actual_peak_luminance90;
    public AVRational mastering_display_actual_peak_luminance91;
    public AVRational mastering_display_actual_peak_luminance92;
    public AVRational mastering_display_actual_peak_luminance93;
    public AVRational mastering_display_actual_peak_luminance94;
    public AVRational mastering_display_actual_peak_luminance95;
    public AVRational mastering_display_actual_peak_luminance96;
    public AVRational mastering_display_actual_peak_luminance97;
    public AVRational mastering_display_actual_peak_luminance98;
    public AVRational mastering_display_actual_peak_luminance99;
    public AVRational mastering_display_actual_peak_luminance100;
    public AVRational mastering_display_actual_peak_luminance101;
    public AVRational mastering_display_actual_peak_luminance102;
    public AVRational mastering_display_actual_peak_luminance103;
    public AVRational mastering_display_actual_peak_luminance104;
    public AVRational mastering_display_actual_peak_luminance105;
    public AVRational mastering_display_actual_peak_luminance106;
    public AVRational mastering_display_actual_peak_luminance107;
    public AVRational mastering_display_actual_peak_luminance108;
    public AVRational mastering_display_actual_peak_luminance109;
    public AVRational mastering_display_actual_peak_luminance110;
    public AVRational mastering_display_actual_peak_luminance111;
    public AVRational mastering_display_actual_peak_luminance112;
    public AVRational mastering_display_actual_peak_luminance113;
    public AVRational mastering_display_actual_peak_luminance114;
    public AVRational mastering_display_actual_peak_luminance115;
    public AVRational mastering_display_actual_peak_luminance116;
    public AVRational mastering_display_actual_peak_luminance117;
    public AVRational mastering_display_actual_peak_luminance118;
    public AVRational mastering_display_actual_peak_luminance119;
    public AVRational mastering_display_actual_peak_luminance120;
    public AVRational mastering_display_actual_peak_luminance121;
    public AVRational mastering_display_actual_peak_luminance122;
    public AVRational mastering_display_actual_peak_luminance123;
    public AVRational mastering_display_actual_peak_luminance124;
    public AVRational mastering_display_actual_peak_luminance125;
    public AVRational mastering_display_actual_peak_luminance126;
    public AVRational mastering_display_actual_peak_luminance127;
    public AVRational mastering_display_actual_peak_luminance128;
    public AVRational mastering_display_actual_peak_luminance129;
    public AVRational mastering_display_actual_peak_luminance130;
    public AVRational mastering_display_actual_peak_luminance131;
    public AVRational mastering_display_actual_peak_luminance132;
    public AVRational mastering_display_actual_peak_luminance133;
    public AVRational mastering_display_actual_peak_luminance134;
    public AVRational mastering_display_actual_peak_luminance135;
    public AVRational mastering_display_actual_peak_luminance136;
    public AVRational mastering_display_actual_peak_luminance137;
    public AVRational mastering_display_actual_peak_luminance138;
    public AVRational mastering_display_actual_peak_luminance139;
    public AVRational mastering_display_actual_peak_luminance140;
    public AVRational mastering_display_actual_peak_luminance141;
    public AVRational mastering_display_actual_peak_luminance142;
    public AVRational mastering_display_actual_peak_luminance143;
    public AVRational mastering_display_actual_peak_luminance144;
    public AVRational mastering_display_actual_peak_luminance145;
    public AVRational mastering_display_actual_peak_luminance146;
    public AVRational mastering_display_actual_peak_luminance147;
    public AVRational mastering_display_actual_peak_luminance148;
    public AVRational mastering_display_actual_peak_luminance149;
    public AVRational mastering_display_actual_peak_luminance150;
    public AVRational mastering_display_actual_peak_luminance151;
    public AVRational mastering_display_actual_peak_luminance152;
    public AVRational mastering_display_actual_peak_luminance153;
    public AVRational mastering_display_actual_peak_luminance154;
    public AVRational mastering_display_actual_peak_luminance155;
    public AVRational mastering_display_actual_peak_luminance156;
    public AVRational mastering_display_actual_peak_luminance157;
    public AVRational mastering_display_actual_peak_luminance158;
    public AVRational mastering_display_actual_peak_luminance159;
    public AVRational mastering_display_actual_peak_luminance160;
    public AVRational mastering_display_actual_peak_luminance161;
    public AVRational mastering_display_actual_peak_luminance162;
    public AVRational mastering_display_actual_peak_luminance163;
    public AVRational mastering_display_actual_peak_luminance164;
    public AVRational mastering_display_actual_peak_luminance165;
    public AVRational mastering_display_actual_peak_luminance166;
    public AVRational mastering_display_actual_peak_luminance167;
    public AVRational mastering_display_actual_peak_luminance168;
    public AVRational mastering_display_actual_peak_luminance169;
    public AVRational mastering_display_actual_peak_luminance170;
    public AVRational mastering_display_actual_peak_luminance171;
    public AVRational mastering_display_actual_peak_luminance172;
    public AVRational mastering_display_actual_peak_luminance173;
    public AVRational mastering_display_actual_peak_luminance174;
    public AVRational mastering_display_actual_peak_luminance175;
    public AVRational mastering_display_actual_peak_luminance176;
    public AVRational mastering_display_actual_peak_luminance177;
    public AVRational mastering_display_actual_peak_luminance178;
    public AVRational mastering_display_actual_peak_luminance179;
    public AVRational mastering_display_actual_peak_luminance180;
    public AVRational mastering_display_actual_peak_luminance181;
    public AVRational mastering_display_actual_peak_luminance182;
    public AVRational mastering_display_actual_peak_luminance183;
    public AVRational mastering_display_actual_peak_luminance184;
    public AVRational mastering_display_actual_peak_luminance185;
    public AVRational mastering_display_actual_peak_luminance186;
    public AVRational mastering_display_actual_peak_luminance187;
    public AVRational mastering_display_actual_peak_luminance188;
    public AVRational mastering_display_actual_peak_luminance189;
    public AVRational mastering_display_actual_peak_luminance190;
    public AVRational mastering_display_actual_peak_luminance191;
    public AVRational mastering_display_actual_peak_luminance192;
    public AVRational mastering_display_actual_peak_luminance193;
    public AVRational mastering_display_actual_peak_luminance194;
    public AVRational mastering_display_actual_peak_luminance195;
    public AVRational mastering_display_actual_peak_luminance196;
    public AVRational mastering_display_actual_peak_luminance197;
    public AVRational mastering_display_actual_peak_luminance198;
    public AVRational mastering_display_actual_peak_luminance199;
    public AVRational mastering_display_actual_peak_luminance200;
    public AVRational mastering_display_actual_peak_luminance201;
    public AVRational mastering_display_actual_peak_luminance202;
    public AVRational mastering_display_actual_peak_luminance203;
    public AVRational mastering_display_actual_peak_luminance204;
    public AVRational mastering_display_actual_peak_luminance205;
    public AVRational mastering_display_actual_peak_luminance206;
    public AVRational mastering_display_actual_peak_luminance207;
    public AVRational mastering_display_actual_peak_luminance208;
    public AVRational mastering_display_actual_peak_luminance209;
    public AVRational mastering_display_actual_peak_luminance210;
    public AVRational mastering_display_actual_peak_luminance211;
    public AVRational mastering_display_actual_peak_luminance212;
    public AVRational mastering_display_actual_peak_luminance213;
    public AVRational mastering_display_actual_peak_luminance214;
    public AVRational mastering_display_actual_peak_luminance215;
    public AVRational mastering_display_actual_peak_luminance216;
    public AVRational mastering_display_actual_peak_luminance217;
    public AVRational mastering_display_actual_peak_luminance218;
    public AVRational mastering_display_actual_peak_luminance219;
    public AVRational mastering_display_actual_peak_luminance220;
    public AVRational mastering_display_actual_peak_luminance221;
    public AVRational mastering_display_actual_peak_luminance222;
    public AVRational mastering_display_actual_peak_luminance223;
    public AVRational mastering_display_actual_peak_luminance224;
    public AVRational mastering_display_actual_peak_luminance225;
    public AVRational mastering_display_actual_peak_luminance226;
    public AVRational mastering_display_actual_peak_luminance227;
    public AVRational mastering_display_actual_peak_luminance228;
    public AVRational mastering_display_actual_peak_luminance229;
    public AVRational mastering_display_actual_peak_luminance230;
    public AVRational mastering_display_actual_peak_luminance231;
    public AVRational mastering_display_actual_peak_luminance232;
    public AVRational mastering_display_actual_peak_luminance233;
    public AVRational mastering_display_actual_peak_luminance234;
    public AVRational mastering_display_actual_peak_luminance235;
    public AVRational mastering_display_actual_peak_luminance236;
    public AVRational mastering_display_actual_peak_luminance237;
    public AVRational mastering_display_actual_peak_luminance238;
    public AVRational mastering_display_actual_peak_luminance239;
    public AVRational mastering_display_actual_peak_luminance240;
    public AVRational mastering_display_actual_peak_luminance241;
    public AVRational mastering_display_actual_peak_luminance242;
    public AVRational mastering_display_actual_peak_luminance243;
    public AVRational mastering_display_actual_peak_luminance244;
    public AVRational mastering_display_actual_peak_luminance245;
    public AVRational mastering_display_actual_peak_luminance246;
    public AVRational mastering_display_actual_peak_luminance247;
    public AVRational mastering_display_actual_peak_luminance248;
    public AVRational mastering_display_actual_peak_luminance249;
    public AVRational mastering_display_actual_peak_luminance250;
    public AVRational mastering_display_actual_peak_luminance251;
    public AVRational mastering_display_actual_peak_luminance252;
    public AVRational mastering_display_actual_peak_luminance253;
    public AVRational mastering_display_actual_peak_luminance254;
    public AVRational mastering_display_actual_peak_luminance255;
    public AVRational mastering_display_actual_peak_luminance256;
    public AVRational mastering_display_actual_peak_luminance257;
    public AVRational mastering_display_actual_peak_luminance258;
    public AVRational mastering_display_actual_peak_luminance259;
    public AVRational mastering_display_actual_peak_luminance260;
    public AVRational mastering_display_actual_peak_luminance261;
    public AVRational mastering_display_actual_peak_luminance262;
    public AVRational mastering_display_actual_peak_luminance263;
    public AVRational mastering_display_actual_peak_luminance264;
    public AVRational mastering_display_actual_peak_luminance265;
    public AVRational mastering_display_actual_peak_luminance266;
    public AVRational mastering_display_actual_peak_luminance267;
    public AVRational mastering_display_actual_peak_luminance268;
    public AVRational mastering_display_actual_peak_luminance269;
    public AVRational mastering_display_actual_peak_luminance270;
    public AVRational mastering_display_actual_peak_luminance271;
    public AVRational mastering_display_actual_peak_luminance272;
    public AVRational mastering_display_actual_peak_luminance273;
    public AVRational mastering_display_actual_peak_luminance274;
    public AVRational mastering_display_actual_peak_luminance275;
    public AVRational mastering_display_actual_peak_luminance276;
    public AVRational mastering_display_actual_peak_luminance277;
    public AVRational mastering_display_actual_peak_luminance278;
    public AVRational mastering_display_actual_peak_luminance279;
    public AVRational mastering_display_actual_peak_luminance280;
    public AVRational mastering_display_actual_peak_luminance281;
    public AVRational mastering_display_actual_peak_luminance282;
    public AVRational mastering_display_actual_peak_luminance283;
    public AVRational mastering_display_actual_peak_luminance284;
    public AVRational mastering_display_actual_peak_luminance285;
    public AVRational mastering_display_actual_peak_luminance286;
    public AVRational mastering_display_actual_peak_luminance287;
    public AVRational mastering_display_actual_peak_luminance288;
    public AVRational mastering_display_actual_peak_luminance289;
    public AVRational mastering_display_actual_peak_luminance290;
    public AVRational mastering_display_actual_peak_luminance291;
    public AVRational mastering_display_actual_peak_luminance292;
    public AVRational mastering_display_actual_peak_luminance293;
    public AVRational mastering_display_actual_peak_luminance294;
    public AVRational mastering_display_actual_peak_luminance295;
    public AVRational mastering_display_actual_peak_luminance296;
    public AVRational mastering_display_actual_peak_luminance297;
    public AVRational mastering_display_actual_peak_luminance298;
    public AVRational mastering_display_actual_peak_luminance299;
    public AVRational mastering_display_actual_peak_luminance300;
    public AVRational mastering_display_actual_peak_luminance301;
    public AVRational mastering_display_actual_peak_luminance302;
    public AVRational mastering_display_actual_peak_luminance303;
    public AVRational mastering_display_actual_peak_luminance304;
    public AVRational mastering_display_actual_peak_luminance305;
    public AVRational mastering_display_actual_peak_luminance306;
    public AVRational mastering_display_actual_peak_luminance307;
    public AVRational mastering_display_actual_peak_luminance308;
    public AVRational mastering_display_actual_peak_luminance309;
    public AVRational mastering_display_actual_peak_luminance310;
    public AVRational mastering_display_actual_peak_luminance311;
    public AVRational mastering_display_actual_peak_luminance312;
    public AVRational mastering_display_actual_peak_luminance313;
    public AVRational mastering_display_actual_peak_luminance314;
    public AVRational mastering_display_actual_peak_luminance315;
    public AVRational mastering_display_actual_peak_luminance316;
    public AVRational mastering_display_actual_peak_luminance317;
    public AVRational mastering_display_actual_peak_luminance318;
    public AVRational mastering_display_actual_peak_luminance319;
    public AVRational mastering_display_actual_peak_luminance320;
    public AVRational mastering_display_actual_peak_luminance321;
    public AVRational mastering_display_actual_peak_luminance322;
    public AVRational mastering_display_actual_peak_luminance323;
    public AVRational mastering_display_actual_peak_luminance324;
    public AVRational mastering_display_actual_peak_luminance325;
    public AVRational mastering_display_actual_peak_luminance326;
    public AVRational mastering_display_actual_peak_luminance327;
    public AVRational mastering_display_actual_peak_luminance328;
    public AVRational mastering_display_actual_peak_luminance329;
    public AVRational mastering_display_actual_peak_luminance330;
    public AVRational mastering_display_actual_peak_luminance331;
    public AVRational mastering_display_actual_peak_luminance332;
    public AVRational mastering_display_actual_peak_luminance333;
    public AVRational mastering_display_actual_peak_luminance334;
    public AVRational mastering_display_actual_peak_luminance335;
    public AVRational mastering_display_actual_peak_luminance336;
    public AVRational mastering_display_actual_peak_luminance337;
    public AVRational mastering_display_actual_peak_luminance338;
    public AVRational mastering_display_actual_peak_luminance339;
    public AVRational mastering_display_actual_peak_luminance340;
    public AVRational mastering_display_actual_peak_luminance341;
    public AVRational mastering_display_actual_peak_luminance342;
    public AVRational mastering_display_actual_peak_luminance343;
    public AVRational mastering_display_actual_peak_luminance344;
    public AVRational mastering_display_actual_peak_luminance345;
    public AVRational mastering_display_actual_peak_luminance346;
    public AVRational mastering_display_actual_peak_luminance347;
    public AVRational mastering_display_actual_peak_luminance348;
    public AVRational mastering_display_actual_peak_luminance349;
    public AVRational mastering_display_actual_peak_luminance350;
    public AVRational mastering_display_actual_peak_luminance351;
    public AVRational mastering_display_actual_peak_luminance352;
    public AVRational mastering_display_actual_peak_luminance353;
    public AVRational mastering_display_actual_peak_luminance354;
    public AVRational mastering_display_actual_peak_luminance355;
    public AVRational mastering_display_actual_peak_luminance356;
    public AVRational mastering_display_actual_peak_luminance357;
    public AVRational mastering_display_actual_peak_luminance358;
    public AVRational mastering_display_actual_peak_luminance359;
    public AVRational mastering_display_actual_peak_luminance360;
    public AVRational mastering_display_actual_peak_luminance361;
    public AVRational mastering_display_actual_peak_luminance362;
    public AVRational mastering_display_actual_peak_luminance363;
    public AVRational mastering_display_actual_peak_luminance364;
    public AVRational mastering_display_actual_peak_luminance365;
    public AVRational mastering_display_actual_peak_luminance366;
    public AVRational mastering_display_actual_peak_luminance367;
    public AVRational mastering_display_actual_peak_luminance368;
    public AVRational mastering_display_actual_peak_luminance369;
    public AVRational mastering_display_actual_peak_luminance370;
    public AVRational mastering_display_actual_peak_luminance371;
    public AVRational mastering_display_actual_peak_luminance372;
    public AVRational mastering_display_actual_peak_luminance373;
    public AVRational mastering_display_actual_peak_luminance374;
    public AVRational mastering_display_actual_peak_luminance375;
    public AVRational mastering_display_actual_peak_luminance376;
    public AVRational mastering_display_actual_peak_luminance377;
    public AVRational mastering_display_actual_peak_luminance378;
    public AVRational mastering_display_actual_peak_luminance379;
    public AVRational mastering_display_actual_peak_luminance380;
    public AVRational mastering_display_actual_peak_luminance381;
    public AVRational mastering_display_actual_peak_luminance382;
    public AVRational mastering_display_actual_peak_luminance383;
    public AVRational mastering_display_actual_peak_luminance384;
    public AVRational mastering_display_actual_peak_luminance385;
    public AVRational mastering_display_actual_peak_luminance386;
    public AVRational mastering_display_actual_peak_luminance387;
    public AVRational mastering_display_actual_peak_luminance388;
    public AVRational mastering_display_actual_peak_luminance389;
    public AVRational mastering_display_actual_peak_luminance390;
    public AVRational mastering_display_actual_peak_luminance391;
    public AVRational mastering_display_actual_peak_luminance392;
    public AVRational mastering_display_actual_peak_luminance393;
    public AVRational mastering_display_actual_peak_luminance394;
    public AVRational mastering_display_actual_peak_luminance395;
    public AVRational mastering_display_actual_peak_luminance396;
    public AVRational mastering_display_actual_peak_luminance397;
    public AVRational mastering_display_actual_peak_luminance398;
    public AVRational mastering_display_actual_peak_luminance399;
    public AVRational mastering_display_actual_peak_luminance400;
    public AVRational mastering_display_actual_peak_luminance401;
    public AVRational mastering_display_actual_peak_luminance402;
    public AVRational mastering_display_actual_peak_luminance403;
    public AVRational mastering_display_actual_peak_luminance404;
    public AVRational mastering_display_actual_peak_luminance405;
    public AVRational mastering_display_actual_peak_luminance406;
    public AVRational mastering_display_actual_peak_luminance407;
    public AVRational mastering_display_actual_peak_luminance408;
    public AVRational mastering_display_actual_peak_luminance409;
    public AVRational mastering_display_actual_peak_luminance410;
    public AVRational mastering_display_actual_peak_luminance411;
    public AVRational mastering_display_actual_peak_luminance412;
    public AVRational mastering_display_actual_peak_luminance413;
    public AVRational mastering_display_actual_peak_luminance414;
    public AVRational mastering_display_actual_peak_luminance415;
    public AVRational mastering_display_actual_peak_luminance416;
    public AVRational mastering_display_actual_peak_luminance417;
    public AVRational mastering_display_actual_peak_luminance418;
    public AVRational mastering_display_actual_peak_luminance419;
    public AVRational mastering_display_actual_peak_luminance420;
    public AVRational mastering_display_actual_peak_luminance421;
    public AVRational mastering_display_actual_peak_luminance422;
    public AVRational mastering_display_actual_peak_luminance423;
    public AVRational mastering_display_actual_peak_luminance424;
    public AVRational mastering_display_actual_peak_luminance425;
    public AVRational mastering_display_actual_peak_luminance426;
    public AVRational mastering_display_actual_peak_luminance427;
    public AVRational mastering_display_actual_peak_luminance428;
    public AVRational mastering_display_actual_peak_luminance429;
    public AVRational mastering_display_actual_peak_luminance430;
    public AVRational mastering_display_actual_peak_luminance431;
    public AVRational mastering_display_actual_peak_luminance432;
    public AVRational mastering_display_actual_peak_luminance433;
    public AVRational mastering_display_actual_peak_luminance434;
    public AVRational mastering_display_actual_peak_luminance435;
    public AVRational mastering_display_actual_peak_luminance436;
    public AVRational mastering_display_actual_peak_luminance437;
    public AVRational mastering_display_actual_peak_luminance438;
    public AVRational mastering_display_actual_peak_luminance439;
    public AVRational mastering_display_actual_peak_luminance440;
    public AVRational mastering_display_actual_peak_luminance441;
    public AVRational mastering_display_actual_peak_luminance442;
    public AVRational mastering_display_actual_peak_luminance443;
    public AVRational mastering_display_actual_peak_luminance444;
    public AVRational mastering_display_actual_peak_luminance445;
    public AVRational mastering_display_actual_peak_luminance446;
    public AVRational mastering_display_actual_peak_luminance447;
    public AVRational mastering_display_actual_peak_luminance448;
    public AVRational mastering_display_actual_peak_luminance449;
    public AVRational mastering_display_actual_peak_luminance450;
    public AVRational mastering_display_actual_peak_luminance451;
    public AVRational mastering_display_actual_peak_luminance452;
    public AVRational mastering_display_actual_peak_luminance453;
    public AVRational mastering_display_actual_peak_luminance454;
    public AVRational mastering_display_actual_peak_luminance455;
    public AVRational mastering_display_actual_peak_luminance456;
    public AVRational mastering_display_actual_peak_luminance457;
    public AVRational mastering_display_actual_peak_luminance458;
    public AVRational mastering_display_actual_peak_luminance459;
    public AVRational mastering_display_actual_peak_luminance460;
    public AVRational mastering_display_actual_peak_luminance461;
    public AVRational mastering_display_actual_peak_luminance462;
    public AVRational mastering_display_actual_peak_luminance463;
    public AVRational mastering_display_actual_peak_luminance464;
    public AVRational mastering_display_actual_peak_luminance465;
    public AVRational mastering_display_actual_peak_luminance466;
    public AVRational mastering_display_actual_peak_luminance467;
    public AVRational mastering_display_actual_peak_luminance468;
    public AVRational mastering_display_actual_peak_luminance469;
    public AVRational mastering_display_actual_peak_luminance470;
    public AVRational mastering_display_actual_peak_luminance471;
    public AVRational mastering_display_actual_peak_luminance472;
    public AVRational mastering_display_actual_peak_luminance473;
    public AVRational mastering_display_actual_peak_luminance474;
    public AVRational mastering_display_actual_peak_luminance475;
    public AVRational mastering_display_actual_peak_luminance476;
    public AVRational mastering_display_actual_peak_luminance477;
    public AVRational mastering_display_actual_peak_luminance478;
    public AVRational mastering_display_actual_peak_luminance479;
    public AVRational mastering_display_actual_peak_luminance480;
    public AVRational mastering_display_actual_peak_luminance481;
    public AVRational mastering_display_actual_peak_luminance482;
    public AVRational mastering_display_actual_peak_luminance483;
    public AVRational mastering_display_actual_peak_luminance484;
    public AVRational mastering_display_actual_peak_luminance485;
    public AVRational mastering_display_actual_peak_luminance486;
    public AVRational mastering_display_actual_peak_luminance487;
    public AVRational mastering_display_actual_peak_luminance488;
    public AVRational mastering_display_actual_peak_luminance489;
    public AVRational mastering_display_actual_peak_luminance490;
    public AVRational mastering_display_actual_peak_luminance491;
    public AVRational mastering_display_actual_peak_luminance492;
    public AVRational mastering_display_actual_peak_luminance493;
    public AVRational mastering_display_actual_peak_luminance494;
    public AVRational mastering_display_actual_peak_luminance495;
    public AVRational mastering_display_actual_peak_luminance496;
    public AVRational mastering_display_actual_peak_luminance497;
    public AVRational mastering_display_actual_peak_luminance498;
    public AVRational mastering_display_actual_peak_luminance499;
    public AVRational mastering_display_actual_peak_luminance500;
    public AVRational mastering_display_actual_peak_luminance501;
    public AVRational mastering_display_actual_peak_luminance502;
    public AVRational mastering_display_actual_peak_luminance503;
    public AVRational mastering_display_actual_peak_luminance504;
    public AVRational mastering_display_actual_peak_luminance505;
    public AVRational mastering_display_actual_peak_luminance506;
    public AVRational mastering_display_actual_peak_luminance507;
    public AVRational mastering_display_actual_peak_luminance508;
    public AVRational mastering_display_actual_peak_luminance509;
    public AVRational mastering_display_actual_peak_luminance510;
    public AVRational mastering_display_actual_peak_luminance511;
    public AVRational mastering_display_actual_peak_luminance512;
    public AVRational mastering_display_actual_peak_luminance513;
    public AVRational mastering_display_actual_peak_luminance514;
    public AVRational mastering_display_actual_peak_luminance515;
    public AVRational mastering_display_actual_peak_luminance516;
    public AVRational mastering_display_actual_peak_luminance517;
    public AVRational mastering_display_actual_peak_luminance518;
    public AVRational mastering_display_actual_peak_luminance519;
    public AVRational mastering_display_actual_peak_luminance520;
    public AVRational mastering_display_actual_peak_luminance521;
    public AVRational mastering_display_actual_peak_luminance522;
    public AVRational mastering_display_actual_peak_luminance523;
    public AVRational mastering_display_actual_peak_luminance524;
    public AVRational mastering_display_actual_peak_luminance525;
    public AVRational mastering_display_actual_peak_luminance526;
    public AVRational mastering_display_actual_peak_luminance527;
    public AVRational mastering_display_actual_peak_luminance528;
    public AVRational mastering_display_actual_peak_luminance529;
    public AVRational mastering_display_actual_peak_luminance530;
    public AVRational mastering_display_actual_peak_luminance531;
    public AVRational mastering_display_actual_peak_luminance532;
    public AVRational mastering_display_actual_peak_luminance533;
    public AVRational mastering_display_actual_peak_luminance534;
    public AVRational mastering_display_actual_peak_luminance535;
    public AVRational mastering_display_actual_peak_luminance536;
    public AVRational mastering_display_actual_peak_luminance537;
    public AVRational mastering_display_actual_peak_luminance538;
    public AVRational mastering_display_actual_peak_luminance539;
    public AVRational mastering_display_actual_peak_luminance540;
    public AVRational mastering_display_actual_peak_luminance541;
    public AVRational mastering_display_actual_peak_luminance542;
    public AVRational mastering_display_actual_peak_luminance543;
    public AVRational mastering_display_actual_peak_luminance544;
    public AVRational mastering_display_actual_peak_luminance545;
    public AVRational mastering_display_actual_peak_luminance546;
    public AVRational mastering_display_actual_peak_luminance547;
    public AVRational mastering_display_actual_peak_luminance548;
    public AVRational mastering_display_actual_peak_luminance549;
    public AVRational mastering_display_actual_peak_luminance550;
    public AVRational mastering_display_actual_peak_luminance551;
    public AVRational mastering_display_actual_peak_luminance552;
    public AVRational mastering_display_actual_peak_luminance553;
    public AVRational mastering_display_actual_peak_luminance554;
    public AVRational mastering_display_actual_peak_luminance555;
    public AVRational mastering_display_actual_peak_luminance556;
    public AVRational mastering_display_actual_peak_luminance557;
    public AVRational mastering_display_actual_peak_luminance558;
    public AVRational mastering_display_actual_peak_luminance559;
    public AVRational mastering_display_actual_peak_luminance560;
    public AVRational mastering_display_actual_peak_luminance561;
    public AVRational mastering_display_actual_peak_luminance562;
    public AVRational mastering_display_actual_peak_luminance563;
    public AVRational mastering_display_actual_peak_luminance564;
    public AVRational mastering_display_actual_peak_luminance565;
    public AVRational mastering_display_actual_peak_luminance566;
    public AVRational mastering_display_actual_peak_luminance567;
    public AVRational mastering_display_actual_peak_luminance568;
    public AVRational mastering_display_actual_peak_luminance569;
    public AVRational mastering_display_actual_peak_luminance570;
    public AVRational mastering_display_actual_peak_luminance571;
    public AVRational mastering_display_actual_peak_luminance572;
    public AVRational mastering_display_actual_peak_luminance573;
    public AVRational mastering_display_actual_peak_luminance574;
    public AVRational mastering_display_actual_peak_luminance575;
    public AVRational mastering_display_actual_peak_luminance576;
    public AVRational mastering_display_actual_peak_luminance577;
    public AVRational mastering_display_actual_peak_luminance578;
    public AVRational mastering_display_actual_peak_luminance579;
    public AVRational mastering_display_actual_peak_luminance580;
    public AVRational mastering_display_actual_peak_luminance581;
    public AVRational mastering_display_actual_peak_luminance582;
    public AVRational mastering_display_actual_peak_luminance583;
    public AVRational mastering_display_actual_peak_luminance584;
    public AVRational mastering_display_actual_peak_luminance585;
    public AVRational mastering_display_actual_peak_luminance586;
    public AVRational mastering_display_actual_peak_luminance587;
    public AVRational mastering_display_actual_peak_luminance588;
    public AVRational mastering_display_actual_peak_luminance589;
    public AVRational mastering_display_actual_peak_luminance590;
    public AVRational mastering_display_actual_peak_luminance591;
    public AVRational mastering_display_actual_peak_luminance592;
    public AVRational mastering_display_actual_peak_luminance593;
    public AVRational mastering_display_actual_peak_luminance594;
    public AVRational mastering_display_actual_peak_luminance595;
    public AVRational mastering_display_actual_peak_luminance596;
    public AVRational mastering_display_actual_peak_luminance597;
    public AVRational mastering_display_actual_peak_luminance598;
    public AVRational mastering_display_actual_peak_luminance599;
    public AVRational mastering_display_actual_peak_luminance600;
    public AVRational mastering_display_actual_peak_luminance601;
    public AVRational mastering_display_actual_peak_luminance602;
    public AVRational mastering_display_actual_peak_luminance603;
    public AVRational mastering_display_actual_peak_luminance604;
    public AVRational mastering_display_actual_peak_luminance605;
    public AVRational mastering_display_actual_peak_luminance606;
    public AVRational mastering_display_actual_peak_luminance607;
    public AVRational mastering_display_actual_peak_luminance608;
    public AVRational mastering_display_actual_peak_luminance609;
    public AVRational mastering_display_actual_peak_luminance610;
    public AVRational mastering_display_actual_peak_luminance611;
    public AVRational mastering_display_actual_peak_luminance612;
    public AVRational mastering_display_actual_peak_luminance613;
    public AVRational mastering_display_actual_peak_luminance614;
    public AVRational mastering_display_actual_peak_luminance615;
    public AVRational mastering_display_actual_peak_luminance616;
    public AVRational mastering_display_actual_peak_luminance617;
    public AVRational mastering_display_actual_peak_luminance618;
    public AVRational mastering_display_actual_peak_luminance619;
    public AVRational mastering_display_actual_peak_luminance620;
    public AVRational mastering_display_actual_peak_luminance621;
    public AVRational mastering_display_actual_peak_luminance622;
    public AVRational mastering_display_actual_peak_luminance623;
    /// <summary>
    /// Last cell of the mastering grid. The fixed count of these fields determines the struct's
    /// size, so none can be removed even though most stay unused.
    /// </summary>
    public AVRational mastering_display_actual_peak_luminance624;
    }

    internal unsafe partial struct AVFilmGrainParams
    {
    /// <summary>
    /// Selects which member of the codec union below is valid: the AV1 model uses aom and the H.274
    /// model uses h274. Reading the other member reinterprets the same bytes as meaningless values.
    /// </summary>
    public AVFilmGrainParamsType type;
    /// <summary>
    /// Seed for the grain generator, so the same seed reproduces the same grain.
    /// </summary>
    public ulong seed;
    // union codec
    public AVFilmGrainParams_codec codec;
    }

    internal unsafe partial struct AVFilmGrainAOMParams
    {
    /// <summary>
    /// Number of valid points in y_points.
    /// </summary>
    public int num_y_points;
    /// <summary>
    /// The native 14 by 2 byte array, flattened: point i keeps its value at index 2i and its
    /// scaling at 2i+1, for i below num_y_points.
    /// </summary>
    public fixed byte y_points[28];
    public int chroma_scaling_from_luma;
    /// <summary>
    /// One count per chroma plane, index 0 for Cb and 1 for Cr.
    /// </summary>
    public fixed int num_uv_points[2];
    /// <summary>
    /// The native 2 by 10 by 2 array, flattened: plane p, point i, element e sits at p×20 + i×2 +
    /// e, so the third Cr point starts at 20 + 4 = 24.
    /// </summary>
    public fixed byte uv_points[40];
    public int scaling_shift;
    public int ar_coeff_lag;
    /// <summary>
    /// Autoregressive coefficients for luma, 24 signed bytes.
    /// </summary>
    public fixed sbyte ar_coeffs_y[24];
    /// <summary>
    /// The native 2 by 25 array, flattened: Cb uses indexes 0 to 24 and Cr uses 25 to 49.
    /// </summary>
    public fixed sbyte ar_coeffs_uv[50];
    public int ar_coeff_shift;
    public int grain_scale_shift;
    /// <summary>
    /// This two-element buffer and the two after it are indexed by chroma plane, 0 for Cb and 1 for
    /// Cr.
    /// </summary>
    public fixed int uv_mult[2];
    public fixed int uv_mult_luma[2];
    public fixed int uv_offset[2];
    public int overlap_flag;
    public int limit_output_range;
    }

    internal unsafe partial struct AVFilmGrainH274Params
    {
    /// <summary>
    /// Colour description of the grain model; these enum fields keep the native four-byte width.
    /// </summary>
    public int model_id;
    public int bit_depth_luma;
    public int bit_depth_chroma;
    public AVColorRange color_range;
    public AVColorPrimaries color_primaries;
    public AVColorTransferCharacteristic color_trc;
    public AVColorSpace color_space;
    public int blending_mode_id;
    public int log2_scale_factor;
    /// <summary>
    /// One entry per colour component, indexed 0 to 2; num_intensity_intervals and num_model_values
    /// use the same index.
    /// </summary>
    public fixed int component_model_present[3];
    public fixed ushort num_intensity_intervals[3];
    public fixed byte num_model_values[3];
    /// <summary>
    /// The native 3 by 256 array, flattened: component c, interval i sits at c×256 + i; for
    /// example, component 1, interval 5 is index 261. The upper-bound buffer uses the same
    /// indexing.
    /// </summary>
    public fixed byte intensity_interval_lower_bound[768];
    public fixed byte intensity_interval_upper_bound[768];
    /// <summary>
    /// The native 3 by 256 by 6 array of shorts, flattened: component c, interval i, value v sits
    /// at c×1536 + i×6 + v. For example, component 1, interval 2, value 3 is 1536 + 12 + 3 = 1551.
    /// </summary>
    public fixed short comp_model_value[4608];
    }

    internal unsafe partial struct AVFilter
    {
    /// <summary>
    /// Static filter description owned by the library.
    /// </summary>
    public sbyte* name;
    public sbyte* description;
    /// <summary>
    /// Static pad arrays. Their element type has no declared fields here, so entries can only be
    /// counted with nb_inputs and nb_outputs, not read.
    /// </summary>
    public AVFilterPad* inputs;
    public AVFilterPad* outputs;
    public AVClass* priv_class;
    public int flags;
    /// <summary>
    /// Byte-wide counts, as in the native struct; they pack after flags together with
    /// formats_state.
    /// </summary>
    public byte nb_inputs;
    public byte nb_outputs;
    /// <summary>
    /// Says which member of the formats union below is valid, so it must be checked before any
    /// union member is read.
    /// </summary>
    public byte formats_state;
    public void* preinit;
    public void* init;
    public void* init_dict;
    public void* uninit;
    // union formats
    public AVFilter_formats formats;
    /// <summary>
    /// Size of each instance's private data, which the library allocates.
    /// </summary>
    public int priv_size;
    public int flags_internal;
    /// <summary>
    /// Callback slots kept pointer-sized.
    /// </summary>
    public void* process_command;
    public void* activate;
    }

    internal unsafe partial struct AVFilterContext
    {
    /// <summary>
    /// An instance of a filter inside a graph; the graph owns it.
    /// </summary>
    public AVClass* av_class;
    public AVFilter* filter;
    public sbyte* name;
    public AVFilterPad* input_pads;
    /// <summary>
    /// Arrays of nb_inputs and nb_outputs link pointers; an entry stays null until its pad is
    /// linked.
    /// </summary>
    public AVFilterLink** inputs;
    public uint nb_inputs;
    public AVFilterPad* output_pads;
    public AVFilterLink** outputs;
    public uint nb_outputs;
    public void* priv;
    public AVFilterGraph* graph;
    public int thread_type;
    /// <summary>
    /// Prefixed with @ because internal is a C# keyword.
    /// </summary>
    public AVFilterInternal* @internal;
    public AVFilterCommand* command_queue;
    public sbyte* enable_str;
    /// <summary>
    /// Evaluator for the enable expression in enable_str, kept as a pointer-sized slot.
    /// </summary>
    public void* enable;
    public double* var_values;
    public int is_disabled;
    public AVBufferRef* hw_device_ctx;
    public int nb_threads;
    /// <summary>
    /// Scheduling priority; nonzero means the filter has work to do.
    /// </summary>
    public uint ready;
    public int extra_hw_frames;
    }

    internal unsafe partial struct AVFilterGraph
    {
    /// <summary>
    /// Owns every filter context it lists.
    /// </summary>
    public AVClass* av_class;
    /// <summary>
    /// An array of nb_filters context pointers; freeing the graph frees them.
    /// </summary>
    public AVFilterContext** filters;
    public uint nb_filters;
    public sbyte* scale_sws_opts;
    public int thread_type;
    public int nb_threads;
    public AVFilterGraphInternal* @internal;
    public void* opaque;
    public void** execute;
    /// <summary>
    /// Option strings applied to scale and resample filters that the graph inserts automatically.
    /// </summary>
    public sbyte* aresample_swr_opts;
    /// <summary>
    /// An array of sink_links_count link pointers.
    /// </summary>
    public AVFilterLink** sink_links;
    public int sink_links_count;
    /// <summary>
    /// Nonzero stops the graph from inserting conversion filters between mismatched formats.
    /// </summary>
    public uint disable_auto_convert;
    }

    internal unsafe partial struct AVFilterInOut
    {
    /// <summary>
    /// A node in a singly linked list; next is null at the last node.
    /// </summary>
    public sbyte* name;
    public AVFilterContext* filter_ctx;
    /// <summary>
    /// Index of the pad on filter_ctx that this node refers to.
    /// </summary>
    public int pad_idx;
    public AVFilterInOut* next;
    }

    internal unsafe partial struct AVFilterLink
    {
    /// <summary>
    /// src and srcpad name the output side of the connection, dst and dstpad its input side.
    /// </summary>
    public AVFilterContext* src;
    public AVFilterPad* srcpad;
    public AVFilterContext* dst;
    public AVFilterPad* dstpad;
    public AVMediaType type;
    /// <summary>
    /// w, h and sample_aspect_ratio apply to video links; the channel and sample-rate fields apply
    /// to audio links.
    /// </summary>
    public int w;
    public int h;
    public AVRational sample_aspect_ratio;
    public ulong channel_layout;
    public int sample_rate;
    /// <summary>
    /// Pixel or sample format as an int, settled during negotiation.
    /// </summary>
    public int format;
    /// <summary>
    /// Unit of every timestamp on frames crossing this link.
    /// </summary>
    public AVRational time_base;
    public AVChannelLayout ch_layout;
    /// <summary>
    /// Format negotiation lists, only used while the graph is being configured.
    /// </summary>
    public AVFilterFormatsConfig incfg;
    public AVFilterFormatsConfig outcfg;
    public int init_state;
    public AVFilterGraph* graph;
    /// <summary>
    /// Position of the link in its own time base; current_pts_us is the same position in
    /// microseconds. For example, 50 in 1/25 gives 2000000.
    /// </summary>
    public long current_pts;
    public long current_pts_us;
    public int age_index;
    public AVRational frame_rate;
    public int min_samples;
    public int max_samples;
    /// <summary>
    /// Running counts of frames and samples in and out, as 64-bit signed values.
    /// </summary>
    public long frame_count_in;
    public long frame_count_out;
    public long sample_count_in;
    public long sample_count_out;
    public void* frame_pool;
    public int frame_wanted_out;
    public AVBufferRef* hw_frames_ctx;
    /// <summary>
    /// A block of 61440 bytes that reserves the private part of the native link, so the struct has
    /// to be reached through library pointers and never allocated here.
    /// </summary>
    public fixed sbyte reserved[61440];
    }

    internal unsafe partial struct AVFormatContext
    {
    /// <summary>
    /// A context for demuxing or muxing, allocated and freed by the library.
    /// </summary>
    public AVClass* av_class;
    /// <summary>
    /// A demuxing context sets iformat and a muxing context sets oformat.
    /// </summary>
    public AVInputFormat* iformat;
    public AVOutputFormat* oformat;
    public void* priv_data;
    /// <summary>
    /// The byte I/O layer. A demuxer opens it unless the caller supplies one; a muxer needs the
    /// caller to open it before writing the header, unless the format declares that it needs no
    /// file.
    /// </summary>
    public AVIOContext* pb;
    public int ctx_flags;
    /// <summary>
    /// Count of entries in streams. A demuxer can add streams while reading, so the count should be
    /// read again rather than cached.
    /// </summary>
    public uint nb_streams;
    public AVStream** streams;
    /// <summary>
    /// Allocated by the library and freed with the context.
    /// </summary>
    public sbyte* url;
    /// <summary>
    /// Measured in microseconds, the library's global time base, not in a stream time base; for
    /// example, a duration of 3500000 is 3.5 s.
    /// </summary>
    public long start_time;
    public long duration;
    public long bit_rate;
    public uint packet_size;
    public int max_delay;
    public int flags;
    /// <summary>
    /// Upper limit in bytes on the data read while probing the input.
    /// </summary>
    public long probesize;
    public long max_analyze_duration;
    /// <summary>
    /// Key bytes with keylen as their length.
    /// </summary>
    public byte* key;
    public int keylen;
    public uint nb_programs;
    public AVProgram** programs;
    /// <summary>
    /// Codec IDs forced by the caller instead of those the demuxer reports.
    /// </summary>
    public AVCodecID video_codec_id;
    public AVCodecID audio_codec_id;
    public AVCodecID subtitle_codec_id;
    public uint max_index_size;
    public uint max_picture_buffer;
    public uint nb_chapters;
    public AVChapter** chapters;
    public AVDictionary* metadata;
    public long start_time_realtime;
    public int fps_probe_size;
    public int error_recognition;
    /// <summary>
    /// Embedded by value as two pointers, so the callback and its argument sit inline in the
    /// context.
    /// </summary>
    public AVIOInterruptCB interrupt_callback;
    public int debug;
    public long max_interleave_delta;
    public int strict_std_compliance;
    public int event_flags;
    public int max_ts_probe;
    /// <summary>
    /// Controls how a muxer shifts timestamps so that none come out negative.
    /// </summary>
    public int avoid_negative_ts;
    public int ts_id;
    public int audio_preload;
    public int max_chunk_duration;
    public int max_chunk_size;
    public int use_wallclock_as_timestamps;
    public int avio_flags;
    /// <summary>
    /// Records which method produced the duration value.
    /// </summary>
    public AVDurationEstimationMethod duration_estimation_method;
    public long skip_initial_bytes;
    public uint correct_ts_overflow;
    public int seek2any;
    public int flush_packets;
    public int probe_score;
    public int format_probesize;
    public sbyte* codec_whitelist;
    public sbyte* format_whitelist;
    public int io_repositioned;
    /// <summary>
    /// Codecs forced by the caller, the pointer forms of the forced IDs above.
    /// </summary>
    public AVCodec* video_codec;
    public AVCodec* audio_codec;
    public AVCodec* subtitle_codec;
    public AVCodec* data_codec;
    public int metadata_header_padding;
    public void* opaque;
    public void* control_message_cb;
    public long output_ts_offset;
    public byte* dump_separator;
    public AVCodecID data_codec_id;
    public sbyte* protocol_whitelist;
    /// <summary>
    /// Custom I/O open and close callbacks, kept pointer-sized.
    /// </summary>
    public void* io_open;
    public void* io_close;
    public sbyte* protocol_blacklist;
    public int max_streams;
    public int skip_estimate_duration_from_pts;
    public int max_probe_packets;
    /// <summary>
    /// The last field; the context's native size ends here.
    /// </summary>
    public void* io_close2;
    }

    internal unsafe partial struct AVFrame
    {
    /// <summary>
    /// The native array of eight plane pointers is spelled out as data0 to data7, because a fixed
    /// buffer cannot hold pointers. Plane n is data n, with its stride in linesize[n].
    /// </summary>
    public byte* data0;
    public byte* data1;
    public byte* data2;
    public byte* data3;
    public byte* data4;
    public byte* data5;
    public byte* data6;
    public byte* data7;
    /// <summary>
    /// Bytes per row of each plane. A stride can exceed the visible width because of alignment and
    /// is negative for bottom-up images; row y of plane 0 starts at data0 + y×linesize[0].
    /// </summary>
    public fixed int linesize[8];
    /// <summary>
    /// For video and for audio with at most eight channels it points at the data pointers; planar
    /// audio with more channels needs it to reach planes past the eighth.
    /// </summary>
    public byte** extended_data;
    public int width;
    public int height;
    /// <summary>
    /// Audio samples per channel in the frame.
    /// </summary>
    public int nb_samples;
    /// <summary>
    /// Pixel or sample format as an int; -1 means unset.
    /// </summary>
    public int format;
    public int key_frame;
    public AVPictureType pict_type;
    public AVRational sample_aspect_ratio;
    /// <summary>
    /// In the time base of the producing context; the minimum long is the sentinel for no
    /// timestamp.
    /// </summary>
    public long pts;
    public long pkt_dts;
    /// <summary>
    /// Time base of pts, when the producer sets it.
    /// </summary>
    public AVRational time_base;
    public int coded_picture_number;
    public int display_picture_number;
    public int quality;
    public void* opaque;
    public int repeat_pict;
    public int interlaced_frame;
    public int top_field_first;
    public int palette_has_changed;
    public long reordered_opaque;
    public int sample_rate;
    public ulong channel_layout;
    /// <summary>
    /// Reference-counted backing buffers, spelled out from the native array of eight. A frame is
    /// reference counted when buf0 is non-null, and unused entries are null.
    /// </summary>
    public AVBufferRef* buf0;
    public AVBufferRef* buf1;
    public AVBufferRef* buf2;
    public AVBufferRef* buf3;
    public AVBufferRef* buf4;
    public AVBufferRef* buf5;
    public AVBufferRef* buf6;
    public AVBufferRef* buf7;
    /// <summary>
    /// Buffer references beyond the eight inline ones, nb_extended_buf of them.
    /// </summary>
    public AVBufferRef** extended_buf;
    public int nb_extended_buf;
    /// <summary>
    /// An array of nb_side_data pointers, owned by the frame.
    /// </summary>
    public AVFrameSideData** side_data;
    public int nb_side_data;
    public int flags;
    public AVColorRange color_range;
    public AVColorPrimaries color_primaries;
    public AVColorTransferCharacteristic color_trc;
    public AVColorSpace colorspace;
    public AVChromaLocation chroma_location;
    /// <summary>
    /// Timestamp estimated by the decoder from pts and dts, in the same time base as pts.
    /// </summary>
    public long best_effort_timestamp;
    public long pkt_pos;
    public long pkt_duration;
    public AVDictionary* metadata;
    public int decode_error_flags;
    /// <summary>
    /// Older channel count, superseded by ch_layout at the end of the struct.
    /// </summary>
    public int channels;
    public int pkt_size;
    public AVBufferRef* hw_frames_ctx;
    public AVBufferRef* opaque_ref;
    /// <summary>
    /// Pixels to crop from each edge, stored at size_t width.
    /// </summary>
    public nuint crop_top;
    public nuint crop_bottom;
    public nuint crop_left;
    public nuint crop_right;
    /// <summary>
    /// A reference reserved for the producer of the frame.
    /// </summary>
    public AVBufferRef* private_ref;
    /// <summary>
    /// Embedded by value as the last field, so it sets the end of the struct.
    /// </summary>
    public AVChannelLayout ch_layout;
    }

    internal unsafe partial struct AVFrameSideData
    {
    /// <summary>
    /// The side data kind decides how data is interpreted.
    /// </summary>
    public AVFrameSideDataType type;
    public byte* data;
    /// <summary>
    /// Length of data in bytes, at size_t width.
    /// </summary>
    public nuint size;
    public AVDictionary* metadata;
    /// <summary>
    /// The reference that keeps data alive.
    /// </summary>
    public AVBufferRef* buf;
    }

    internal unsafe partial struct AVHWDeviceContext
    {
    /// <summary>
    /// A hardware device context, reached through an AVBufferRef.
    /// </summary>
    public AVClass* av_class;
    public AVHWDeviceInternal* @internal;
    public AVHWDeviceType type;
    /// <summary>
    /// Kept as void* because its layout depends on type.
    /// </summary>
    public void* hwctx;
    public void* free;
    public void* user_opaque;
    }

    internal unsafe partial struct AVHWFramesConstraints
    {
    /// <summary>
    /// Lists ending with the "none" pixel format, or null when the limits are unknown.
    /// </summary>
    public AVPixelFormat* valid_hw_formats;
    public AVPixelFormat* valid_sw_formats;
    /// <summary>
    /// Size limits in pixels for frames on this device.
    /// </summary>
    public int min_width;
    public int min_height;
    public int max_width;
    public int max_height;
    }

    internal unsafe partial struct AVHWFramesContext
    {
    /// <summary>
    /// A pool of hardware frames bound to one device.
    /// </summary>
    public AVClass* av_class;
    public AVHWFramesInternal* @internal;
    public AVBufferRef* device_ref;
    public AVHWDeviceContext* device_ctx;
    public void* hwctx;
    public void* free;
    public void* user_opaque;
    /// <summary>
    /// Pool the library allocates frames from.
    /// </summary>
    public AVBufferPool* pool;
    /// <summary>
    /// Zero lets the pool grow as needed; some hardware types require a fixed nonzero size.
    /// </summary>
    public int initial_pool_size;
    /// <summary>
    /// format is the hardware surface format and sw_format the software layout of the data inside
    /// it.
    /// </summary>
    public AVPixelFormat format;
    public AVPixelFormat sw_format;
    public int width;
    public int height;
    }

    internal unsafe partial struct AVIOContext
    {
    /// <summary>
    /// A buffered byte stream wrapped around read, write and seek callbacks.
    /// </summary>
    public AVClass* av_class;
    /// <summary>
    /// The working buffer: buf_ptr is the current position inside it and buf_end the end of valid
    /// data, so buf_end minus buf_ptr bytes can be read without refilling.
    /// </summary>
    public byte* buffer;
    public int buffer_size;
    public byte* buf_ptr;
    public byte* buf_end;
    /// <summary>
    /// Passed back unchanged as the first argument to every callback.
    /// </summary>
    public void* opaque;
    /// <summary>
    /// Callback slots kept pointer-sized.
    /// </summary>
    public void* read_packet;
    public void* write_packet;
    public void* seek;
    /// <summary>
    /// Position in the underlying stream that matches the start of the buffer.
    /// </summary>
    public long pos;
    /// <summary>
    /// Nonzero once the end was reached or a read failed; error holds the code in the failure case.
    /// </summary>
    public int eof_reached;
    public int error;
    public int write_flag;
    public int max_packet_size;
    public int min_packet_size;
    /// <summary>
    /// Running checksum state, updated over the bytes from checksum_ptr.
    /// </summary>
    public nuint checksum;
    public byte* checksum_ptr;
    public void* update_checksum;
    public void* read_pause;
    public void* read_seek;
    /// <summary>
    /// A bitmask; zero means the stream cannot seek.
    /// </summary>
    public int seekable;
    /// <summary>
    /// Nonzero makes reads and writes bypass the buffer where possible.
    /// </summary>
    public int direct;
    public sbyte* protocol_whitelist;
    public sbyte* protocol_blacklist;
    public void* write_data_type;
    public int ignore_boundary_point;
    /// <summary>
    /// Bytes written to the output so far.
    /// </summary>
    public long written;
    /// <summary>
    /// The furthest write position within the buffer, which can lie past buf_ptr after a seek back
    /// inside it.
    /// </summary>
    public byte* buf_ptr_max;
    /// <summary>
    /// Running byte totals for statistics.
    /// </summary>
    public long bytes_read;
    public long bytes_written;
    }

    internal unsafe partial struct AVIODirContext
    {
    /// <summary>
    /// Its single field points at a URL context whose layout is not declared here.
    /// </summary>
    public URLContext* url_context;
    }

    internal unsafe partial struct AVIODirEntry
    {
    /// <summary>
    /// A directory entry from a protocol listing, freed by the library's entry free function.
    /// </summary>
    public sbyte* name;
    public int type;
    /// <summary>
    /// Nonzero when name is valid UTF-8.
    /// </summary>
    public int utf8;
    /// <summary>
    /// Size in bytes; -1 when unknown.
    /// </summary>
    public long size;
    /// <summary>
    /// Times in microseconds since the Unix epoch; -1 when unknown.
    /// </summary>
    public long modification_timestamp;
    public long access_timestamp;
    public long status_change_timestamp;
    /// <summary>
    /// Owner IDs; -1 when unknown.
    /// </summary>
    public long user_id;
    public long group_id;
    /// <summary>
    /// Unix permission bits; -1 when unknown.
    /// </summary>
    public long filemode;
    }

    internal unsafe partial struct AVIOInterruptCB
    {
    /// <summary>
    /// Called with opaque during blocking operations; a nonzero return aborts the operation.
    /// </summary>
    public void* callback;
    public void* opaque;
    }

    internal unsafe partial struct AVInputFormat
    {
    /// <summary>
    /// Static demuxer description, owned by the library.
    /// </summary>
    public sbyte* name;
    public sbyte* long_name;
    public int flags;
    /// <summary>
    /// Comma-separated extensions without dots, used when guessing by file name; null when there
    /// are none.
    /// </summary>
    public sbyte* extensions;
    /// <summary>
    /// A list of tag tables, ending with a null pointer.
    /// </summary>
    public AVCodecTag** codec_tag;
    public AVClass* priv_class;
    public sbyte* mime_type;
    /// <summary>
    /// Codec ID for raw demuxers, stored as an int.
    /// </summary>
    public int raw_codec_id;
    /// <summary>
    /// Callback slots follow the size fields, all kept pointer-sized.
    /// </summary>
    public int priv_data_size;
    public int flags_internal;
    public void* read_probe;
    public void* read_header;
    public void* read_packet;
    public void* read_close;
    public void* read_seek;
    public void* read_timestamp;
    public void* read_play;
    public void* read_pause;
    public void* read_seek2;
    public void* get_device_list;
    }

    internal unsafe partial struct AVMasteringDisplayMetadata
    {
    /// <summary>
    /// The native 3 by 2 array, spelled out row by row: fields 0 and 1 are x and y of the first
    /// primary, 2 and 3 of the second, and 4 and 5 of the third. white_point0 and white_point1 are
    /// the white point's x and y.
    /// </summary>
    public AVRational display_primaries0;
    public AVRational display_primaries1;
    public AVRational display_primaries2;
    public AVRational display_primaries3;
    public AVRational display_primaries4;
    public AVRational display_primaries5;
    public AVRational white_point0;
    public AVRational white_point1;
    /// <summary>
    /// Luminances in candelas per square metre, as rationals.
    /// </summary>
    public AVRational min_luminance;
    public AVRational max_luminance;
    /// <summary>
    /// Flags that say whether the primaries and white point, and the luminance pair, carry values;
    /// when a flag is zero, the matching fields must be ignored.
    /// </summary>
    public int has_primaries;
    public int has_luminance;
    }

    internal unsafe partial struct AVOption
    {
    /// <summary>
    /// One entry of an option table; a table ends with an entry whose name is null.
    /// </summary>
    public sbyte* name;
    public sbyte* help;
    /// <summary>
    /// Byte offset of the option's value inside the object whose class lists it; named constants
    /// have no storage and use 0.
    /// </summary>
    public int offset;
    /// <summary>
    /// Decides which member of default_val applies: integer kinds use i64, floating kinds dbl,
    /// string kinds str and rationals q.
    /// </summary>
    public AVOptionType type;
    // union default_val
    public AVOption_default_val default_val;
    /// <summary>
    /// Inclusive limits for numeric values.
    /// </summary>
    public double min;
    public double max;
    public int flags;
    /// <summary>
    /// Groups an option with its named constants; constants with the same unit are the values the
    /// option accepts.
    /// </summary>
    public sbyte* unit;
    }

    internal unsafe partial struct AVOptionRanges
    {
    /// <summary>
    /// An array of pointers whose length is nb_ranges times nb_components.
    /// </summary>
    public AVOptionRange** range;
    public int nb_ranges;
    public int nb_components;
    }

    internal unsafe partial struct AVOutputFormat
    {
    /// <summary>
    /// Static muxer description, owned by the library.
    /// </summary>
    public sbyte* name;
    public sbyte* long_name;
    public sbyte* mime_type;
    public sbyte* extensions;
    /// <summary>
    /// Default codec IDs for a new output of each kind.
    /// </summary>
    public AVCodecID audio_codec;
    public AVCodecID video_codec;
    public AVCodecID subtitle_codec;
    public int flags;
    /// <summary>
    /// A list of tag tables, ending with a null pointer.
    /// </summary>
    public AVCodecTag** codec_tag;
    public AVClass* priv_class;
    public int priv_data_size;
    public int flags_internal;
    /// <summary>
    /// Callback slots kept pointer-sized.
    /// </summary>
    public void* write_header;
    public void* write_packet;
    public void* write_trailer;
    public void* interleave_packet;
    public void* query_codec;
    public void* get_output_timestamp;
    public void* control_message;
    public void* write_uncoded_frame;
    public void* get_device_list;
    /// <summary>
    /// Default data codec, placed after the callbacks as in the native struct.
    /// </summary>
    public AVCodecID data_codec;
    public void* init;
    public void* deinit;
    public void* check_bitstream;
    }

    internal unsafe partial struct AVPacket
    {
    /// <summary>
    /// When buf is non-null, the packet is reference counted and data lies inside that buffer; when
    /// buf is null, the packet does not own data.
    /// </summary>
    public AVBufferRef* buf;
    /// <summary>
    /// Both timestamps are in the stream time base, and either can be the no-timestamp sentinel,
    /// the minimum long.
    /// </summary>
    public long pts;
    public long dts;
    /// <summary>
    /// size bytes of payload; the library expects padding after it to be readable.
    /// </summary>
    public byte* data;
    public int size;
    /// <summary>
    /// Index into the streams array of the format context.
    /// </summary>
    public int stream_index;
    /// <summary>
    /// A bitmask whose bit value 1 marks a key frame.
    /// </summary>
    public int flags;
    /// <summary>
    /// An array of side_data_elems entries.
    /// </summary>
    public AVPacketSideData* side_data;
    public int side_data_elems;
    /// <summary>
    /// In the stream time base; 0 when unknown.
    /// </summary>
    public long duration;
    /// <summary>
    /// Byte position in the input; -1 when unknown.
    /// </summary>
    public long pos;
    public void* opaque;
    public AVBufferRef* opaque_ref;
    public AVRational time_base;
    }

    internal unsafe partial struct AVPacketSideData
    {
    /// <summary>
    /// Side data bytes, with size at size_t width; type says how to read them.
    /// </summary>
    public byte* data;
    public nuint size;
    public AVPacketSideDataType type;
    }

    internal unsafe partial struct AVPixFmtDescriptor
    {
    /// <summary>
    /// Static description of a pixel format.
    /// </summary>
    public sbyte* name;
    public byte nb_components;
    /// <summary>
    /// Chroma width is the luma width shifted right by this amount and rounded up; for example,
    /// 4:2:0 at width 1919 gives (1919 + 1) &gt;&gt; 1 = 960. log2_chroma_h does the same for
    /// height.
    /// </summary>
    public byte log2_chroma_w;
    public byte log2_chroma_h;
    /// <summary>
    /// Format flag bits, declared ulong to match the native uint64_t.
    /// </summary>
    public ulong flags;
    /// <summary>
    /// The native array of four component descriptors, spelled out as comp0 to comp3; only the
    /// first nb_components are meaningful.
    /// </summary>
    public AVComponentDescriptor comp0;
    public AVComponentDescriptor comp1;
    public AVComponentDescriptor comp2;
    public AVComponentDescriptor comp3;
    /// <summary>
    /// Alternative names separated by commas, or null.
    /// </summary>
    public sbyte* alias;
    }

    internal unsafe partial struct AVProgram
    {
    /// <summary>
    /// A group of streams within a format context.
    /// </summary>
    public int id;
    public int flags;
    public AVDiscard discard;
    /// <summary>
    /// An array of nb_stream_indexes indexes into the context's streams array.
    /// </summary>
    public uint* stream_index;
    public uint nb_stream_indexes;
    public AVDictionary* metadata;
    public int program_num;
    public int pmt_pid;
    public int pcr_pid;
    public int pmt_version;
    /// <summary>
    /// Times in the program's reference time base.
    /// </summary>
    public long start_time;
    public long end_time;
    /// <summary>
    /// Fields used for timestamp wrap correction.
    /// </summary>
    public long pts_wrap_reference;
    public int pts_wrap_behavior;
    }

    internal unsafe partial struct AVStream
    {
    /// <summary>
    /// Position of this stream in the owning context's streams array.
    /// </summary>
    public int index;
    /// <summary>
    /// Format-specific identifier; for example, the packet ID in an MPEG transport stream.
    /// </summary>
    public int id;
    public void* priv_data;
    /// <summary>
    /// Unit of every packet timestamp and duration in this stream; a muxer may replace the caller's
    /// value while writing the header.
    /// </summary>
    public AVRational time_base;
    public long start_time;
    public long duration;
    /// <summary>
    /// Number of frames if known, otherwise 0.
    /// </summary>
    public long nb_frames;
    /// <summary>
    /// A bitmask of disposition flags.
    /// </summary>
    public int disposition;
    public AVDiscard discard;
    public AVRational sample_aspect_ratio;
    public AVDictionary* metadata;
    public AVRational avg_frame_rate;
    /// <summary>
    /// A whole AVPacket embedded by value, not a pointer. AVPacket's declaration must match its
    /// native size exactly, or side_data and every later field shift.
    /// </summary>
    public AVPacket attached_pic;
    public AVPacketSideData* side_data;
    public int nb_side_data;
    public int event_flags;
    public AVRational r_frame_rate;
    /// <summary>
    /// The stream's codec parameters, owned by the stream and freed with it.
    /// </summary>
    public AVCodecParameters* codecpar;
    /// <summary>
    /// Bits in the timestamps before they wrap; for example 33 for MPEG transport streams.
    /// </summary>
    public int pts_wrap_bits;
    }

    internal unsafe partial struct AVSubtitle
    {
    /// <summary>
    /// 0 for bitmap subtitles, 1 for text.
    /// </summary>
    public ushort format;
    /// <summary>
    /// Milliseconds relative to pts.
    /// </summary>
    public uint start_display_time;
    public uint end_display_time;
    /// <summary>
    /// An array of num_rects rectangle pointers.
    /// </summary>
    public uint num_rects;
    public AVSubtitleRect** rects;
    /// <summary>
    /// In microseconds, the library's global time base.
    /// </summary>
    public long pts;
    }

    internal unsafe partial struct AVChannelLayout
    {
    /// <summary>
    /// Selects the union member: native and ambisonic orders read the bitmask and custom order
    /// reads map. With an unspecified order only nb_channels is meaningful.
    /// </summary>
    public AVChannelOrder order;
    /// <summary>
    /// For example, stereo has native mask 0x3, one bit per channel, and a count of 2.
    /// </summary>
    public int nb_channels;
    // union u
    public AVChannelLayout_u u;
    /// <summary>
    /// Caller data that the library carries along without reading.
    /// </summary>
    public void* opaque;
    }

    internal unsafe partial struct AVHDRPlusColorTransformParams
    {
    /// <summary>
    /// Window corners as rationals, then ellipse geometry as native 16-bit and 8-bit fields.
    /// </summary>
    public AVRational window_upper_left_corner_x;
    public AVRational window_upper_left_corner_y;
    public AVRational window_lower_right_corner_x;
    public AVRational window_lower_right_corner_y;
    public ushort center_of_ellipse_x;
    public ushort center_of_ellipse_y;
    /// <summary>
    /// One byte followed by a ushort, so the layout adds one padding byte here, as the C compiler
    /// does.
    /// </summary>
    public byte rotation_angle;
    public ushort semimajor_axis_internal_ellipse;
    public ushort semimajor_axis_external_ellipse;
    public ushort semiminor_axis_external_ellipse;
    public AVHDRPlusOverlapProcessOption overlap_process_option;
    /// <summary>
    /// A three-element array spelled out, one entry per colour component.
    /// </summary>
    public AVRational maxscl0;
    public AVRational maxscl1;
    public AVRational maxscl2;
    public AVRational average_maxrgb;
    /// <summary>
    /// How many of the fifteen distribution entries below are in use.
    /// </summary>
    public byte num_distribution_maxrgb_percentiles;
    /// <summary>
    /// The native fifteen-element array, spelled out as distribution_maxrgb0 to
    /// distribution_maxrgb14.
    /// </summary>
    public AVHDRPlusPercentile distribution_maxrgb0;
    public AVHDRPlusPercentile distribution_maxrgb1;
    public AVHDRPlusPercentile distribution_maxrgb2;
    public AVHDRPlusPercentile distribution_maxrgb3;
    public AVHDRPlusPercentile distribution_maxrgb4;
    public AVHDRPlusPercentile distribution_maxrgb5;
    public AVHDRPlusPercentile distribution_maxrgb6;
    public AVHDRPlusPercentile distribution_maxrgb7;
    public AVHDRPlusPercentile distribution_maxrgb8;
    public AVHDRPlusPercentile distribution_maxrgb9;
    public AVHDRPlusPercentile distribution_maxrgb10;
    public AVHDRPlusPercentile distribution_maxrgb11;
    public AVHDRPlusPercentile distribution_maxrgb12;
    public AVHDRPlusPercentile distribution_maxrgb13;
    public AVHDRPlusPercentile distribution_maxrgb14;
    public AVRational fraction_bright_pixels;
    /// <summary>
    /// When zero, the knee point and curve anchors below carry no data.
    /// </summary>
    public byte tone_mapping_flag;
    public AVRational knee_point_x;
    public AVRational knee_point_y;
    /// <summary>
    /// How many of the fifteen anchors below are in use.
    /// </summary>
    public byte num_bezier_curve_anchors;
    public AVRational bezier_curve_anchors0;
    public AVRational bezier_curve_anchors1;
    public AVRational bezier_curve_anchors2;
    public AVRational bezier_curve_anchors3;
    public AVRational bezier_curve_anchors4;
    public AVRational bezier_curve_anchors5;
    public AVRational bezier_curve_anchors6;
    public AVRational bezier_curve_anchors7;
    public AVRational bezier_curve_anchors8;
    public AVRational bezier_curve_anchors9;
    public AVRational bezier_curve_anchors10;
    public AVRational bezier_curve_anchors11;
    public AVRational bezier_curve_anchors12;
    public AVRational bezier_curve_anchors13;
    public AVRational bezier_curve_anchors14;
    /// <summary>
    /// When zero, color_saturation_weight carries no data.
    /// </summary>
    public byte color_saturation_mapping_flag;
    public AVRational color_saturation_weight;
    }

    internal unsafe partial struct AVFilterFormatsConfig
    {
    /// <summary>
    /// Formats, sample rates and channel layouts accepted on one side of a link during negotiation.
    /// </summary>
    public AVFilterFormats* formats;
    public AVFilterFormats* samplerates;
    public AVFilterChannelLayouts* channel_layouts;
    }

    internal unsafe partial struct AVHDRPlusPercentile
    {
    /// <summary>
    /// A byte followed by an AVRational; the default sequential layout inserts the same padding
    /// between them as the C compiler.
    /// </summary>
    public byte percentage;
    public AVRational percentile;
    }

    /// <summary>
    /// Models the native union: every member starts at offset 0 and shares the same bytes, and the
    /// size equals that of the largest member, the H.274 parameters.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    internal unsafe struct AVFilmGrainParams_codec
    {
    /// <summary>
    /// Valid only when the owning params' type selects the AV1 model; h274 is valid only for the
    /// H.274 model.
    /// </summary>
    [FieldOffset(0)] public AVFilmGrainAOMParams aom;
    [FieldOffset(0)] public AVFilmGrainH274Params h274;
    }

    /// <summary>
    /// The filter's formats_state decides which member is valid: a query callback, a list of pixel
    /// or sample formats, or a single format.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    internal unsafe struct AVFilter_formats
    {
    /// <summary>
    /// The list members end with the -1 "none" format.
    /// </summary>
    [FieldOffset(0)] public void* query_func;
    [FieldOffset(0)] public AVPixelFormat* pixels_list;
    [FieldOffset(0)] public AVSampleFormat* samples_list;
    /// <summary>
    /// The single-format members share the first four bytes with the pointer members, so writing
    /// one overwrites part of the others.
    /// </summary>
    [FieldOffset(0)] public AVPixelFormat pix_fmt;
    [FieldOffset(0)] public AVSampleFormat sample_fmt;
    }

    /// <summary>
    /// As wide as its widest member, and the option's type decides which member to read. Reading
    /// another member reinterprets the bytes; for example, a default of 1.0 read through i64 yields
    /// 0x3FF0000000000000.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    internal unsafe struct AVOption_default_val
    {
    /// <summary>
    /// Also holds booleans, flags and enum-like defaults.
    /// </summary>
    [FieldOffset(0)] public long i64;
    [FieldOffset(0)] public double dbl;
    /// <summary>
    /// Points at a string stored in the static option table.
    /// </summary>
    [FieldOffset(0)] public sbyte* str;
    [FieldOffset(0)] public AVRational q;
    }

    /// <summary>
    /// mask and map overlap; order in the enclosing layout decides which one to read.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    internal unsafe struct AVChannelLayout_u
    {
    /// <summary>
    /// One bit per channel in native order; a mask with six bits set describes six channels.
    /// </summary>
    [FieldOffset(0)] public ulong mask;
    /// <summary>
    /// An array of nb_channels custom entries, whose fields are not declared here.
    /// </summary>
    [FieldOffset(0)] public AVChannelCustom* map;
    }

    /// <summary>
    /// Has no fields because the native layout is private, so the type only names a pointer target.
    /// C# gives an empty struct a size of 1, which says nothing about the native object, so values
    /// of it must never be allocated, copied or indexed.
    /// </summary>
    [OpaqueStruct]
    internal struct AVBuffer
    {
    }

    /// <summary>
    /// A pool that recycles buffers, reached only through pool functions.
    /// </summary>
    [OpaqueStruct]
    internal struct AVBufferPool
    {
    }

    /// <summary>
    /// Entries of a custom channel map; with no declared fields, map entries cannot be read here.
    /// </summary>
    [OpaqueStruct]
    internal struct AVChannelCustom
    {
    }

    /// <summary>
    /// Private state of a codec context.
    /// </summary>
    [OpaqueStruct]
    internal struct AVCodecInternal
    {
    }

    /// <summary>
    /// Read and changed only through dictionary functions; a null pointer to it is a valid empty
    /// dictionary.
    /// </summary>
    [OpaqueStruct]
    internal struct AVDictionary
    {
    }

    /// <summary>
    /// Negotiation list used only inside the filter library.
    /// </summary>
    [OpaqueStruct]
    internal struct AVFilterChannelLayouts
    {
    }

    /// <summary>
    /// Node of a filter context's command queue.
    /// </summary>
    [OpaqueStruct]
    internal struct AVFilterCommand
    {
    }

    /// <summary>
    /// Negotiation list used only inside the filter library.
    /// </summary>
    [OpaqueStruct]
    internal struct AVFilterFormats
    {
    }

    /// <summary>
    /// Private state of a filter graph.
    /// </summary>
    [OpaqueStruct]
    internal struct AVFilterGraphInternal
    {
    }

    /// <summary>
    /// Private state of a filter context.
    /// </summary>
    [OpaqueStruct]
    internal struct AVFilterInternal
    {
    }

    /// <summary>
    /// Pad description whose fields are not declared here, so pad arrays can only be counted.
    /// </summary>
    [OpaqueStruct]
    internal struct AVFilterPad
    {
    }

    /// <summary>
    /// Hardware acceleration description, reached through the codec context's pointer.
    /// </summary>
    [OpaqueStruct]
    internal struct AVHWAccel
    {
    }

    /// <summary>
    /// Private state of a hardware device context.
    /// </summary>
    [OpaqueStruct]
    internal struct AVHWDeviceInternal
    {
    }

    /// <summary>
    /// Private state of a hardware frames context.
    /// </summary>
    [OpaqueStruct]
    internal struct AVHWFramesInternal
    {
    }

    /// <summary>
    /// One range entry, reached only through the ranges array.
    /// </summary>
    [OpaqueStruct]
    internal struct AVOptionRange
    {
    }

    /// <summary>
    /// Protocol-level connection behind a directory context.
    /// </summary>
    [OpaqueStruct]
    internal struct URLContext
    {
    }

    /// <summary>
    /// Created by the mode lookup by name and quality, and released with the matching free call.
    /// </summary>
    [OpaqueStruct]
    internal struct pp_mode
    {
    }

    /// <summary>
    /// Created for a given width, height and flags, and released with the matching free call.
    /// </summary>
    [OpaqueStruct]
    internal struct pp_context
    {
    }

    /// <summary>
    /// A resampler context that the library allocates, initialises and frees; the pointer is the
    /// only handle to it.
    /// </summary>
    [OpaqueStruct]
    internal struct SwrContext
    {
    }

    /// <summary>
    /// A scaler context that the library allocates and frees; the cached-context call can return a
    /// different pointer from the one passed in.
    /// </summary>
    [OpaqueStruct]
    internal struct SwsContext
    {
    }

    /// <summary>
    /// A list used to build a chain of bitstream filters.
    /// </summary>
    [OpaqueStruct]
    internal struct AVBSFList
    {
    }

    /// <summary>
    /// A growable print buffer filled by the read-to-print call.
    /// </summary>
    [OpaqueStruct]
    internal struct AVBPrint
    {
    }

    /// <summary>
    /// An audio sample FIFO, reached only through its own functions.
    /// </summary>
    [OpaqueStruct]
    internal struct AVAudioFifo
    {
    }
}
