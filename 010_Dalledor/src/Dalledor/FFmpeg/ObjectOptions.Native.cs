/*
 * Static helpers that each take a raw object pointer and a native option name and call the
 * matching av_opt function, passing the search flags as a plain int. Values are converted on the
 * way in: Rational through ToNative, pixel and sample formats by enum cast. On the way out, each
 * getter reads into a default-initialised local whose address FFmpeg fills, and converts it only
 * after the call returns. Strings are the only case with native memory on both sides: the value
 * goes out in a temporary UTF-8 buffer, and the text that comes back is copied to a managed string
 * and released with av_free. None of the helpers frees the name pointer.
 */
using System.Text;
using FFmpeg;

namespace Dalledor.FFmpeg
{
    // The option accesses of ObjectOptions through libavutil's AVOptions API (av_opt_set_*,
    // av_opt_get_*): a Set or Get throws on FFmpeg's error, a TryGet reports it as false.
    public sealed unsafe partial class ObjectOptions
    {
        /// <summary>
        /// The frame rate goes through av_opt_set_video_rate, not av_opt_set_q, so it uses FFmpeg's
        /// video-rate entry point for the same AVRational shape.
        /// </summary>
        private static void SetVideoRateValueCore(void* obj, sbyte* name, Rational value, OptionSearchFlags flags)
            => Library.ThrowOnError(lib.avutil.av_opt_set_video_rate(obj, name, value.ToNative(), (int)flags));

        private static Rational GetVideoRateValueCore(void* obj, sbyte* name, OptionSearchFlags flags)
        {
            // The local exists only so its address can be handed to FFmpeg; it is converted after
            // ThrowOnError returns, so a failed read never produces a Rational.
            AVRational native = default;
            Library.ThrowOnError(lib.avutil.av_opt_get_video_rate(obj, name, (int)flags, &native));
            return new Rational(native);
        }

        private static bool TryGetVideoRateValueCore(void* obj, sbyte* name, out Rational value, OptionSearchFlags flags)
        {
            AVRational native = default;
            // Any negative return, FFmpeg's error convention, becomes false without an exception,
            // and the out value is default(Rational).
            if (lib.avutil.av_opt_get_video_rate(obj, name, (int)flags, &native) < 0)
            {
                value = default;
                return false;
            }

            value = new Rational(native);
            return true;
        }

        /// <summary>
        /// The cast keeps the numbering as is, so SampleFormat.None reaches FFmpeg as -1 and S16 as
        /// 1.
        /// </summary>
        private static void SetSampleFormatValueCore(void* obj, sbyte* name, SampleFormat value, OptionSearchFlags flags)
            => Library.ThrowOnError(lib.avutil.av_opt_set_sample_fmt(obj, name, (AVSampleFormat)value, (int)flags));

        private static SampleFormat GetSampleFormatValueCore(void* obj, sbyte* name, OptionSearchFlags flags)
        {
            AVSampleFormat native = default;
            Library.ThrowOnError(lib.avutil.av_opt_get_sample_fmt(obj, name, (int)flags, &native));
            // The back cast is unchecked, so a native value outside the enum's named members still
            // comes back as that number.
            return (SampleFormat)native;
        }

        private static bool TryGetSampleFormatValueCore(void* obj, sbyte* name, out SampleFormat value, OptionSearchFlags flags)
        {
            AVSampleFormat native = default;
            if (lib.avutil.av_opt_get_sample_fmt(obj, name, (int)flags, &native) < 0)
            {
                value = default;
                return false;
            }

            value = (SampleFormat)native;
            return true;
        }

        private static void SetDoubleValueCore(void* obj, sbyte* name, double value, OptionSearchFlags flags)
            => Library.ThrowOnError(lib.avutil.av_opt_set_double(obj, name, value, (int)flags));

        private static double GetDoubleValueCore(void* obj, sbyte* name, OptionSearchFlags flags)
        {
            double native = default;
            Library.ThrowOnError(lib.avutil.av_opt_get_double(obj, name, (int)flags, &native));
            return native;
        }

        /// <summary>
        /// It follows the same pattern as the other TryGet helpers: negative means false with a
        /// default value, otherwise the filled local.
        /// </summary>
        private static bool TryGetDoubleValue(void* obj, sbyte* name, out double value, OptionSearchFlags flags)
        {
            double native = default;
            if (lib.avutil.av_opt_get_double(obj, name, (int)flags, &native) < 0)
            {
                value = default;
                return false;
            }

            value = native;
            return true;
        }

        /// <summary>
        /// The value is passed as a 64-bit integer, so a long never loses range on the way in.
        /// </summary>
        private static void SetIntegerValueCore(void* obj, sbyte* name, long value, OptionSearchFlags flags)
            => Library.ThrowOnError(lib.avutil.av_opt_set_int(obj, name, value, (int)flags));

        private static long GetIntegerValueCore(void* obj, sbyte* name, OptionSearchFlags flags)
        {
            long native = default;
            Library.ThrowOnError(lib.avutil.av_opt_get_int(obj, name, (int)flags, &native));
            return native;
        }

        private static bool TryGetIntegerValueCore(void* obj, sbyte* name, out long value, OptionSearchFlags flags)
        {
            long native = default;
            if (lib.avutil.av_opt_get_int(obj, name, (int)flags, &native) < 0)
            {
                value = default;
                return false;
            }

            value = native;
            return true;
        }

        private static void SetPixelFormatValueCore(void* obj, sbyte* name, PixelFormat value, OptionSearchFlags flags)
            => Library.ThrowOnError(lib.avutil.av_opt_set_pixel_fmt(obj, name, (AVPixelFormat)value, (int)flags));

        private static PixelFormat GetPixelFormatValueCore(void* obj, sbyte* name, OptionSearchFlags flags)
        {
            AVPixelFormat native = default;
            Library.ThrowOnError(lib.avutil.av_opt_get_pixel_fmt(obj, name, (int)flags, &native));
            return (PixelFormat)native;
        }

        private static bool TryGetPixelFormatValue(void* obj, sbyte* name, out PixelFormat value, OptionSearchFlags flags)
        {
            AVPixelFormat native = default;
            if (lib.avutil.av_opt_get_pixel_fmt(obj, name, (int)flags, &native) < 0)
            {
                value = default;
                return false;
            }

            value = (PixelFormat)native;
            return true;
        }

        /// <summary>
        /// Unlike the video-rate pair above, this pair uses the plain rational entry points
        /// av_opt_set_q and av_opt_get_q.
        /// </summary>
        private static void SetRationalValueCore(void* obj, sbyte* name, Rational value, OptionSearchFlags flags)
            => Library.ThrowOnError(lib.avutil.av_opt_set_q(obj, name, value.ToNative(), (int)flags));

        private static Rational GetRationalValueCore(void* obj, sbyte* name, OptionSearchFlags flags)
        {
            AVRational native = default;
            Library.ThrowOnError(lib.avutil.av_opt_get_q(obj, name, (int)flags, &native));
            return new Rational(native);
        }

        private static bool TryGetRationalValueCore(void* obj, sbyte* name, out Rational value, OptionSearchFlags flags)
        {
            AVRational native = default;
            if (lib.avutil.av_opt_get_q(obj, name, (int)flags, &native) < 0)
            {
                value = default;
                return false;
            }

            value = new Rational(native);
            return true;
        }

        private static void SetImageSizeValueCore(void* obj, sbyte* name, int width, int height, OptionSearchFlags flags)
            => Library.ThrowOnError(lib.avutil.av_opt_set_image_size(obj, name, width, height, (int)flags));

        private static void GetImageSizeValueCore(void* obj, sbyte* name, out int width, out int height, OptionSearchFlags flags)
        {
            // C# cannot take the address of an out parameter without pinning, so FFmpeg writes
            // into these locals, which are then copied out.
            int w = 0, h = 0;
            Library.ThrowOnError(lib.avutil.av_opt_get_image_size(obj, name, (int)flags, &w, &h));
            width = w;
            height = h;
        }

        private static bool TryGetImageSizeValueCore(void* obj, sbyte* name, out int width, out int height, OptionSearchFlags flags)
        {
            int w = 0, h = 0;
            // Both sizes are forced to 0 on failure rather than left as whatever FFmpeg wrote, so
            // a failed read always gives (0, 0, false).
            bool result = lib.avutil.av_opt_get_image_size(obj, name, (int)flags, &w, &h) >= 0;
            width = result ? w : 0;
            height = result ? h : 0;
            return result;
        }

        private static void SetStringValueCore(void* obj, sbyte* name, string value, OptionSearchFlags flags)
        {
            // The UTF-8 copy lives only for the av_opt_set call; it is freed in finally whether
            // the call succeeds or ThrowOnError throws.
            sbyte* nativeValue = Allocator.AllocateString(Encoding.UTF8, value);
            try
            {
                Library.ThrowOnError(lib.avutil.av_opt_set(obj, name, nativeValue, (int)flags));
            }
            finally
            {
                if (nativeValue != null)
                    Memory.Free(nativeValue);
            }
        }

        /// <summary>
        /// av_opt_get gives every option type as text, in a copy the caller frees.
        /// </summary>
        private static string GetStringValueCore(void* obj, sbyte* name, OptionSearchFlags flags)
        {
            // ThrowOnError sits before the try, so on failure nothing is freed; only a string
            // FFmpeg actually returned reaches the av_free in finally.
            byte* native = null;
            Library.ThrowOnError(lib.avutil.av_opt_get(obj, name, (int)flags, &native));
            try
            {
                // The return value is copied into managed memory before the finally runs, so
                // freeing the native text afterwards is harmless.
                return Utility.AsManagedString(Encoding.UTF8, (sbyte*)native);
            }
            finally
            {
                lib.avutil.av_free(native);
            }
        }

        private static bool TryGetStringValueCore(void* obj, sbyte* name, out string value, OptionSearchFlags flags)
        {
            byte* native = null;
            // Returning before the try means av_free is reached only when av_opt_get succeeded and
            // handed back a string.
            if (lib.avutil.av_opt_get(obj, name, (int)flags, &native) < 0)
            {
                // On failure the out string is null despite its non-nullable type, so callers must
                // check the returned bool first.
                value = null!;
                return false;
            }

            try
            {
                value = Utility.AsManagedString(Encoding.UTF8, (sbyte*)native);
                return true;
            }
            finally
            {
                lib.avutil.av_free(native);
            }
        }
    }
}
