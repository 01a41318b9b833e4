/*
 * Three buffering modes for setting controls: Inherit, ForceBuffered or ForceImmediate.
 */
using Dalledor.Setup.Controls;

namespace Dalledor.Setup.Settings {
    public enum ControlBufferMode {
        Inherit,
        ForceBuffered,
        ForceImmediate
    }
}
