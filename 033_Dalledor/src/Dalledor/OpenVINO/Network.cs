/*
 * Wraps a read network and, in its constructor, copies the names of all inputs and outputs into
 * managed objects, freeing each native name right after. Outputs are also indexed by name in
 * NetworkOutputsCollection, and each output keeps a reference back to this network. The native
 * handle is what Core passes to the engine when loading the network to a device.
 */
using System;
using System.Collections.Generic;
using Dalledor.OpenVINO.Native;

namespace Dalledor.OpenVINO
{
    /// <summary>
    /// A network read by <see cref="Core.ReadNetwork"/>, before it is loaded to a device.
    /// </summary>
    public sealed unsafe class Network : IDisposable
    {
        private ie_network* _network;

        internal Network(ie_network* network)
        {
            // Stored before the queries below, so if one of them throws the finalizer still frees
            // the handle.
            _network = network;

            // The same variable later receives the output count.
            nuint count;
            Status.Check(inference_engine_c_api.ie_network_get_inputs_number(network, &count), "ie_network_get_inputs_number");
            var inputs = new NetworkInput[(int)count];
            for (int i = 0; i < inputs.Length; i++)
            {
                sbyte* name = null;
                Status.Check(inference_engine_c_api.ie_network_get_input_name(network, (nuint)i, &name), "ie_network_get_input_name");
                inputs[i] = new NetworkInput(i, name);
                // The native name is freed here, so NetworkInput must keep its own copies, made in
                // its constructor.
                inference_engine_c_api.ie_network_name_free(&name);
            }
            Inputs = inputs;

            Status.Check(inference_engine_c_api.ie_network_get_outputs_number(network, &count), "ie_network_get_outputs_number");
            var outputs = new NetworkOutput[(int)count];
            for (int i = 0; i < outputs.Length; i++)
            {
                sbyte* name = null;
                Status.Check(inference_engine_c_api.ie_network_get_output_name(network, (nuint)i, &name), "ie_network_get_output_name");
                outputs[i] = new NetworkOutput(this, i, name);
                inference_engine_c_api.ie_network_name_free(&name);
            }
            Outputs = new NetworkOutputsCollection(this, outputs);
        }

        /// <summary>
        /// Used by Core when loading the network; after Dispose it is null.
        /// </summary>
        internal ie_network* Pointer => _network;

        public IReadOnlyList<NetworkInput> Inputs { get; }

        public NetworkOutputsCollection Outputs { get; }

        ~Network()
        {
            Dispose(false);
        }

        public bool IsDisposed { get; private set; }

        private void Dispose(bool disposing)
        {
            if (_network != null)
            {
                ie_network* network = _network;
                inference_engine_c_api.ie_network_free(&network);
                _network = null;
            }
        }

        public void Dispose()
        {
            if (!IsDisposed)
            {
                Dispose(true);
                GC.SuppressFinalize(this);
                IsDisposed = true;
            }
        }
    }

    /// <summary>
    /// Name of one network input, kept both as a managed string and as a null-terminated copy for
    /// native calls.
    /// </summary>
    public sealed unsafe class NetworkInput
    {
        internal NetworkInput(int index, sbyte* name)
        {
            Index = index;
            Name = Utility.AsManagedString(name);
            // A second copy, in native form, so native calls get the name without converting the
            // managed string again.
            NativeName = Utility.MakeManaged(name);
        }

        public int Index { get; }
        public string Name { get; }

        internal sbyte[] NativeName { get; }

        public override string ToString() => Name;
    }
}
