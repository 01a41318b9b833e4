using FFmpeg;
using System.Runtime.CompilerServices;

namespace Dalledor.FFmpeg
{
    /// <summary>
    /// Stores a video (data and its properties) in an uncompressed form.
    /// </summary>
    public partial class VideoFrame : Frame
    {
        /// <summary>
        /// Wraps an existing native frame; ownsPointer decides whether this instance frees it on
        /// disposal.
        /// </summary>
        internal unsafe VideoFrame(AVFrame* frame, bool ownsPointer)
            : base(frame, ownsPointer)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="VideoFrame"/> class.
        /// </summary>
        public unsafe VideoFrame()
        { }

        /// <summary>
        /// Gets the width of the picture.
        /// </summary>
        public unsafe int Width => SafeGetPointer()->width;

        /// <summary>
        /// Gets the height of the picture.
        /// </summary>
        public unsafe int Height => SafeGetPointer()->height;

        /// <summary>
        /// Gets the format of the picture.
        /// </summary>
        public unsafe PixelFormat PixelFormat => (PixelFormat)SafeGetPointer()->format;

        /// <summary>
        /// Gets the picture type of the frame.
        /// </summary>
        public unsafe PictureType PictureType => (PictureType)SafeGetPointer()->pict_type;

        /// <summary>
        /// Gets or sets sample aspect ratio for the video frame, 0/1 if unknown.
        /// </summary>
        public unsafe Rational SampleAspectRatio
        {
            // Every accessor goes through SafeGetPointer, so use after disposal is reported rather
            // than reading freed memory.
            get => new Rational(SafeGetPointer()->sample_aspect_ratio);
            set
            {
                SafeGetPointer()->sample_aspect_ratio = value.ToNative();
            }
        }

        /// <summary>
        /// Gets or sets video frame MPEG vs JPEG color range.
        /// </summary>
        public unsafe ColorRange ColorRange
        {
            get => (ColorRange)SafeGetPointer()->color_range;
            set
            {
                SafeGetPointer()->color_range = (AVColorRange)value;
            }
        }

        /// <summary>
        /// Gets or sets YUV colorspace ID.
        /// </summary>
        public unsafe ColorSpace ColorSpace
        {
            get => (ColorSpace)SafeGetPointer()->colorspace;
            set
            {
                SafeGetPointer()->colorspace = (AVColorSpace)value;
            }
        }

        /// <summary>
        /// Gets or sets video frame chromaLocation.
        /// </summary>
        public unsafe ChromaLocation ChromaLocation
        {
            get => (ChromaLocation)SafeGetPointer()->chroma_location;
            set
            {
                SafeGetPointer()->chroma_location = (AVChromaLocation)value;
            }
        }

        /// <summary>
        /// Gets or sets video frame color primaries.
        /// </summary>
        public unsafe ColorPrimaries ColorPrimaries
        {
            get => (ColorPrimaries)SafeGetPointer()->color_primaries;
            set
            {
                SafeGetPointer()->color_primaries = (AVColorPrimaries)value;
            }
        }

        /// <summary>
        /// Gets or sets color transfer characteristic.
        /// </summary>
        public unsafe ColorTransferCharacteristic ColorTransferCharacteristic
        {
            get => (ColorTransferCharacteristic)SafeGetPointer()->color_trc;
            set
            {
                SafeGetPointer()->color_trc = (AVColorTransferCharacteristic)value;
            }
        }

        /// <summary>
        /// Gets or sets picture number in bitstream order
        /// </summary>
        public unsafe int CodedPictureNumber
        {
            // Stored as-is; nothing here checks that the number matches the frame's actual
            // position.
            get => SafeGetPointer()->coded_picture_number;
            set
            {
                SafeGetPointer()->coded_picture_number = value;
            }
        }

        /// <summary>
        /// Gets or sets picture number in display order.
        /// </summary>
        public unsafe int DisplayPictureNumber
        {
            get => SafeGetPointer()->display_picture_number;
            set
            {
                SafeGetPointer()->display_picture_number = value;
            }
        }

        /// <summary>
        /// Gets whether the frame is interlaced.
        /// </summary>
        public unsafe bool IsInterlaced => SafeGetPointer()->interlaced_frame != 0;

        /// <summary>
        /// Gets whether the top field is displayed first.
        /// </summary>
        public unsafe bool TopFieldIsFirst => SafeGetPointer()->top_field_first != 0;

        /// <summary>
        /// Gets whether the palette has changed on this frame.
        /// </summary>
        public unsafe bool PaletteHasChanged => SafeGetPointer()->palette_has_changed != 0;

        /// <summary>
        /// Gets left crop.
        /// </summary>
        public unsafe int CropLeft => (int)SafeGetPointer()->crop_left;

        /// <summary>
        /// Gets top crop.
        /// </summary>
        public unsafe int CropTop => (int)SafeGetPointer()->crop_top;

        /// <summary>
        /// Gets right crop.
        /// </summary>
        public unsafe int CropRight => (int)SafeGetPointer()->crop_right;

        /// <summary>
        /// Gets the bottom crop.
        /// </summary>
        public unsafe int CropBottom => (int)SafeGetPointer()->crop_bottom;

        #region Allocation helpers

        /// <summary>
        /// Writes the picture shape into the frame before buffers are allocated for it.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        static unsafe void PrepareAlloc(AVFrame* frame, PixelFormat pixelFormat, int width, int height)
        {
            frame->format = (int)pixelFormat;
            frame->width = width;
            frame->height = height;
        }

        /// <summary>
        /// Puts shape fields back to "no format, zero size" after a failed allocation so the frame
        /// does not describe buffers it lacks.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        static unsafe void ResetOnAllocFailure(AVFrame* frame)
        {
            frame->format = (int)AVPixelFormat.AV_PIX_FMT_NONE;
            frame->width = 0;
            frame->height = 0;
        }

        #endregion
    }
}
