/*
 * One arrangement of a stencil's symbols over lines, with a polarity. The constructor flattens the
 * lines into a single Symbols array, line by line in list order. Symbol positions in PlateStencil
 * are indices into this flattened array.
 */
using System.Linq;
using Dalledor;
using Dalledor.Verify;

namespace Recar2.Algorithms;

public sealed class StencilSymbolLayout
{
    public StencilSymbolLayout(StencilPolarity polarity, IReadOnlyList<StencilLine> lines)
    {
        Argument.IsNotNull(lines, nameof(lines));

        Polarity = polarity;
        Lines = lines;
        Symbols = GetSymbols(lines);
    }

    public StencilPolarity Polarity { get; }

    [NotNull]
    public IReadOnlyList<StencilLine> Lines { get; }

    [NotNull]
    public StencilSymbol[] Symbols { get; }

    private static StencilSymbol[] GetSymbols(IReadOnlyList<StencilLine> lines)
    {
        if (lines.Count == 1)
            return lines[0].Symbols.ToArray();

        // Lines of 6 and 3 symbols give a 9-element array, in which the second line starts at
        // index 6. An empty line list gives an empty array.
        int totalSymbolsCount = lines.Sum(l => l.Symbols.Count);
        int i = 0;
        var symbols = new StencilSymbol[totalSymbolsCount];
        foreach (var line in lines)
        foreach (var symbol in line.Symbols)
            symbols[i++] = symbol;

        return symbols;
    }
}
