namespace Dalledor.FFmpeg;

/// <summary>
/// Gives the serial number that grows with every flush of a queue.
/// </summary>
public interface ISerialProvider
{
    int Serial { get; }
}
