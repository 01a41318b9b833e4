using Dalledor.Primitives;

namespace Recar2.Models
{
    using Recar2.Algorithms; // inside the namespace, so its stencil types win over the older copies in namespace Recar2
    /// <summary>
    /// Mutable template turned into an immutable StencilSymbol; each call builds a new symbol from
    /// the current values.
    /// </summary>
    internal sealed class StencilSymbolTemplate
    {
        public int? Order { get; set; }
        public bool Inverse { get; set; }
        public int LineIndex { get; set; }
        public int LinePosition { get; set; }
        public AlphabetGroup AlphabetGroup { get; set; }

        public RectangleD Bounded { get; set; }
        public RectangleD NeuronetBounded { get; set; }

        public StencilSymbol CreateSymbol()
        {
            return new StencilSymbol(LineIndex, LinePosition, Order, AlphabetGroup, Inverse, Bounded, NeuronetBounded);
        }
    }
}
