/*
 * Represents one network output by index and name. The name is kept twice: as a managed string for
 * callers, and as a null-terminated byte copy that can be passed back to native calls.
 * SafeGetPointer throws ObjectDisposedException once the owning network's pointer is null.
 */
using System;
using Dalledor.OpenVINO.Native;

namespace Dalledor.OpenVINO
{
    public sealed unsafe class NetworkOutput
    {
        internal NetworkOutput(Network network, int index, sbyte* name)
        {
            Network = network;
            Index   = index;
            Name    = Utility.AsManagedString(name);

            NativeName = Utility.MakeManaged(name);
        }

        private Network Network { get; }

        public int Index { get; }
        public string Name { get; }

        internal sbyte[] NativeName { get; }

        private ie_network* SafeGetPointer()
        {
            ie_network* networkInternal = Network.Pointer;
            if (networkInternal == null) throw new ObjectDisposedException(typeof(Network).Name);
            return networkInternal;
        }

        public override string ToString() => Name;
    }
}
