/*
 * Creates and frees the native inference engine, lists its devices, reads networks from memory and
 * loads them onto a device. Every native call's status goes through Status.Check, so a failure
 * surfaces as an exception naming the call. Each native allocation is released in a finally block:
 * the device list, each device's versions, the temporary weights blob and the configuration list.
 * A Network from ReadNetwork is the input of LoadNetworkCore, which gives the ExecutableNetwork
 * that creates infer requests.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Dalledor.OpenVINO.Native;

namespace Dalledor.OpenVINO
{
    public sealed unsafe partial class Core
    {
        /// <summary>
        /// Creates the engine with its default plugins and lists the devices it finds.
        /// </summary>
        public Core()
        {
            ie_core* core = null;
            // The empty string is passed as the plugin configuration path; the native copy lives
            // only for the create call.
            using (var xml = new StringHelper(string.Empty))
                Status.Check(inference_engine_c_api.ie_core_create((sbyte*)xml, &core), "ie_core_create");
            // The handle is stored before the device query so that the catch below can free it
            // through Dispose when the query throws.
            _core = core;

            try
            {
                AvailableDevices = GetAvailableDevices(core);
            }
            catch
            {
                Dispose(true);
                throw;
            }
        }

        private static IReadOnlyList<Device> GetAvailableDevices(ie_core* core)
        {
            ie_available_devices devices = default;
            Status.Check(inference_engine_c_api.ie_core_get_available_devices(core, &devices), "ie_core_get_available_devices");
            try
            {
                // Device copies what it needs from the versions during construction, because those
                // versions are freed right after it.
                var result = new Device[(int)devices.num_devices];
                for (int i = 0; i < result.Length; i++)
                {
                    ie_core_versions versions = default;
                    Status.Check(inference_engine_c_api.ie_core_get_versions(core, devices.devices[i], &versions), "ie_core_get_versions");
                    try
                    {
                        result[i] = new Device(devices.devices[i], &versions);
                    }
                    finally
                    {
                        inference_engine_c_api.ie_core_versions_free(&versions);
                    }
                }
                return result;
            }
            finally
            {
                // The device list is freed on success and on failure alike, after every Device has
                // been built from it.
                inference_engine_c_api.ie_core_available_devices_free(&devices);
            }
        }

        /// <summary>
        /// Reads a network from its IR description (XML) and weights held in memory.
        /// </summary>
        public Network ReadNetwork(byte[] model, byte[] weights)
        {
            Verify.Argument.IsNotNull(model, nameof(model));
            Verify.Argument.IsNotNull(weights, nameof(weights));
            Verify.State.IsNotDisposed(this, IsDisposed);

            ie_core* core = SafeGetPointer();
            // Both arrays stay pinned while native code reads them; the weights blob below points
            // into the pinned array.
            fixed (byte* modelPtr = model)
            fixed (byte* weightsPtr = weights)
            {
                // The weights are described as a one-dimensional U8 tensor of weights.Length
                // bytes, the raw weight file as a byte vector.
                var desc = new tensor_desc
                {
                    layout = layout_e.C,
                    precision = precision_e.U8,
                    dims = Utility.GetDimensions(new[] { weights.Length })
                };
                ie_blob* blob = null;
                Status.Check(inference_engine_c_api.ie_blob_make_memory_from_preallocated(&desc, weightsPtr, (nuint)weights.Length, &blob), "ie_blob_make_memory_from_preallocated");
                try
                {
                    ie_network* network = null;
                    Status.Check(inference_engine_c_api.ie_core_read_network_from_memory(core, modelPtr, (nuint)model.Length, blob, &network), "ie_core_read_network_from_memory");
                    return new Network(network);
                }
                finally
                {
                    // Freed still inside the fixed block, so the blob never outlives the pin on
                    // the weights array; the network itself is returned in its own wrapper.
                    inference_engine_c_api.ie_blob_free(&blob);
                }
            }
        }

        private ExecutableNetwork LoadNetworkCore(Network network, sbyte* deviceName, IReadOnlyDictionary<string, string> configuration)
        {
            ie_core* core = SafeGetPointer();
            ie_config* config = null;
            try
            {
                // With no configuration the list stays null and is passed as such to the load
                // call.
                if (configuration != null)
                {
                    foreach (var pair in configuration)
                    {
                        var entry = (ie_config*)Marshal.AllocHGlobal(sizeof(ie_config));
                        entry->name = (sbyte*)Marshal.StringToHGlobalAnsi(pair.Key);
                        entry->value = (sbyte*)Marshal.StringToHGlobalAnsi(pair.Value);
                        // Each entry is put in front of the list, so it ends in the reverse of the
                        // dictionary's enumeration order: keys a then b give b -> a.
                        entry->next = config;
                        config = entry;
                    }
                }

                ie_executable* executable = null;
                Status.Check(inference_engine_c_api.ie_core_load_network(core, network.Pointer, deviceName, config, &executable), "ie_core_load_network");
                return new ExecutableNetwork(executable);
            }
            finally
            {
                // Runs on success and on failure, so the native strings and entries built so far
                // are handed back to FreeConfig.
                Utility.FreeConfig(config);
            }
        }

        private void Dispose(bool disposing)
        {
            if (_core != null)
            {
                ie_core* core = _core;
                // Freed through the address of a local copy, then the field is cleared so a second
                // call does nothing.
                inference_engine_c_api.ie_core_free(&core);
                _core = null;
            }
        }
    }
}
