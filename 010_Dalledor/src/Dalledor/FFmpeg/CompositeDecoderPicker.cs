/*
 * Chains several decoder pickers. Each PickDecoderFor overload asks the pickers in array order and
 * yields their codecs one after another, skipping null pickers and null results. These are
 * iterator methods, so nothing runs until enumeration starts, including the argument checks.
 */
using System.Collections.Generic;

namespace Dalledor.FFmpeg;

/// <summary>
/// Combines several <see cref="IDecoderPicker"/> instances into one.
/// </summary>
internal sealed class CompositeDecoderPicker : DecoderPicker
{
    /// <summary>
    /// A null array is allowed, and every overload then yields nothing.
    /// </summary>
    private readonly IDecoderPicker?[]? _decoderPickers;

    public CompositeDecoderPicker(params IDecoderPicker?[]? decoderPickers)
    {
        _decoderPickers = decoderPickers;
    }

    /// <summary>
    /// Duplicates are not removed: a codec returned by two pickers appears twice.
    /// </summary>
    public override IEnumerable<Codec> PickDecoderFor(CodecID codecID)
    {
        if (_decoderPickers == null)
        {
            yield break;
        }
        foreach (var picker in _decoderPickers)
        {
            if (picker == null)
            {
                continue;
            }
            var codecs = picker?.PickDecoderFor(codecID);
            if (codecs != null)
            {
                foreach (var codec in codecs)
                {
                    yield return codec;
                }
            }
        }
    }

    public override IEnumerable<Codec> PickDecoderFor(CodecParameters codecParameters)
    {
        Verify.Argument.IsNotNull(codecParameters);
        // Disposed parameters are rejected when enumeration begins, not when the method is called.
        Verify.Argument.IsFalse(codecParameters.IsDisposed,
                                nameof(codecParameters),
                                "Specified CodecParameters are disposed.");
        if (_decoderPickers == null)
        {
            yield break;
        }
        foreach (var picker in _decoderPickers)
        {
            if (picker == null)
            {
                continue;
            }
            var codecs = picker?.PickDecoderFor(codecParameters);
            if (codecs != null)
            {
                foreach (var codec in codecs)
                {
                    yield return codec;
                }
            }
        }
    }

    public override IEnumerable<Codec> PickDecoderFor(IInputMediaStream stream)
    {
        Verify.Argument.IsNotNull(stream);
        // Only the stream's codec parameters are checked for disposal; the stream itself is passed
        // on to each picker.
        Verify.Argument.IsFalse(stream.CodecParameters.IsDisposed,
                                nameof(stream),
                                "CodecParameters of the specified stream are disposed.");
        if (_decoderPickers == null)
        {
            yield break;
        }
        foreach (var picker in _decoderPickers)
        {
            if (picker == null)
            {
                continue;
            }
            var codecs = picker?.PickDecoderFor(stream);
            if (codecs != null)
            {
                foreach (var codec in codecs)
                {
                    yield return codec;
                }
            }
        }
    }
}
