namespace Dalledor.Diagnostics.Logs;

/// <summary>
/// Concrete implementation of <see cref="ILoggerFactory"/> interface.
/// </summary>
public sealed class DefaultLoggerFactory : ILoggerFactory
{
    public ILogger CreateLogger(string? name)
    {
        // A null name maps to the "root" logger.
        return new Logger(name ?? "root");
    }
}
