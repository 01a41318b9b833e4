/*
 * Extension methods that hand out the native FFmpeg pointer behind a wrapper object for direct
 * calls into FFmpeg. OptionalPointer maps a null wrapper to a null pointer for parameters FFmpeg
 * accepts as absent, while RequiredPointer rejects null through Verify.Argument. The Packet,
 * Frame, CodecContext and CodecParameters versions, and the optional FilterContext one, also
 * reject a disposed wrapper, so a released native object is not passed on. The Codec versions and
 * the required FilterContext one do not check disposal.
 */
using FFmpeg;
using System.Runtime.CompilerServices;

namespace Dalledor.FFmpeg
{
    static class WrapperExtensions
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public unsafe static AVPacket* OptionalPointer(this Packet packet)
        {
            // The condition is false for null, so a null packet passes and becomes a null pointer,
            // while a disposed packet is rejected.
            Verify.Argument.IsFalse(packet != null && packet.IsDisposed, nameof(packet), "Specified packet is disposed.");
            return packet != null ? packet.Pointer : null;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public unsafe static AVFrame* OptionalPointer(this Frame frame)
        {
            Verify.Argument.IsFalse(frame != null && frame.IsDisposed, nameof(frame), "Specified frame is disposed.");
            return frame != null ? frame.Pointer : null;
        }

        /// <summary>
        /// There is no disposal check here; a Codec is only tested for null.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public unsafe static AVCodec* OptionalPointer(this Codec codec)
        {
            return codec != null ? codec.Pointer : null;
        }

        /// <summary>
        /// Null is checked first, so the IsDisposed read below cannot hit a null reference.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public unsafe static AVPacket* RequiredPointer(this Packet packet)
        {
            Verify.Argument.IsNotNull(packet, nameof(packet));
            Verify.Argument.IsFalse(packet.IsDisposed, nameof(packet), "Specified packet is disposed.");
            return packet.Pointer;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public unsafe static AVFrame* RequiredPointer(this Frame frame)
        {
            Verify.Argument.IsNotNull(frame, nameof(frame));
            Verify.Argument.IsFalse(frame.IsDisposed, nameof(frame), "Specified frame is disposed.");
            return frame.Pointer;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public unsafe static AVCodec* RequiredPointer(this Codec codec)
        {
            Verify.Argument.IsNotNull(codec, nameof(codec));
            return codec.Pointer;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public unsafe static AVCodecContext* RequiredPointer(this CodecContext codecContext)
        {
            Verify.Argument.IsNotNull(codecContext, nameof(codecContext));
            Verify.Argument.IsFalse(codecContext.IsDisposed, nameof(codecContext), "Specified codec parameters are disposed.");
            return codecContext.Pointer;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public unsafe static AVCodecParameters* RequiredPointer(this CodecParameters codecParameters)
        {
            Verify.Argument.IsNotNull(codecParameters, nameof(codecParameters));
            Verify.Argument.IsFalse(codecParameters.IsDisposed, nameof(codecParameters), "Specified codec parameters are disposed.");
            return codecParameters.Pointer;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public unsafe static AVFilterContext* OptionalPointer(this FilterContext context)
        {
            Verify.Argument.IsFalse(context != null && context.IsDisposed, nameof(context), "Specified filter context is disposed.");
            return context != null ? context.Pointer : null;
        }

        /// <summary>
        /// Only null is rejected here; the optional version above also checks IsDisposed.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public unsafe static AVFilterContext* RequiredPointer(this FilterContext context)
        {
            Verify.Argument.IsNotNull(context, nameof(context));
            return context.Pointer;
        }
    }
}
