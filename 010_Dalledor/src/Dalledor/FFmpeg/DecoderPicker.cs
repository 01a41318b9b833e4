/*
 * Base for decoder pickers, which return candidate decoders for a codec, plus factory members for
 * common pickers. The stream and codec-parameter overloads check their input and narrow it to a
 * codec ID, so a subclass only has to implement the codec-ID overload. Family reuses the shared
 * cuvid and qsv instances and builds a new family picker for any other name.
 */
using System;
using System.Collections.Generic;

namespace Dalledor.FFmpeg;

public abstract class DecoderPicker : IDecoderPicker
{
    public static IDecoderPicker Default { get; } = new DefaultDecoderPicker();
    public static IDecoderPicker Null { get; } = new NullDecoderPicker();
    public static IDecoderPicker Cuvid { get; } = new FamilyDecoderPicker("cuvid");
    public static IDecoderPicker QSV { get; } = new FamilyDecoderPicker("qsv");

    public static IDecoderPicker Family(string familyName)
    {
        if (familyName == null)
            throw new ArgumentNullException(nameof(familyName));

        switch (familyName)
        {
            case "cuvid":
                return Cuvid;

            case "qsv":
                return QSV;

            default:
                return new FamilyDecoderPicker(familyName);
        }
    }

    public static IDecoderPicker Single(Codec decoder)
    {
        Verify.Argument.IsNotNull(decoder, nameof(decoder));
        Verify.Argument.IsTrue(decoder.IsDecoder, nameof(decoder), "Specified codec is not a decoder.");

        return new SingleDecoderPicker(decoder);
    }

    /// <summary>
    /// Degenerate inputs skip the composite: no pickers gives Null, and a single picker is returned
    /// as is, with Null standing in for a null entry.
    /// </summary>
    public static IDecoderPicker Sequence(params IDecoderPicker[] decoderPickers)
    {
        if (decoderPickers == null || decoderPickers.Length == 0)
            return Null;

        if (decoderPickers.Length == 1)
            return decoderPickers[0] ?? Null;

        return new CompositeDecoderPicker(decoderPickers);
    }

    public abstract IEnumerable<Codec> PickDecoderFor(CodecID codecID);

    public virtual IEnumerable<Codec> PickDecoderFor(CodecParameters codecParameters)
    {
        Verify.Argument.IsNotNull(codecParameters, nameof(codecParameters));
        Verify.Argument.IsFalse(codecParameters.IsDisposed, nameof(codecParameters), "Specified CodecParameters are disposed.");

        return PickDecoderFor(codecParameters.CodecID);
    }

    public virtual IEnumerable<Codec> PickDecoderFor(IInputMediaStream stream)
    {
        Verify.Argument.IsNotNull(stream, nameof(stream));
        Verify.Argument.IsFalse(stream.CodecParameters.IsDisposed, nameof(stream), "CodecParameters of the specified stream are disposed.");

        return PickDecoderFor(stream.CodecParameters);
    }
}
