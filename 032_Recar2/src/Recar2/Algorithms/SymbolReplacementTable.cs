/*
 * Maps a recognized symbol to its replacement and returns the symbol itself when the table has no
 * entry. The dictionary is kept as passed, so later changes to it show up here.
 */
using Dalledor.Verify;

namespace Recar2.Algorithms;

public sealed class SymbolReplacementTable
{
    private readonly Dictionary<string, string> _table;

    public SymbolReplacementTable(Dictionary<string, string> table)
    {
        Argument.IsNotNull(table, nameof(table));
        _table = table;
    }

    public string Replace(string symbol) => _table.TryGetValue(symbol, out string? replacement)
        ? replacement
        : symbol;
}
