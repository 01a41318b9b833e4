/*
 * A read-only list of plate stencils that keeps the input order for index access and a dictionary
 * for lookup by Id.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Dalledor;
using Dalledor.Primitives;

namespace Recar2.Models
{
    using Recar2.Algorithms; // inside the namespace, so its stencil types win over the older copies in namespace Recar2
    public sealed class PlateStencilDataCollection : IReadOnlyList<PlateStencilData>
    {
        public PlateStencilDataCollection(IEnumerable<PlateStencilData> stencils)
        {
            Verify.Argument.IsNotNull(stencils, nameof(stencils));
            
            _stencils = stencils.ToArray();
            // The source is enumerated a second time here, so it must yield the same items again.
            // ToDictionary throws if two stencils share an Id.
            _lookup = stencils.ToDictionary(s => s.Id);
        }

        public int Count => _stencils.Length;


        public PlateStencilData this[int index] => _stencils[index];

        /// <summary>
        /// The string indexer throws KeyNotFoundException for an unknown id, while TryGetStencil
        /// returns null instead.
        /// </summary>
        public PlateStencilData this[string id] => _lookup[id];

        public PlateStencilData TryGetStencil(string id)
        {
            _lookup.TryGetValue(id, out var result);
            return result;
        }

        public IEnumerator<PlateStencilData> GetEnumerator()
        {
            return ((IEnumerable<PlateStencilData>)_stencils).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _stencils.GetEnumerator();
        }

        private readonly PlateStencilData[] _stencils;
        private readonly Dictionary<string, PlateStencilData> _lookup;
    }
}
