using Dalledor.FFmpeg.Common;
using System;
using System.Runtime.CompilerServices;
using FFmpeg;

namespace Dalledor.FFmpeg
{
    /// <summary>
    /// Parameters of a codec. Contains all necessary information such as width and height in case of a video or channels layout and sample rate in case of an audio,
    /// extra data required to open a codec context and create a decoder, etc.
    /// </summary>
    public unsafe partial class CodecParameters : DisposableBase, ICloneable, IHaveExtraData
    {
        /// <summary>
        /// Native parameter block that every property reads and writes through. Whether this
        /// wrapper is responsible for it depends on _ownsPointer.
        /// </summary>
        private AVCodecParameters* _parameters;
        private readonly bool _ownsPointer;

        /// <summary>
        /// Creates an instance of a <see cref="CodecParameters"/> based on the provided media type.
        /// </summary>
        /// <param name="mediaType">Media type for which codec parameters should be created.</param>
        /// <returns></returns>
        public static CodecParameters Create(MediaType mediaType)
            => mediaType switch
            {
                MediaType.Video => new VideoCodecParameters(),
                MediaType.Audio => new AudioCodecParameters(),
                _ => new CodecParameters((AVMediaType)mediaType),
            };

        /// <summary>
        /// Creates an instance of a <see cref="VideoCodecParameters"/> or <see cref="AudioCodecParameters"/> or <see cref="CodecParameters"/> base on the provided pointer <paramref name="parameters"/> to an instance of <see cref="AVCodecParameters"/>.
        /// </summary>
        /// <param name="parameters">Pointer to an instance of <see cref="AVCodecParameters"/>.</param>
        /// <param name="ownsPointer"><c>true</c> if instance is responsibile for pointer management, otherwise <c>false</c>.</param>
        /// <returns></returns>
        internal static CodecParameters Create(AVCodecParameters* parameters, bool ownsPointer)
        {
            // Null is rejected here because codec_type is read from the pointer on the next line.
            Verify.Argument.IsNotNull(parameters, nameof(parameters));

            // Picks the wrapper from the native codec_type, so video and audio get their typed
            // subclasses. Any other type falls back to the base class.
            return parameters->codec_type switch
            {
                AVMediaType.AVMEDIA_TYPE_VIDEO => new VideoCodecParameters(parameters, ownsPointer),
                AVMediaType.AVMEDIA_TYPE_AUDIO => new AudioCodecParameters(parameters, ownsPointer),
                _ => new CodecParameters(parameters, ownsPointer),
            };
        }

        internal CodecParameters(AVCodecParameters* parameters, bool ownsPointer)
        {
            _parameters = parameters;
            _ownsPointer = ownsPointer;

            // A borrowed pointer belongs to another owner, so the finalizer is suppressed and
            // never runs for it.
            if (!ownsPointer)
            {
                GC.SuppressFinalize(this);
            }
        }

        /// <summary>
        /// Allocates a fresh block owned by this instance. The finalizer stays registered.
        /// </summary>
        internal CodecParameters(AVMediaType mediaType)
        {
            _parameters = Allocator.AllocateCodecParameters();
            // The media type is written right away because MediaType, and through it Clone, read
            // it back from the block.
            _parameters->codec_type = mediaType;
            _ownsPointer = true;
        }

        /// <summary>
        /// Gets a pointer to an instance of <see cref="AVCodecParameters"/>.
        /// </summary>
        internal AVCodecParameters* Pointer
            => _parameters;

        /// <summary>
        /// Checks if current instance is disposed, and provides the read-only access to an instance of <see cref="AVCodecParameters"/>.
        /// </summary>
        /// <returns>Pointer to <see cref="AVCodecParameters"/> for read-only access.</returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private protected AVCodecParameters* SafeGetReadOnlyPointer()
        {
            // Checked on every access, so a disposed wrapper throws instead of dereferencing its
            // pointer.
            Verify.State.IsNotDisposed(this, IsDisposed);
            return _parameters;
        }

        /// <summary>
        /// Checks if current instance is disposed or read-only, and provides the write access to an instance of <see cref="AVCodecParameters"/>.
        /// </summary>
        /// <returns>Pointer to <see cref="AVCodecParameters"/> for write access.</returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private protected AVCodecParameters* SafeGetWritablePointer()
        {
            Verify.State.IsNotDisposed(this, IsDisposed);
            // Read-only instances reject every setter, including SetExtraData.
            Verify.State.IsFalse(IsReadOnly, $"This instance is read-only.");
            return _parameters;
        }

        /// <summary>
        /// Gets an indication if current <see cref="CodecParameters"/> instance is read-only.
        /// </summary>
        public bool IsReadOnly { get; internal set; }

        /// <summary>
        /// Gets the media type.
        /// </summary>
        public MediaType MediaType => (MediaType)SafeGetReadOnlyPointer()->codec_type;

        /// <summary>
        /// Gets a pointer to memory where codec specific data present.
        /// </summary>
        public nint ExtraData => (IntPtr)SafeGetReadOnlyPointer()->extradata;

        /// <summary>
        /// Gets the size of the memory buffer where codec specific data present.
        /// </summary>
        public int ExtraDataSize => SafeGetReadOnlyPointer()->extradata_size;

        /// <summary>
        /// Gets/sets specific identifier of a codec.
        /// </summary>
        public CodecID CodecID
        {
            get => (CodecID)SafeGetReadOnlyPointer()->codec_id;
            set => SafeGetWritablePointer()->codec_id = (AVCodecID)value;
        }

        /// <summary>
        /// Gets/sets additional information about the codec.
        /// </summary>
        public uint CodecTag
        {
            get => SafeGetReadOnlyPointer()->codec_tag;
            set => SafeGetWritablePointer()->codec_tag = value;
        }

        /// <summary>
        /// Gets/sets bitrate, in bits per second.
        /// </summary>
        public long Bitrate
        {
            get => SafeGetReadOnlyPointer()->bit_rate;
            set => SafeGetWritablePointer()->bit_rate = value;
        }

        /// <summary>
        /// Gets/sets the actual number of bits per sample of the audio or video, as stored in a file or as passed to a codec.
        /// </summary>
        public int BitsPerCodedSample
        {
            get => SafeGetReadOnlyPointer()->bits_per_coded_sample;
            set => SafeGetWritablePointer()->bits_per_coded_sample = value;
        }

        /// <summary>
        /// Gets/sets the raw number of bits per sample as stored in an uncompressed format (e.g. BMP, PCM).
        /// </summary>
        public int BitsPerRawSample
        {
            get => SafeGetReadOnlyPointer()->bits_per_raw_sample;
            set => SafeGetWritablePointer()->bits_per_raw_sample = value;
        }

        /// <summary>
        /// Gets/sets the codec specific degree of quality.
        /// </summary>
        public int Profile
        {
            get => SafeGetReadOnlyPointer()->profile;
            set => SafeGetWritablePointer()->profile = value;
        }

        /// <summary>
        /// Gets/sets the codec specific degree of detail.
        /// </summary>
        public int Level
        {
            get => SafeGetReadOnlyPointer()->level;
            set => SafeGetWritablePointer()->level = value;
        }

        /// <summary>
        /// Frees memory that may hold data associated with the codec.
        /// </summary>
        /// <param name="parameters">Pointer to an instance of <see cref="AVCodecParameters"/>.</param>
        private static void FreeExtraData(AVCodecParameters* parameters)
        {
            // Only a non-null buffer is freed. The size is reset unconditionally, so "no extra
            // data" is always a null pointer with size 0.
            if (parameters->extradata != default)
            {
                Memory.Free(parameters->extradata);
                parameters->extradata = default;
            }

            parameters->extradata_size = default;
        }

        /// <summary>
        /// Sets codec specific data.
        /// </summary>
        /// <param name="data">Buffer that contains extra data.</param>
        public void SetExtraData(ArraySegment<byte> data)
        {
            var parameters = SafeGetWritablePointer();
            // The old buffer is released first, so replacing extra data never leaks the previous
            // one.
            FreeExtraData(parameters);

            // An empty segment leaves extradata null and the size zero, which clears the data.
            if (data.Count > 0)
            {
                // The bytes are copied into native memory, so the caller's array can be reused.
                // The copy is released later by FreeExtraData.
                parameters->extradata = ExtraDataHelper.Copy(data);
                parameters->extradata_size = data.Count;
            }
        }

        /// <summary>
        /// Creates a copy of the current instance.
        /// </summary>
        /// <returns>A copy of the current instance.</returns>
        public CodecParameters Clone()
        {
            Verify.State.IsNotDisposed(this, IsDisposed);

            // Create(MediaType) gives the copy the same subclass as this instance: video, audio or
            // base.
            var copy = Create(MediaType);

            try
            {
                CopyTo(copy);
            }
            catch
            {
                // A failed copy disposes the half-filled clone so its native block does not leak,
                // then rethrows the original exception.
                copy.Dispose();
                throw;
            }

            return copy;
        }

        object ICloneable.Clone()
            => Clone();
    }
}
