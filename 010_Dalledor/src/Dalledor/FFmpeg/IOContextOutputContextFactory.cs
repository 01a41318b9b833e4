/*
 * Factory that wraps one existing IOContext in a new OutputContext on each Create call. The IO
 * context is checked for null and disposal only at construction, and the options may be null.
 */
namespace Dalledor.FFmpeg;

public class IOContextOutputContextFactory : IFactory<OutputContext>
{
    private readonly IOContext _ioContext;
    private readonly OutputContextOptions _options;

    public IOContextOutputContextFactory(IOContext ioContext, OutputContextOptions options = null)
    {
        Verify.Argument.IsNotNull(ioContext, nameof(ioContext));
        Verify.Argument.IsFalse(ioContext.IsDisposed, nameof(ioContext), "Specified IO context is disposed.");

        _ioContext = ioContext;
        _options = options;
    }

    public OutputContext Create()
    {
        return new OutputContext(_ioContext, _options);
    }
}
