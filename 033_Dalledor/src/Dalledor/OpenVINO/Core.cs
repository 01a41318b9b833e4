/*
 * Wraps a native ie_core pointer, exposes the available devices and loads networks onto a device
 * named either by string or by Device. Both LoadNetwork overloads check their arguments first and
 * then the core's own disposed state. They then obtain an sbyte* device name that stays valid only
 * while LoadNetworkCore runs. Disposal runs Dispose(true) once, suppresses finalization and then
 * sets IsDisposed; the finalizer runs Dispose(false).
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using Dalledor.OpenVINO.Native;


namespace Dalledor.OpenVINO
{
    public sealed unsafe partial class Core : IDisposable
    {
        private ie_core* _core;

        /// <summary>
        /// Native calls go through this so a null handle surfaces as ObjectDisposedException rather
        /// than a null dereference.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private unsafe ie_core* SafeGetPointer()
        {
            ie_core* pointer = _core;
            if (pointer == null)
                throw new ObjectDisposedException("Core");

            return pointer;
        }

        public IReadOnlyList<Device> AvailableDevices { get; }

        public ExecutableNetwork LoadNetwork(Network network, string deviceName, IReadOnlyDictionary<string, string> configuration = null)
        {
            Verify.Argument.IsNotNull(network, nameof(network));
            Verify.Argument.IsNotNull(deviceName, nameof(deviceName));
            Verify.Argument.IsFalse(network.IsDisposed, nameof(network), "Specified network is disposed.");
            Verify.State.IsNotDisposed(this, IsDisposed);

            // The native name buffer is released when the using block ends, after LoadNetworkCore
            // has returned.
            using (var name = new StringHelper(deviceName))
            {
                return LoadNetworkCore(network, (sbyte*)name, configuration);
            }
        }

        public ExecutableNetwork LoadNetwork(Network network, Device device, IReadOnlyDictionary<string, string> configuration = null)
        {
            Verify.Argument.IsNotNull(network, nameof(network));
            Verify.Argument.IsNotNull(device, nameof(device));
            Verify.Argument.IsFalse(network.IsDisposed, nameof(network), "Specified network is disposed.");
            Verify.State.IsNotDisposed(this, IsDisposed);

            // Pins the device's stored NativeName array so its address cannot move during the
            // native call.
            fixed (sbyte* name = device.NativeName)
            {
                return LoadNetworkCore(network, name, configuration);
            }
        }

        ~Core()
        {
            Dispose(false);
        }

        public bool IsDisposed { get; private set; }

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
}
