/*
 * Factory that creates an OutputContext over one writable stream on each Create call, using
 * options fixed at construction. The stream is checked for null and writability only in the
 * constructors.
 */
using System.IO;

namespace Dalledor.FFmpeg;

public class StreamOutputContextFactory : IFactory<OutputContext>
{
    private readonly Stream _stream;
    private readonly bool _leaveOpen;
    private readonly OutputContextOptions _options;

    /// <summary>
    /// This overload always sets _leaveOpen to true.
    /// </summary>
    public StreamOutputContextFactory(Stream stream, OutputContextOptions options = null)
    {
        Verify.Argument.IsNotNull(stream, nameof(stream));
        Verify.Argument.IsTrue(stream.CanWrite, nameof(stream), "Writable stream is required.");

        _stream = stream;
        _leaveOpen = true;
        _options = options;
    }

    /// <summary>
    /// The caller's leaveOpen choice is handed to every OutputContext this factory creates.
    /// </summary>
    public StreamOutputContextFactory(Stream stream, bool leaveOpen, OutputContextOptions options = null)
    {
        Verify.Argument.IsNotNull(stream, nameof(stream));
        Verify.Argument.IsTrue(stream.CanWrite, nameof(stream), "Writable stream is required.");

        _stream = stream;
        _leaveOpen = leaveOpen;
        _options = options;
    }

    public OutputContext Create()
    {
        return new OutputContext(_stream, _leaveOpen, _options);
    }
}
