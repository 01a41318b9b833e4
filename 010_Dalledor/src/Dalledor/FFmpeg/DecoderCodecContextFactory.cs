/*
 * Creates and opens decoder codec contexts for input streams, using an IDecoderPicker to list
 * candidate decoders in order. OpenDecoderFor tries each candidate in turn and returns the first
 * context that opens, while CanOpenDecoderFor only checks that a suitable candidate exists. The
 * protected virtual steps let subclasses change how parameters are copied and which open options
 * are used.
 */
using System;

namespace Dalledor.FFmpeg;

public class DecoderCodecContextFactory :
    IDecoderCodecContextFactory
{
    protected IDecoderPicker DecoderPicker { get; }

    /// <summary>
    /// Without a picker argument the library's default decoder lookup is used.
    /// </summary>
    public DecoderCodecContextFactory()
    {
        this.DecoderPicker = Dalledor.FFmpeg.DecoderPicker.Default;
    }

    public DecoderCodecContextFactory(IDecoderPicker decoderPicker)
    {
        Verify.Argument.IsNotNull(decoderPicker, nameof(decoderPicker));

        this.DecoderPicker = decoderPicker;
    }

    protected virtual void ApplyParameters(IInputMediaStream stream, DecoderCodecContext decoderContext)
    {
        Verify.Argument.IsNotNull(stream, nameof(stream));
        Verify.Argument.IsNotNull(decoderContext, nameof(decoderContext));

        stream.CodecParameters.CopyTo(decoderContext);
    }

    protected virtual DecoderCodecContextOpenOptions GetOpenOptionsFor(IInputMediaStream stream, Codec decoder)
    {
        Verify.Argument.IsNotNull(stream, nameof(stream));
        Verify.Argument.IsNotNull(decoder, nameof(decoder));

        return new DecoderCodecContextOpenOptions
        {
            Codec = decoder,
            TimeBase = stream.TimeBase
        };
    }

    /// <summary>
    /// Builds one context from the stream's codec parameters and opens it with the given codec and
    /// the stream's time base; a context that fails any step is disposed before the exception
    /// propagates.
    /// </summary>
    protected virtual DecoderCodecContext OpenDecoderFor(IInputMediaStream stream, Codec decoder)
    {
        Verify.Argument.IsNotNull(stream, nameof(stream));
        Verify.Argument.IsNotNull(decoder, nameof(decoder));

        var decoderContext = new DecoderCodecContext(decoder);

        try
        {
            this.ApplyParameters(stream, decoderContext);

            var options = this.GetOpenOptionsFor(stream, decoder);
            decoderContext.Open(options);
        }
        catch
        {
            decoderContext.Dispose();

            throw;
        }

        return decoderContext;
    }

    /// <summary>
    /// Returns true when any listed candidate is a decoder whose ID matches the stream's codec.
    /// Null, non-decoder and mismatched candidates are skipped rather than thrown on, and nothing
    /// is opened, so a true result does not mean opening will succeed.
    /// </summary>
    public virtual bool CanOpenDecoderFor(IInputMediaStream stream)
    {
        var codecParameters = stream?.CodecParameters;
        if (codecParameters == null || codecParameters.IsDisposed)
            return false;

        var decoders = this.DecoderPicker.PickDecoderFor(stream);
        if (decoders == null)
            return false;

        foreach (var decoder in decoders)
        {
            if (decoder == null)
                continue;
            if (!decoder.IsDecoder)
                continue;
            if (decoder.ID != stream.CodecParameters.CodecID)
                continue;

            return true;
        }

        return false;
    }

    /// <summary>
    /// Unlike CanOpenDecoderFor, a non-decoder or mismatched candidate throws
    /// InvalidOperationException here, because those checks sit outside the try. An open failure is
    /// swallowed and the next candidate tried.
    /// </summary>
    public virtual DecoderCodecContext OpenDecoderFor(IInputMediaStream stream)
    {
        Verify.Argument.IsNotNull(stream, nameof(stream));

        var anyDecoderFound = false;

        var decoders = this.DecoderPicker.PickDecoderFor(stream);
        if (decoders != null)
        {
            foreach (var decoder in decoders)
            {
                if (decoder == null)
                    continue;

                if (!decoder.IsDecoder)
                    throw new InvalidOperationException("Specified codec is not a decoder.");

                if (decoder.ID != stream.CodecParameters.CodecID)
                    throw new InvalidOperationException("Specified codec does not match stream codec.");

                try
                {
                    anyDecoderFound = true;
                    return this.OpenDecoderFor(stream, decoder);
                }
                catch
                {
                }
            }
        }

        // The message tells apart "no usable candidate reached the open step" from "every
        // candidate that was tried failed to open".
        var exceptionMessage =
            anyDecoderFound ?
                "Unable to create decoder context for the specified stream." :
                "Unable to find decoder for the specified stream.";
        throw new NotSupportedException(exceptionMessage);
    }
}
