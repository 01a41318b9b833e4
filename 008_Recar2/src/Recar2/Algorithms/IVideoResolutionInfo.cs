/*
 * Defines a contract that exposes a read-only integer Width and Height.
 */
namespace Recar2.Algorithms;

public interface IVideoResolutionInfo
{
    public int Width { get; }

    public int Height { get; }
}
