/*
 * A plate's quadrangle corners, an estimate as a double, and its symbols.
 */
using System.Collections.Generic;

namespace CarControl.DataStorage
{
    public interface IPlateData : IQuadrangleCoordinates
    {
        double Estimate { get; }
        
        IReadOnlyList<ISymbol> Symbols { get; }
    }
}
