using System;

namespace Dalledor.OpenGL
{
    /// <summary>
    /// Gives the source text of a shader (see <see cref="AssemblyResourceShaderSourceProvider"/>).
    /// </summary>
    public interface IShaderSourceProvider
    {
        string[] GetShaderSource();
    }

    /// <summary>
    /// Finds the address of an OpenGL entry point by name; <see cref="IntPtr.Zero"/> when it is not there.
    /// </summary>
    internal interface IGetProcAddress
    {
        IntPtr GetProcAddress(string function);
    }
}
