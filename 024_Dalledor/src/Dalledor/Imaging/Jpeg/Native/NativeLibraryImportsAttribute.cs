/*
 * Marker attribute without data, allowed once per class and inherited by subclasses; jpeglib
 * carries it.
 */
using System;

namespace Dalledor.Imaging.Jpeg.Native
{
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
    internal sealed class NativeLibraryImportsAttribute : Attribute
    {
        public NativeLibraryImportsAttribute()
        { }
    }
}
