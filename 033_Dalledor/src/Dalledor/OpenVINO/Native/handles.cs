namespace Dalledor.OpenVINO.Native;

// Opaque handles of the inference engine C API: the engine allocates them and the bindings only
// pass their addresses back to it.

internal struct ie_core
{
}

internal struct ie_network
{
}

internal struct ie_executable
{
}

internal struct ie_infer_request
{
}

internal struct ie_blob
{
}
