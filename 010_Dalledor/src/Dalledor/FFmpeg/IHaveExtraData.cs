namespace Dalledor.FFmpeg;

/// <summary>
/// Marks a wrapper by the role it plays in a pipeline; nothing is called through it.
/// </summary>
public interface IHaveExtraData
{
}
