/*
 * Keeps one managed wrapper per native address, so repeated lookups of the same pointer return the
 * same object. Entries are keyed by the pointer value and nothing here removes them. Both lookups
 * use the factory given at construction. Under concurrent first access,
 * ConcurrentDictionary.GetOrAdd may run that factory more than once but stores only one result.
 */
using System;
using System.Collections.Concurrent;

namespace Dalledor.FFmpeg {
    // i-nb: This static class is created in order to prevent multiple managed wrappers created over similar native objects
    internal class StaticWrappersLookup<TNative, TManaged>
        where TNative : unmanaged
        where TManaged : class {
        private readonly ConcurrentDictionary<nint, TManaged> _lookup;
        private readonly Func<nint, TManaged> _factory;

        public StaticWrappersLookup(Func<nint, TManaged> factory) {
            Verify.Argument.IsNotNull(factory, nameof(factory));

            _lookup = new ConcurrentDictionary<nint, TManaged>();
            _factory = factory;
        }

        internal unsafe TManaged GetWrapper(TNative* pointer) {
            // A null pointer gives null without creating or caching anything.
            if (pointer == null) return null;

            return _lookup.GetOrAdd((IntPtr)pointer, _factory);
        }

        internal unsafe TManaged GetRequiredWrapper(TNative* pointer) {
            Verify.Argument.IsNotNull(pointer, nameof(pointer));

            var result = _lookup.GetOrAdd((IntPtr)pointer, _factory);
            // A null returned by the factory is cached like any other value, so later calls for
            // the same address land here again.
            if (result == null)
                throw new InvalidOperationException($"Failed to create '{typeof(TManaged).Name}' wrapper for '{typeof(TNative).Name}' @ {(IntPtr)pointer}");

            return result;
        }
    }
}
