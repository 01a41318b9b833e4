/*
 * Keeps the outputs both in their original order and in an ordinal, case-sensitive map by name.
 */
using System;
using System.Collections.Generic;

namespace Dalledor.OpenVINO
{
    public sealed partial class NetworkOutputsCollection
    {
        internal NetworkOutputsCollection(Network network, NetworkOutput[] outputs)
        {
            Network = network;
            _outputs = outputs;
            _map = new Dictionary<string, NetworkOutput>(outputs.Length, StringComparer.Ordinal);
            foreach (var output in outputs)
                _map[output.Name] = output;
        }
    }
}
