/*
 * Exposes a matrix's dimensions both as a separate width and height and as a Size.
 */
using Dalledor.Primitives;

namespace Dalledor.IPL.Primitives;

public interface IMatrix
{
    int Width { get; }

    int Height { get; }

    Size Size { get; }
}
