namespace Dalledor.FFmpeg;

/// <summary>
/// Creates an object.
/// </summary>
public interface IFactory<out T>
{
    T Create();
}
