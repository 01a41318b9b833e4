/*
 * Enumerates HardwareDeviceType values through a nested struct enumerator. The public
 * GetEnumerator returns that struct, so foreach over the concrete type avoids boxing, while both
 * interface implementations box it. Each call creates a fresh enumerator. Reset sets Current back
 * to None and clears the completed flag, so the same enumerator can run again.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace Dalledor.FFmpeg {
    // i-nb: this sequence exists since i don't want to expose hwdevice.h to SourceFilter and VOut namespaces
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed partial class SupportedHardwareDeviceTypesSequence : IEnumerable<HardwareDeviceType> {
        IEnumerator<HardwareDeviceType>
            IEnumerable<HardwareDeviceType>.GetEnumerator() {
            return GetEnumerator();
        }

        IEnumerator
            IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }

        public Enumerator GetEnumerator() {
            return new Enumerator();
        }

        public partial struct Enumerator : IEnumerator<HardwareDeviceType> {
            private bool _completed;

            public HardwareDeviceType Current { get; private set; }

            object
                IEnumerator.Current => Current;

            public void Reset() {
                Current = HardwareDeviceType.None;
                _completed = false;
            }

            public void Dispose() { }
        }
    }
}
