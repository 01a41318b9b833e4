/*
 * One row of stencil symbols with its non-negative index. The list is checked for null and null
 * items, then stored as given.
 */
using Dalledor.Verify;

namespace Recar2.Algorithms;

[Serializable]
public sealed class StencilLine
{
    public StencilLine(int index, IReadOnlyList<StencilSymbol> symbols)
    {
        Argument.IsNotNegative(index, nameof(index));
        Argument.IsNotNull(symbols, nameof(symbols));
        Argument.HasNoNullItems(symbols, nameof(symbols));
        
        Index = index;
        Symbols = symbols;
    }

    public int Index { get; }

    public IReadOnlyList<StencilSymbol> Symbols { get; }
}
