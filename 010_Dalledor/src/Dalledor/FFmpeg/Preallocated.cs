/*
 * Per-type holder for a shared empty array; the private constructor prevents instances.
 */
using System;

namespace Dalledor.FFmpeg
{
    internal sealed class Preallocated<T>
    {
        private Preallocated()
        { }

        public static readonly T[] EmptyArray = Array.Empty<T>();
    }
}
