namespace Dalledor.FFmpeg;

/// <summary>
/// Finds the wrapper of a native child object, or null where there is none.
/// </summary>
internal unsafe delegate IOptionsContainer? InstanceLookupDelegate(void* @object);
