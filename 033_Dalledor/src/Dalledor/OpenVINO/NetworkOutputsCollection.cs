/*
 * A read-only list of a network's outputs that also supports lookup by name. Indexing and
 * enumeration follow the array order. The name indexer throws KeyNotFoundException for an unknown
 * name, while TryGet returns false instead.
 */
using System.Collections;
using System.Collections.Generic;

namespace Dalledor.OpenVINO
{
    public sealed unsafe partial class NetworkOutputsCollection : IReadOnlyList<NetworkOutput>
    {
        private readonly Dictionary<string, NetworkOutput> _map;

        private readonly NetworkOutput[] _outputs;
        
        private Network Network { get; }

        public int Count => _outputs.Length;

        public NetworkOutput this[int index] => _outputs[index];
        public NetworkOutput this[string name] => _map[name];

        public bool TryGet(string name, out NetworkOutput output) => _map.TryGetValue(name, out output);

        public IEnumerator<NetworkOutput> GetEnumerator() => ((IEnumerable<NetworkOutput>)_outputs).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => _outputs.GetEnumerator();
    }
}
