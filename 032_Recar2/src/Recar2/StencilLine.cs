/*
 * One row of stencil cells with a non-negative Index; PlateStencilData joins the lines' symbols in
 * list order, not by Index.
 */
using System;
using System.Collections.Generic;
using Dalledor.Verify;

namespace Recar2
{
    [Serializable]
    public sealed class StencilLine
    {
        public StencilLine(int index, IReadOnlyList<StencilSymbol> symbols)
        {
            Argument.IsNotNegative(index, "index");
            Argument.IsNotNull(symbols, "symbols");

            Index = index;
            Symbols = symbols;
        }

        public int Index { get; }

        public IReadOnlyList<StencilSymbol> Symbols { get; }
    }
}
