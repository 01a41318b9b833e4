/*
 * Extension methods that wrap a picker with codec-ID filters or fallbacks. A null picker always
 * becomes DecoderPicker.Null, except in FallbackTo, where it yields the fallback itself. Except
 * and Only route each codec ID either to the wrapped picker or to no picker, and the fallback
 * methods chain pickers through DecoderPicker.Sequence.
 */
using System;
using System.Collections.Generic;

namespace Dalledor.FFmpeg;

public static class DecoderPickerExtensions
{
    public static IDecoderPicker Except(this IDecoderPicker decoderPicker, CodecID codecID)
    {
        if (decoderPicker == null)
            return DecoderPicker.Null;

        return new ExceptDecoderPicker(decoderPicker, codecID);
    }

    public static IDecoderPicker Except(this IDecoderPicker decoderPicker, params CodecID[] codecIDs)
    {
        if (decoderPicker == null)
            return DecoderPicker.Null;

        // An empty or null ID list means no filter, so the picker is returned unwrapped.
        if (codecIDs == null || codecIDs.Length <= 0)
            return decoderPicker;

        return new ExceptDecoderPicker(decoderPicker, codecIDs);
    }

    public static IDecoderPicker Only(this IDecoderPicker decoderPicker, CodecID codecID)
    {
        if (decoderPicker == null)
            return DecoderPicker.Null;

        return new OnlyDecoderPicker(decoderPicker, codecID);
    }

    public static IDecoderPicker Only(this IDecoderPicker decoderPicker, params CodecID[] codecIDs)
    {
        if (decoderPicker == null)
            return DecoderPicker.Null;

        // An empty or null list leaves the picker unrestricted rather than admitting no codecs.
        if (codecIDs == null || codecIDs.Length <= 0)
            return decoderPicker;

        return new OnlyDecoderPicker(decoderPicker, codecIDs);
    }

    public static IDecoderPicker FallbackToDefault(this IDecoderPicker decoderPicker)
    {
        if (decoderPicker == null)
            return DecoderPicker.Null;

        // The reference check keeps Default from being chained to itself.
        if (decoderPicker == DecoderPicker.Default)
            return decoderPicker;

        return DecoderPicker.Sequence(decoderPicker, DecoderPicker.Default);
    }

    public static IDecoderPicker FallbackTo(this IDecoderPicker decoderPicker, IDecoderPicker fallback)
    {
        // fallback must not be null; a null decoderPicker then simply yields the fallback.
        Verify.Argument.IsNotNull(fallback, nameof(fallback));
        if (decoderPicker == null)
            return fallback;

        if (decoderPicker == fallback)
            return decoderPicker;

        return DecoderPicker.Sequence(decoderPicker, fallback);
    }

    /// <summary>
    /// Sends excluded codec IDs to no picker and every other ID to the wrapped picker; repeated IDs
    /// collapse in the set.
    /// </summary>
    private sealed class ExceptDecoderPicker :
        RedirectingDecoderPicker
    {
        private readonly HashSet<CodecID> _ignored =
            new HashSet<CodecID>();

        public ExceptDecoderPicker(IDecoderPicker decoderPicker, CodecID codecID)
        {
            this.DecoderPicker = decoderPicker;
            _ignored.Add(codecID);
        }

        public ExceptDecoderPicker(IDecoderPicker decoderPicker, params CodecID[] codecIDs)
        {
            this.DecoderPicker = decoderPicker;
            foreach (var codecID in codecIDs)
                _ignored.Add(codecID);
        }

        private IDecoderPicker DecoderPicker { get; }

        /// <summary>
        /// This wrapper only routes by codec ID; the parameterless lookup is not supported.
        /// </summary>
        protected override IDecoderPicker GetDecoderPicker() =>
            throw new NotSupportedException();

        protected override IDecoderPicker? GetDecoderPicker(CodecID codecID)
        {
            if (_ignored.Contains(codecID))
                return null;

            return this.DecoderPicker;
        }
    }

    /// <summary>
    /// The mirror of ExceptDecoderPicker: only the listed codec IDs reach the wrapped picker, and
    /// all others get no picker.
    /// </summary>
    private sealed class OnlyDecoderPicker :
        RedirectingDecoderPicker
    {
        private readonly HashSet<CodecID> _selected =
            new HashSet<CodecID>();

        public OnlyDecoderPicker(IDecoderPicker decoderPicker, CodecID codecID)
        {
            this.DecoderPicker = decoderPicker;
            _selected.Add(codecID);
        }

        public OnlyDecoderPicker(IDecoderPicker decoderPicker, params CodecID[] codecIDs)
        {
            this.DecoderPicker = decoderPicker;
            foreach (var codecID in codecIDs)
                _selected.Add(codecID);
        }

        private IDecoderPicker DecoderPicker { get; }

        protected override IDecoderPicker GetDecoderPicker() =>
            throw new NotSupportedException();

        protected override IDecoderPicker? GetDecoderPicker(CodecID codecID)
        {
            if (!_selected.Contains(codecID))
                return null;

            return this.DecoderPicker;
        }
    }
}
