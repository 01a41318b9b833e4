/*
 * Helpers that convert FFmpeg timestamps to and from TimeSpan, copy zero-terminated native strings
 * and native lists into managed strings and read-only lists, test and clear bit flags, release
 * disposables through a reference, and join or pulse threads. Each native reader stops at a
 * terminator value or zero byte and treats a null pointer as empty, so callers can pass pointers
 * taken straight from FFmpeg structures. The methods share no state. The ref-taking Dispose
 * helpers also clear the caller's variable, so a second call does nothing.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using FFmpeg;

namespace Dalledor.FFmpeg
{
    static partial class Utility
    {
        /// <summary>
        /// Scales a value in AV_TIME_BASE units (microseconds in FFmpeg) to ticks by TicksPerSecond
        /// over AV_TIME_BASE; for example, 1,500,000 becomes 15,000,000 ticks, which is 1.5
        /// seconds. AV_NOPTS_VALUE, FFmpeg's "no timestamp" marker, maps to TimeSpan.Zero, so a
        /// missing time looks the same as time zero.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static TimeSpan TimeToTimeSpan(long time)
        {
            // Note: -9223372036854775808
            return time != ffmpeg.AV_NOPTS_VALUE ? new TimeSpan(Mathematics.Rescale(time, TimeSpan.TicksPerSecond, ffmpeg.AV_TIME_BASE)) : TimeSpan.Zero;
        }

        /// <summary>
        /// Multiplies TicksPerSecond by the numerator before rescaling by the denominator. With a
        /// 1/90000 time base, 90,000 gives 10,000,000 ticks, which is one second. Missing
        /// timestamps become TimeSpan.Zero here too.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static TimeSpan TimeToTimeSpan(long time, Rational timeBase)
        {
            // Note: -9223372036854775808
            return time != ffmpeg.AV_NOPTS_VALUE ? new TimeSpan(Mathematics.Rescale(time, TimeSpan.TicksPerSecond * timeBase.Numerator, timeBase.Denominator)) : TimeSpan.Zero;
        }

        /// <summary>
        /// Same conversion for a native AVRational, but a missing timestamp maps to
        /// Library.NoPresentationTimeSpanValue instead of zero, so callers of this overload can
        /// tell "no time" apart from time zero.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static TimeSpan TimeToTimeSpan(long time, AVRational timeBase)
        {
            // Note: -9223372036854775808
            return time != ffmpeg.AV_NOPTS_VALUE ? new TimeSpan(Mathematics.Rescale(time, TimeSpan.TicksPerSecond * timeBase.num, timeBase.den)) : Library.NoPresentationTimeSpanValue;
        }

        /// <summary>
        /// Inverse of the single-argument TimeToTimeSpan: ticks are scaled back to AV_TIME_BASE
        /// units, so 15,000,000 ticks give 1,500,000. Nothing maps to AV_NOPTS_VALUE here, so a
        /// zero TimeSpan becomes time 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static long TimeSpanToTime(TimeSpan value)
        {
            return Mathematics.Rescale(value.Ticks, ffmpeg.AV_TIME_BASE, TimeSpan.TicksPerSecond);
        }

        /// <summary>
        /// Splits a zero-terminated, comma-separated native string. Empty fields between commas are
        /// kept, but a trailing empty field is dropped: "a,,b" gives ["a", "", "b"] and "a," gives
        /// ["a"]. A non-null empty string yields a new empty list, while a null pointer yields the
        /// shared empty array.
        /// </summary>
        public unsafe static IReadOnlyList<string> ReadCSV(sbyte* value)
        {
            if (value != null)
            {
                List<string> result = new List<string>();

                int start = 0;
                int position = 0;

                while (value[position] != '\0')
                {
                    if (value[position] == ',')
                    {
                        // position equals start when two commas are adjacent or the string begins
                        // with a comma, so an empty field is recorded; in "a,,b" the second comma,
                        // at position 2 with start 2, adds "".
                        result.Add((position > start) ? new string(value, start, position - start) : string.Empty);
                        start = position + 1;
                    }

                    position++;
                }

                // Only a non-empty tail is added, which is why a trailing comma produces no final
                // empty field.
                if (position > start)
                {
                    result.Add(new string(value, start, position - start));
                }

                return result;
            }
            else
            {
                return Preallocated<string>.EmptyArray;
            }
        }

        /// <summary>
        /// True only when every bit of flag is set in flags. With flags 0b0110, flag 0b0010 is true
        /// but 0b0011 is false because bit 0 is missing; a zero flag is always true.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool HasFlag(int flags, int flag)
        {
            return (flags & flag) == flag;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool HasFlag(uint flags, uint flag)
        {
            return (flags & flag) == flag;
        }

        /// <summary>
        /// Clears flag's bits only if all of them are set, and returns whether it did. A partly set
        /// mask leaves flags untouched and returns false. A zero flag returns true and changes
        /// nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool ResetFlag(ref int flags, int flag)
        {
            if (HasFlag(flags, flag))
            {
                flags = flags & ~flag;
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Unsigned twin of the int overload, with the same all-bits rule.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool ResetFlag(ref uint flags, uint flag)
        {
            if (HasFlag(flags, flag))
            {
                flags = flags & ~flag;
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Disposes the object, then resets the caller's variable to default, so repeated calls or
        /// later cleanup paths find nothing left to release. If Dispose throws, the variable is not
        /// cleared.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void Dispose<T>(ref T disposable)
            where T : IDisposable
        {
            if (disposable != null)
            {
                disposable.Dispose();
                disposable = default;
            }
        }

        /// <summary>
        /// Disposes each non-null element in order, then clears the caller's array reference; the
        /// elements themselves stay in the array object. An exception from one element stops the
        /// loop and leaves the reference set.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void Dispose<T>(ref T[] disposables)
            where T : IDisposable
        {
            if (disposables != null)
            {
                foreach (T disposable in disposables)
                {
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }

                disposables = null;
            }
        }

        /// <summary>
        /// Disposes the object only when it implements IDisposable, but clears any non-null
        /// reference either way.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void DisposeIfDisposable<T>(ref T @object)
            where T : class
        {
            if (@object != null)
            {
                (@object as IDisposable)?.Dispose();
                @object = default;
            }
        }

        /// <summary>
        /// A null pointer gives null rather than an empty string.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public unsafe static string AsManagedString(sbyte* @string)
        {
            return @string != null ? new string(@string) : null;
        }

        /// <summary>
        /// Counts bytes up to the first zero byte, so the pointer must be zero-terminated; null
        /// counts as zero.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public unsafe static int GetLength(sbyte* @string)
        {
            if (@string != null)
            {
                int length = 0;
                for (; @string[length] != 0; ++length)
                { }

                return length;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Decodes exactly the bytes before the terminator with the given encoding. A null pointer
        /// and an empty string both give string.Empty, unlike AsManagedStringAllowNull below.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public unsafe static string AsManagedString(System.Text.Encoding encoding, sbyte* @string)
        {
            int length = GetLength(@string);
            return (length != 0) ? encoding.GetString((byte*)@string, length) : string.Empty;
        }

        /// <summary>
        /// Same decoding, but a null pointer gives null, so callers can tell an absent string from
        /// an empty one.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public unsafe static string AsManagedStringAllowNull(System.Text.Encoding encoding, sbyte* @string)
        {
            if (@string != null)
            {
                int length = GetLength(@string);
                return (length != 0) ? encoding.GetString((byte*)@string, length) : string.Empty;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Counts entries before the terminator, AV_PIX_FMT_NONE by default, which FFmpeg uses to
        /// end such lists; a null list counts as zero. The codec ID and sample format overloads
        /// below follow the same pattern.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        static unsafe int GetCount(AVPixelFormat* ptr, AVPixelFormat terminator = AVPixelFormat.AV_PIX_FMT_NONE)
        {
            if (ptr != null)
            {
                int count = 0;
                for (; ptr[count] != terminator; ++count)
                { }

                return count;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Copies the terminated native list into a managed array and casts each value to
        /// PixelFormat, so the result no longer reads native memory after return. An empty or null
        /// list gives the shared empty array.
        /// </summary>
        public unsafe static IReadOnlyList<PixelFormat> GetPixelFormats(AVPixelFormat* formats, AVPixelFormat terminator = AVPixelFormat.AV_PIX_FMT_NONE)
        {
            int count = GetCount(formats, terminator);
            if (count != 0)
            {
                PixelFormat[] result = new PixelFormat[count];
                for (int i = 0; i < count; ++i)
                {
                    result[i] = (PixelFormat)formats[i];
                }

                return result;
            }
            else
            {
                return Preallocated<PixelFormat>.EmptyArray;
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        static unsafe int GetCount(AVCodecID* ptr, AVCodecID terminator = AVCodecID.AV_CODEC_ID_NONE)
        {
            if (ptr != null)
            {
                int count = 0;
                for (; ptr[count] != terminator; ++count)
                { }

                return count;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Same copy for codec IDs, cast to CodecID; AV_CODEC_ID_NONE ends the list by default.
        /// </summary>
        public unsafe static IReadOnlyList<CodecID> GetCodecIDs(AVCodecID* formats, AVCodecID terminator = AVCodecID.AV_CODEC_ID_NONE)
        {
            int count = GetCount(formats, terminator);
            if (count != 0)
            {
                CodecID[] result = new CodecID[count];
                for (int i = 0; i < count; ++i)
                {
                    result[i] = (CodecID)formats[i];
                }

                return result;
            }
            else
            {
                return Preallocated<CodecID>.EmptyArray;
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        static unsafe int GetCount(AVSampleFormat* ptr, AVSampleFormat terminator = AVSampleFormat.AV_SAMPLE_FMT_NONE)
        {
            if (ptr != null)
            {
                int count = 0;
                for (; ptr[count] != terminator; ++count)
                { }

                return count;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Same copy for sample formats; AV_SAMPLE_FMT_NONE ends the list by default.
        /// </summary>
        public unsafe static IReadOnlyList<SampleFormat> GetSampleFormats(AVSampleFormat* formats, AVSampleFormat terminator = AVSampleFormat.AV_SAMPLE_FMT_NONE)
        {
            int count = GetCount(formats, terminator);
            if (count != 0)
            {
                SampleFormat[] result = new SampleFormat[count];
                for (int i = 0; i < count; ++i)
                {
                    result[i] = (SampleFormat)formats[i];
                }

                return result;
            }
            else
            {
                return Preallocated<SampleFormat>.EmptyArray;
            }
        }

        /// <summary>
        /// A profile list ends at the first entry whose profile field is -99; this method takes no
        /// terminator parameter.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        static unsafe int GetProfilesCount(AVProfile* profiles)
        {
            if (profiles != null)
            {
                int count = 0;
                for (; profiles[count].profile != -99; ++count)
                { }

                return count;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Builds one Profile per entry from a pointer to that entry. An empty or null list gives
        /// the shared empty array.
        /// </summary>
        public unsafe static IReadOnlyList<Profile> GetProfiles(AVProfile* profiles)
        {
            int count = GetProfilesCount(profiles);
            if (count != 0)
            {
                Profile[] result = new Profile[count];
                for (int i = 0; i < count; ++i)
                {
                    result[i] = new Profile(&profiles[i]);
                }

                return result;
            }
            else
            {
                return Preallocated<Profile>.EmptyArray;
            }
        }

        /// <summary>
        /// Skips null threads and threads that were never started, since joining an unstarted
        /// thread raises ThreadStateException. The catch also absorbs that exception if the state
        /// changes between the check and Join. Otherwise it blocks until the thread ends.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void JoinThread(Thread thread)
        {
            if (thread != null && thread.ThreadState != ThreadState.Unstarted)
            {
                try
                {
                    thread.Join();
                }
                catch (ThreadStateException)
                { }
            }
        }

        /// <summary>
        /// Joins the threads one after another with the same checks, and returns only after every
        /// started thread has ended; null entries are skipped.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void JoinThreads(Thread[] threads)
        {
            if (threads != null)
            {
                foreach (Thread thread in threads)
                {
                    if (thread != null && thread.ThreadState != ThreadState.Unstarted)
                    {
                        try
                        {
                            thread.Join();
                        }
                        catch (ThreadStateException)
                        { }
                    }
                }
            }
        }

        /// <summary>
        /// Monitor.Pulse requires the calling thread to own obj's lock, so the lock is taken here.
        /// Because Monitor is reentrant, a caller that already holds it also works. The woken
        /// waiter continues only after the lock is released, in the finally block and by any outer
        /// holder.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void Pulse(object obj)
        {
            Monitor.Enter(obj);
            try
            {
                Monitor.Pulse(obj);
            }
            finally
            {
                Monitor.Exit(obj);
            }
        }

        /// <summary>
        /// Same pattern, but wakes every thread waiting on obj rather than one.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void PulseAll(object obj)
        {
            Monitor.Enter(obj);
            try
            {
                Monitor.PulseAll(obj);
            }
            finally
            {
                Monitor.Exit(obj);
            }
        }
    }
}
