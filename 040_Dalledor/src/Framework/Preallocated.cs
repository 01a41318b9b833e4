using System;

namespace Dalledor.Framework;

/// <summary>
/// Shared empty arrays, one per element type, so that no new empty array is allocated.
/// </summary>
public static class Preallocated<T>
{
    public static readonly T[] EmptyArray = Array.Empty<T>();
}
