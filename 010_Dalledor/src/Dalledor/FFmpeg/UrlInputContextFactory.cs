/*
 * Factory that opens an InputContext from a URL on each Create call, with options, progress and
 * cancellation token fixed at construction. The URL must be neither null nor whitespace. The
 * fields are protected and Create is virtual, so subclasses can override how the context is
 * opened.
 */
using System;
using System.Threading;

namespace Dalledor.FFmpeg;

public class UrlInputContextFactory : IFactory<InputContext>
{
    protected readonly InputContextOptions _options;
    protected readonly IProgress<InputContextOpenProgress> _progress;
    protected readonly CancellationToken _cancellationToken;

    public UrlInputContextFactory(string streamUrl, InputContextOptions options = null,
        IProgress<InputContextOpenProgress> progress = null, CancellationToken cancellationToken = default)
    {
        Verify.Argument.IsNeitherNullNorWhitespace(streamUrl, nameof(streamUrl));

        StreamUrl = streamUrl;
        _options = options;
        _progress = progress;
        _cancellationToken = cancellationToken;
    }

    public string StreamUrl { get; }

    public virtual InputContext Create()
    {
        return InputContext.Open(StreamUrl, _options, _progress, _cancellationToken);
    }
}
