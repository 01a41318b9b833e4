using System;
using System.Runtime.InteropServices;
using FFmpeg;

namespace Dalledor.FFmpeg
{
    /// <summary>
    /// Represents a class that encapsulates an instance of <see cref="AVCodecContext"/> that is used to decode packets and produce frames.
    /// </summary>
    public unsafe partial class DecoderCodecContext : CodecContext, IPacketConsumer, IFrameProducer
    {
        /// <summary>
        /// Kept in a field so the delegate stays reachable while native code holds the function
        /// pointer made from it. A collected delegate would leave that pointer dangling.
        /// </summary>
        private AVCodecContext.get_format_callback? _get_format_callback;

        /// <summary>
        /// Occurs when decoder is requested to negotiate a pixel format.
        /// </summary>
        public event EventHandler<PixelFormatNegotiatingEventArgs> PixelFormatNegotiating;

        private static AVCodecContext* Allocate(Codec codec = default)
        {
            // A null codec passes. Only a non-null codec that is not a decoder is rejected.
            Verify.Argument.IsFalse(codec?.IsDecoder == false, nameof(codec), "Decoder is required.");
            // With a null codec the context is allocated without codec-specific defaults.
            return Allocator.AllocateCodecContext(codec.OptionalPointer());
        }

        internal unsafe DecoderCodecContext(AVCodecContext* context, bool ownsPointer)
            : base(context, ownsPointer)
        {

        }

        /// <summary>
        /// Constructs an instance of <see cref="DecoderCodecContext"/> class.
        /// </summary>
        /// <param name="codec">Decoder to use. If omitted, no default initialization is performed.</param>
        public DecoderCodecContext(Codec codec = default)
            : base(Allocate(codec), true)
        {
        }

        /// <summary>
        /// Gets a pixel format used by the encoder. <seealso cref="PixelFormat"/>
        /// </summary>
        public PixelFormat SoftwarePixelFormat => (PixelFormat)SafeGetPointer()->sw_pix_fmt;

        /// <summary>
        /// Gets/sets a flags for the handling of decoding errors.
        /// </summary>
        public ErrorConcealment ErrorConcealment
        {
            get => (ErrorConcealment)SafeGetPointer()->error_concealment;
            // Setters in this class go through SafeGetUnopenedPointer, unlike the getters.
            set => SafeGetUnopenedPointer()->error_concealment = (int)value;
        }

        /// <summary>
        /// Gets/sets a error recognition flags.
        /// </summary>
        public ErrorRecognition ErrorRecognition
        {
            get => (ErrorRecognition)SafeGetPointer()->err_recognition;
            set => SafeGetUnopenedPointer()->err_recognition = (int)value;
        }

        /// <summary>
        /// Gets/sets the width of the actual encoded image.
        /// </summary>
        public int CodedWidth
        {
            get => SafeGetPointer()->coded_width;
            set => SafeGetUnopenedPointer()->coded_width = value;
        }

        /// <summary>
        /// Gets/sets the height of the actual encoded image.
        /// </summary>
        public int CodedHeight
        {
            get => SafeGetPointer()->coded_height;
            set => SafeGetUnopenedPointer()->coded_height = value;
        }

        /// <summary>
        /// Gets/sets the number of pixels above the actual encoded image.
        /// </summary>
        public int SkipTop
        {
            get => SafeGetPointer()->skip_top;
            set => SafeGetUnopenedPointer()->skip_top = value;
        }

        /// <summary>
        /// Gets/sets the number of pixels below the actual encoded image.
        /// </summary>
        public int SkipBottom
        {
            get => SafeGetPointer()->skip_bottom;
            set => SafeGetUnopenedPointer()->skip_bottom = value;
        }

        /// <summary>
        /// Gets/sets a resolution that is used for decoding the video at a smaller scale (1/(2^+lowres)) instead of the original size.
        /// </summary>
        public int LowResultion
        {
            get => SafeGetPointer()->lowres;
            set
            {
                // Negative values are rejected. A value n decodes at 1/2^n scale, e.g. 2 gives a
                // quarter of the width and height.
                Verify.Argument.IsNotNegative(value, nameof(value));
                SafeGetUnopenedPointer()->lowres = value;
            }
        }

        /// <summary>
        /// Gets/sets slice flags.
        /// </summary>
        public SliceFlags SliceFlags
        {
            get => (SliceFlags)SafeGetPointer()->slice_flags;
            set => SafeGetUnopenedPointer()->slice_flags = (int)value;
        }

        public long ReorderedOpaque
        {
            get => SafeGetPointer()->reordered_opaque;
            set => SafeGetPointer()->reordered_opaque = value;
        }

        /// <summary>
        /// Gets the misc. properties of a codec.
        /// </summary>
        public CodecStreamProperties Properties => (CodecStreamProperties)SafeGetPointer()->properties;

        private static void SetupDefaults(AVDictionary* opts)
            => TrySetNoAllocASCII(opts, "threads", "auto");

        /// <summary>
        /// The pointer stays valid only as long as the delegate is alive; see _get_format_callback.
        /// </summary>
        private static void* GetCallbackPointer(AVCodecContext.get_format_callback callback)
            => Marshal.GetFunctionPointerForDelegate(callback).ToPointer();

        /// <summary>
        /// The caller must supply at least value.Length + 1 bytes. Each char is truncated to its
        /// low 8 bits, so non-ASCII text is not preserved. For example, "yuv" writes 4 bytes.
        /// </summary>
        internal static unsafe void WriteASCIIString(sbyte* ptr, string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                // A null or empty string writes only the terminator.
                ptr[0] = 0;
            }
            else
            {
                for (int i = 0; i < value.Length; i++)
                {
                    ptr[i] = (sbyte)value[i];
                }

                ptr[value.Length] = 0;
            }
        }
    }
}
