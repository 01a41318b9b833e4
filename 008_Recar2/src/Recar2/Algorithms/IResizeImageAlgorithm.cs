/*
 * Defines a contract that yields a sequence of ExtScale values from a
 * ResizeAlgorithm.ResizeContext.
 */
using System.Collections.Generic;

namespace Recar2.Algorithms;

public interface IResizeImageAlgorithm
{
    IEnumerable<ExtScale> GetScales(ResizeAlgorithm.ResizeContext resizeContext);
}
