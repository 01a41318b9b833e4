/*
 * Factory that opens an InputContext over one readable stream each time Create is called. It
 * passes the options, progress reporter and cancellation token fixed at construction. The stream
 * is checked for null and readability only in the constructors, so every Create call reuses the
 * same stream and token.
 */
using System;
using System.IO;
using System.Threading;

namespace Dalledor.FFmpeg;

public class StreamInputContextFactory : IFactory<InputContext>
{
    private readonly Stream _stream;
    private readonly bool _leaveOpen;
    private readonly InputContextOptions _options;
    private readonly IProgress<InputContextOpenProgress> _progress;
    private readonly CancellationToken _cancellationToken;

    /// <summary>
    /// This overload sets _leaveOpen to true instead of taking it from the caller.
    /// </summary>
    public StreamInputContextFactory(Stream stream, InputContextOptions options = null,
        IProgress<InputContextOpenProgress> progress = null, CancellationToken cancellationToken = default)
    {
        Verify.Argument.IsNotNull(stream, nameof(stream));
        Verify.Argument.IsTrue(stream.CanRead, nameof(stream), "Readable stream is required.");

        _stream = stream;
        _leaveOpen = true;
        _options = options;
        _progress = progress;
        _cancellationToken = cancellationToken;
    }

    /// <summary>
    /// The caller's leaveOpen choice is passed unchanged to every InputContext.Open call.
    /// </summary>
    public StreamInputContextFactory(Stream stream, bool leaveOpen, InputContextOptions options = null,
        IProgress<InputContextOpenProgress> progress = null, CancellationToken cancellationToken = default)
    {
        Verify.Argument.IsNotNull(stream, nameof(stream));
        Verify.Argument.IsTrue(stream.CanRead, nameof(stream), "Readable stream is required.");

        _stream = stream;
        _leaveOpen = leaveOpen;
        _options = options;
        _progress = progress;
        _cancellationToken = cancellationToken;
    }

    /// <summary>
    /// Create is virtual so that subclasses can change how the context is opened.
    /// </summary>
    public virtual InputContext Create()
    {
        return InputContext.Open(_stream, _leaveOpen, _options, _progress, _cancellationToken);
    }
}
