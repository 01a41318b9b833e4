/*
 * Maps single characters to substitutes: with '0' mapped to 'O', Replace('0') gives 'O', an
 * unmapped 'X' comes back unchanged, and lookups are not chained.
 */
using System.Collections.Generic;
using Dalledor.Verify;

namespace Recar2
{
    public sealed class SymbolReplacementTable
    {
        private readonly Dictionary<char, char> _table;

        public SymbolReplacementTable(Dictionary<char, char> table)
        {
            Argument.IsNotNull(table, "table");
            _table = table;
        }

        public char Replace(char symbol)
        {
            char replacement;
            return _table.TryGetValue(symbol, out replacement) ? replacement : symbol;
        }
    }
}
