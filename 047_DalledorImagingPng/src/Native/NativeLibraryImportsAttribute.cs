/*
 * Declares a parameterless marker attribute, allowed once per class and inherited by derived
 * classes.
 */
namespace Dalledor.Imaging.Png.Native
{
    [System.AttributeUsage(System.AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
    internal sealed class NativeLibraryImportsAttribute
        : System.Attribute
    {
        public NativeLibraryImportsAttribute()
        {
        }
    }
}
