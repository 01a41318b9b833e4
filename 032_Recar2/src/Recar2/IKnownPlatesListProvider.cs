/*
 * Supplies a read-only list of known plates with their stencils.
 */
using System.Collections.Generic;

namespace Recar2
{
    public interface IKnownPlatesListProvider
    {
        IReadOnlyList<KnownPlate> KnownPlates { get; }
    }
}
