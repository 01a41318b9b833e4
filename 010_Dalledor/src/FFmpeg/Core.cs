/*
 * Declares internal FFmpeg-named structs and enums for use from C#. BufferSourceFlags and
 * CodecHardwareConfigurationMethod take their values from AV_BUFFERSRC_FLAG and
 * AV_CODEC_HW_CONFIG_METHOD here. Structs use the default sequential layout, so field order and
 * types fix each offset; reordering changes that memory layout. Pointer fields and fixed buffers
 * need an unsafe context, and sbyte* strings are raw pointers with no marshalling.
 */
using System;
using Dalledor;
using Dalledor.FFmpeg;

// ReSharper disable IdentifierTypo
// ReSharper disable UnusedMember.Global
// ReSharper disable InconsistentNaming

// ReSharper disable RedundantUnsafeContext
// ReSharper disable UnusedType.Global
// ReSharper disable ArrangeTypeModifiers
// ReSharper disable ForCanBeConvertedToForeach

#pragma warning disable 1591

namespace FFmpeg
{
	/// <summary>
	/// buf points to raw bytes counted separately by buf_size, while filename and mime_type are raw
	/// character pointers.
	/// </summary>
	internal unsafe struct AVProbeData
	{
		public sbyte* filename;
		public byte* buf;
		public int buf_size;
		public sbyte* mime_type;
	}

	internal struct AVProducerReferenceTime
	{
		public long wallclock;
		public int flags;
	}

	internal struct AVProfile
	{
		public int profile;
		public unsafe sbyte* name;
	}

	internal struct AVRegionOfInterest
	{
		public uint self_size;
		public int top;
		public int bottom;
		public int left;
		public int right;
		public AVRational qoffset;
	}

	internal struct AVReplayGain
	{
		public int track_gain;
		public uint track_peak;
		public int album_gain;
		public uint album_peak;
	}

	/// <summary>
	/// Values 0 to 5 are modes, and 3 equals 1|2, so they are not separate bits. 8192 (1 &lt;&lt;
	/// 13) lies above them and can be ORed onto a mode; for example, AV_ROUND_UP |
	/// AV_ROUND_PASS_MINMAX gives 8195.
	/// </summary>
	[Flags]
	internal enum AVRounding
	{
		AV_ROUND_ZERO = 0,
		AV_ROUND_INF = 1,
		AV_ROUND_DOWN = 2,
		AV_ROUND_UP = 3,
		AV_ROUND_NEAR_INF = 5,
		AV_ROUND_PASS_MINMAX = 8192
	}

	internal enum AVSideDataParamChangeFlags
	{
		AV_SIDE_DATA_PARAM_CHANGE_CHANNEL_COUNT = 1,
		AV_SIDE_DATA_PARAM_CHANGE_CHANNEL_LAYOUT = 2,
		AV_SIDE_DATA_PARAM_CHANGE_SAMPLE_RATE = 4,
		AV_SIDE_DATA_PARAM_CHANGE_DIMENSIONS = 8
	}

	internal struct AVSphericalMapping
	{
		public AVSphericalProjection projection;
		public int yaw;
		public int pitch;
		public int roll;
		public uint bound_left;
		public uint bound_top;
		public uint bound_right;
		public uint bound_bottom;
		public uint padding;
	}

	internal enum AVSphericalProjection
	{
		AV_SPHERICAL_EQUIRECTANGULAR = 0,
		AV_SPHERICAL_CUBEMAP = 1,
		AV_SPHERICAL_EQUIRECTANGULAR_TILE = 2
	}

	internal struct AVStereo3D
	{
		public AVStereo3DType type;
		public int flags;
		public AVStereo3DView view;
	}

	internal enum AVStereo3DView
	{
		AV_STEREO3D_VIEW_PACKED = 0,
		AV_STEREO3D_VIEW_LEFT = 1,
		AV_STEREO3D_VIEW_RIGHT = 2
	}

	internal enum AVStreamParseType
	{
		AVSTREAM_PARSE_NONE = 0,
		AVSTREAM_PARSE_FULL = 1,
		AVSTREAM_PARSE_HEADERS = 2,
		AVSTREAM_PARSE_TIMESTAMPS = 3,
		AVSTREAM_PARSE_FULL_ONCE = 4,
		AVSTREAM_PARSE_FULL_RAW = 5
	}

	/// <summary>
	/// The four plane pointers data0 to data3 pair by index with the four linesize entries.
	/// </summary>
	internal unsafe struct AVSubtitleRect
	{
		public int x;
		public int y;
		
		public int w;
		public int h;

		public int nb_colors;

		public byte* data0;
		public byte* data1;
		public byte* data2;
		public byte* data3;

		/// <summary>
		/// This fixed buffer stores four ints inline, 16 bytes, and indexing it has no bounds
		/// checks.
		/// </summary>
		public fixed int linesize[4];
		
		public AVSubtitleType type;
		
		public sbyte* text;
		public sbyte* ass;
		
		public int flags;
	}

	internal enum AVSubtitleType
	{
		SUBTITLE_NONE = 0,
		SUBTITLE_BITMAP = 1,
		SUBTITLE_TEXT = 2,
		SUBTITLE_ASS = 3
	}

	internal enum AVTimebaseSource
	{
		/// <summary>
		/// −1 lies below every concrete source value.
		/// </summary>
		AVFMT_TBCF_AUTO = -1,
		AVFMT_TBCF_DECODER = 0,
		AVFMT_TBCF_DEMUXER = 1,
		AVFMT_TBCF_R_FRAMERATE = 2,
	}

	internal struct AVTimecode
	{
		public int start;
		public uint flags;
		public AVRational rate;
		public uint fps;
	}

	internal enum AVTimecodeFlag
	{
		AV_TIMECODE_FLAG_DROPFRAME = 1,
		AV_TIMECODE_FLAG_24HOURSMAX = 2,
		AV_TIMECODE_FLAG_ALLOWNEGATIVE = 4
	}

	internal struct AVVideoBlockParams
	{
		public int src_x;
		public int src_y;
		public int w;
		public int h;
		public int delta_qp;
	}

	/// <summary>
	/// blocks_offset and block_size are pointer-sized nuint, and delta_qp holds eight ints inline.
	/// </summary>
	internal unsafe struct AVVideoEncParams
	{
		public uint nb_blocks;
		public nuint blocks_offset;
		public nuint block_size;
		public AVVideoEncParamsType type;
		public int qp;

		public fixed int delta_qp[8];
	}

	internal enum AVVideoEncParamsType
	{
		AV_VIDEO_ENC_PARAMS_NONE = -1,
		AV_VIDEO_ENC_PARAMS_VP9 = 0,
		AV_VIDEO_ENC_PARAMS_H264 = 1,
		AV_VIDEO_ENC_PARAMS_MPEG2 = 2
	}

	/// <summary>
	/// Bit 1 is unused, so the values are 1, 4 and 8.
	/// </summary>
	[Flags]
	internal enum AV_BUFFERSRC_FLAG
	{
		CHECK_FORMAT = (1 << 0),
		PUSH = (1 << 2),
		KEEP_REF = (1 << 3)
	}

	[Flags]
	internal enum AV_CODEC_HW_CONFIG_METHOD
	{
		HW_DEVICE_CTX = 0x1,
		HW_FRAMES_CTX = 0x2,
		INTERNAL = 0x4,
		AD_HOC = 0x8
	}

	internal enum RTSPControlTransport
	{
		RTSP_MODE_PLAIN = 0,
		RTSP_MODE_TUNNEL = 1
	}

	internal enum RTSPLowerTransport
	{
		RTSP_LOWER_TRANSPORT_UDP = 0,
		RTSP_LOWER_TRANSPORT_TCP = 1,
		RTSP_LOWER_TRANSPORT_UDP_MULTICAST = 2,
		/// <summary>
		/// NB = 3 follows the values 0 to 2, and the later members start at 8.
		/// </summary>
		RTSP_LOWER_TRANSPORT_NB = 3,
		RTSP_LOWER_TRANSPORT_HTTP = 8,
		RTSP_LOWER_TRANSPORT_HTTPS = 9,
		RTSP_LOWER_TRANSPORT_CUSTOM = 16
	}

	internal enum RTSPTransport
	{
		RTSP_TRANSPORT_RTP = 0,
		RTSP_TRANSPORT_RDT = 1,
		RTSP_TRANSPORT_RAW = 2,
		RTSP_TRANSPORT_NB = 3
	}

	internal struct RcOverride
	{
		public int start_frame;
		public int end_frame;
		public int qscale;
		public float quality_factor;
	}

	internal enum SwrEngine
	{
		SWR_ENGINE_SWR = 0,
		SWR_ENGINE_SOXR = 1,
		/// <summary>
		/// NB = 2 follows the two engine values.
		/// </summary>
		SWR_ENGINE_NB = 2
	}

	internal enum SwrFilterType
	{
		SWR_FILTER_TYPE_CUBIC = 0,
		SWR_FILTER_TYPE_BLACKMAN_NUTTALL = 1,
		SWR_FILTER_TYPE_KAISER = 2
	}

	internal unsafe struct SwsFilter
	{
		public SwsVector* lumH;
		public SwsVector* lumV;
		public SwsVector* chrH;
		public SwsVector* chrV;
	}

	internal unsafe struct SwsVector
	{
		public double* coeff;
		public int length;
	}
}
