namespace Dalledor.FFmpeg;

/// <summary>
/// A native object with options (an AVClass-based object) and its child objects.
/// </summary>
public interface IOptionsContainer
{
    Class? Class { get; }

    ObjectOptions Options { get; }

    ChildObjects Children { get; }
}
