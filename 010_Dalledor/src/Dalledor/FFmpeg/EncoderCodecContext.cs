using Dalledor.FFmpeg.Common;
using FFmpeg;

namespace Dalledor.FFmpeg
{
    /// <summary>
    /// Represents a class that encapsulates an instance of <see cref="AVCodecContext"/> that is used to encode frames and produce packets.
    /// </summary>
    public unsafe class EncoderCodecContext : CodecContext, IFrameConsumer, IPacketProducer
    {
        private static AVCodecContext* Allocate(Codec codec = default)
        {
            // A null codec passes. Only a non-null codec that is not an encoder is rejected.
            Verify.Argument.IsFalse(codec?.IsEncoder == false, nameof(codec), "Encoder is required.");
            return Allocator.AllocateCodecContext(codec.OptionalPointer());
        }

        internal EncoderCodecContext(AVCodecContext* context, bool ownsPointer)
            : base(context, ownsPointer)
        {

        }

        /// <summary>
        /// Constructs an instance of <see cref="EncoderCodecContext"/> class.
        /// </summary>
        /// <param name="codec">Encoder to use. If omitted, no default initialization is performed.</param>
        public EncoderCodecContext(Codec codec = default)
            : base(Allocate(codec), true)
        {
        }

        /// <summary>
        /// Gets/sets the time base (in seconds) in which the timestamps of the compressed bitstream are specified.
        /// </summary>
        /// <remarks>
        /// <para>
        /// Timestamps in single frame are in a timebase specified by the codec. For example in H.264 video one frame
        /// is exactly same as one single picture. Divide number of frames by time base fraction and take the number
        /// in minutes (1/60) to get the length of video in minutes for example.
        /// </para>
        /// <para>
        /// In MSmpeg4 or WMV2 time base is usually 1/25? WIth RTP in RFC it must be the same as RTP rate usually eg.
        /// 90000 for video (suggested) So if audio and video had the same time_base their frames would be timestamped
        /// equally and that would be the correct interpretation.
        /// </para>
        /// </remarks>
        public Rational TimeBase
        {
            // For example, 1/25 means one timestamp tick is 40 ms.
            get => new(SafeGetPointer()->time_base);
            set => SafeGetPointer()->time_base = value.ToNative();
        }

        /// <summary>
        /// Gets/sets the global quality for codecs which cannot change it per frame.
        /// </summary>
        public int GlobalQuality
        {
            get => SafeGetPointer()->global_quality;
            set => SafeGetPointer()->global_quality = value;
        }

        /// <summary>
        /// Gets/sets a minimum quantizer.
        /// </summary>
        public int QuantizerMinimum
        {
            // Meant to stay at or below QuantizerMaximum, since the two bound one range.
            get => SafeGetPointer()->qmin;
            set => SafeGetPointer()->qmin = value;
        }

        /// <summary>
        /// Gets/sets a maximum quantizer.
        /// </summary>
        public int QuantizerMaximum
        {
            get => SafeGetPointer()->qmax;
            set => SafeGetPointer()->qmax = value;
        }

        /// <summary>
        /// Gets/sets a maximum quantizer difference between frames.
        /// </summary>
        public int MaximumQuantizerDifference
        {
            get => SafeGetPointer()->max_qdiff;
            set => SafeGetPointer()->max_qdiff = value;
        }

        /// <summary>
        /// Gets/sets a group of picture size.
        /// </summary>
        public int GOPSize
        {
            // Distance between intra frames. For example, 12 at 25 fps puts one at least every
            // 0.48 s.
            get => SafeGetPointer()->gop_size;
            set => SafeGetPointer()->gop_size = value;
        }

        /// <summary>
        /// Gets/sets a maximum number of a B-frames between non-B-frames.
        /// </summary>
        public int MaxBFrames
        {
            // 0 means no B-frames are placed between other frames.
            get => SafeGetPointer()->max_b_frames;
            set => SafeGetPointer()->max_b_frames = value;
        }

        /// <summary>
        /// Gets/sets a quantizer factor between B-frames and non-B-frames.
        /// </summary>
        public float BQuantFactor
        {
            // With a positive factor the B-frame quantizer follows the last P-frame's as q = lastP
            // * factor + offset. For example, 4 * 1.25 + 1.25 gives 6.25.
            get => SafeGetPointer()->b_quant_factor;
            set => SafeGetPointer()->b_quant_factor = value;
        }

        /// <summary>
        /// Gets/sets a quantizer offset between B-frames and non-B-frames.
        /// </summary>
        public float BQuantOffset
        {
            get => SafeGetPointer()->b_quant_offset;
            set => SafeGetPointer()->b_quant_offset = value;
        }

        /// <summary>
        /// Gets/sets a quantizer factor between P-frames and I-frames.
        /// </summary>
        public float IQuantFactor
        {
            // Works like BQuantFactor, but scales between P-frames and I-frames.
            get => SafeGetPointer()->i_quant_factor;
            set => SafeGetPointer()->i_quant_factor = value;
        }

        /// <summary>
        /// Gets/sets a quantizer offset between P-frames and I-frames.
        /// </summary>
        public float IQuantOffset
        {
            get => SafeGetPointer()->i_quant_offset;
            set => SafeGetPointer()->i_quant_offset = value;
        }

        /// <summary>
        /// Gets/sets a luminance masking - bright region compression strength.
        /// </summary>
        public float LuminanceMasking
        {
            get => SafeGetPointer()->lumi_masking;
            set => SafeGetPointer()->lumi_masking = value;
        }

        /// <summary>
        /// Gets/sets a temporal complexity masking - moving region compression strength.
        /// </summary>
        public float TemporalComplexityMasking
        {
            get => SafeGetPointer()->temporal_cplx_masking;
            set => SafeGetPointer()->temporal_cplx_masking = value;
        }

        /// <summary>
        /// Gets/sets a spatial complexity mask - complex region compression strength.
        /// </summary>
        public float SpatialComplexityMasking
        {
            get => SafeGetPointer()->spatial_cplx_masking;
            set => SafeGetPointer()->spatial_cplx_masking = value;
        }

        /// <summary>
        /// Gets/sets p block masking.
        /// </summary>
        public float PBlockMasking
        {
            get => SafeGetPointer()->p_masking;
            set => SafeGetPointer()->p_masking = value;
        }

        /// <summary>
        /// Gets/sets a darkness masking - dark region compression strength.
        /// </summary>
        public float DarknessMasking
        {
            get => SafeGetPointer()->dark_masking;
            set => SafeGetPointer()->dark_masking = value;
        }

        /// <summary>
        /// Gets the number of slices, used in parallelized encoding.
        /// </summary>
        public int SliceCount => SafeGetPointer()->slice_count;

        /// <summary>
        /// Gets/sets a DCT algorithm.
        /// </summary>
        public DiscreteCosineTransformAlgorithm DiscreteCosineTransformAlgorithm
        {
            // A plain cast, so the enum values must equal the native constants.
            get => (DiscreteCosineTransformAlgorithm)SafeGetPointer()->dct_algo;
            set => SafeGetPointer()->dct_algo = (int)value;
        }

        /// <summary>
        /// Gets/sets a precision of the intra DC coefficients.
        /// </summary>
        public int IntraDCPrecision
        {
            get => SafeGetPointer()->intra_dc_precision;
            set => SafeGetPointer()->intra_dc_precision = value;
        }

        /// <summary>
        /// Gets/sets a number of samples that were inserted at the beginning of the audio.
        /// </summary>
        public int InitialPadding
        {
            // Counted in samples. For example, 1024 at 48000 Hz is about 21.3 ms.
            get => SafeGetPointer()->initial_padding;
            set => SafeGetPointer()->initial_padding = value;
        }

        /// <summary>
        /// Gets a reordered opaque value.
        /// </summary>
        public long ReorderedOpaque => SafeGetPointer()->reordered_opaque;

        /// <summary>
        /// Gets/sets a frame rate.
        /// </summary>
        public Rational FrameRate
        {
            // Kept as a fraction so rates like 30000/1001 (about 29.97 fps) stay exact.
            get => new(SafeGetPointer()->framerate);
            set => SafeGetPointer()->framerate = value.ToNative();
        }
    }
}
