/*
 * Routes a stream or its codec parameters to one of six pickers chosen by the media type, each of
 * which may be left null. Media types outside video, audio, subtitle, data and attachment go to
 * Unknown. The parameterless lookup is not supported, and this class adds no routing for a bare
 * codec ID.
 */
using System;

namespace Dalledor.FFmpeg;

public class MediaTypeDecoderPicker :
    RedirectingDecoderPicker
{
    public MediaTypeDecoderPicker(
        IDecoderPicker? video = null,
        IDecoderPicker? audio = null,
        IDecoderPicker? subtitle = null,
        IDecoderPicker? data = null,
        IDecoderPicker? attachment = null,
        IDecoderPicker? unknown = null)
    {
        this.Video = video;
        this.Audio = audio;
        this.Subtitle = subtitle;
        this.Data = data;
        this.Attachment = attachment;
        this.Unknown = unknown;
    }

    public IDecoderPicker? Video { get; }
    public IDecoderPicker? Audio { get; }
    public IDecoderPicker? Subtitle { get; }
    public IDecoderPicker? Data { get; }
    public IDecoderPicker? Attachment { get; }
    public IDecoderPicker? Unknown { get; }

    private IDecoderPicker? GetDecoderPicker(MediaType mediaType)
    {
        switch (mediaType)
        {
            case MediaType.Video:
                return this.Video;

            case MediaType.Audio:
                return this.Audio;

            case MediaType.Subtitle:
                return this.Subtitle;

            case MediaType.Data:
                return this.Data;

            case MediaType.Attachment:
                return this.Attachment;

            default:
                return this.Unknown;
        }
    }

    /// <summary>
    /// Routing here needs a media type, so a lookup without a codec ID, parameters or stream is
    /// refused.
    /// </summary>
    protected override IDecoderPicker? GetDecoderPicker() =>
        throw new NotSupportedException();

    protected override IDecoderPicker? GetDecoderPicker(CodecParameters codecParameters) =>
        this.GetDecoderPicker(codecParameters.MediaType);

    /// <summary>
    /// The stream's own codec parameters decide the media type, so this gives the same result as
    /// the parameter overload.
    /// </summary>
    protected override IDecoderPicker? GetDecoderPicker(IInputMediaStream stream) =>
        this.GetDecoderPicker(stream.CodecParameters.MediaType);
}
