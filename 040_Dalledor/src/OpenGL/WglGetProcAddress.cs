/*
 * Resolves OpenGL function entry points by name through wglGetProcAddress in opengl32.dll, behind
 * IGetProcAddress with one shared instance; the result is a raw function pointer.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace Dalledor.OpenGL
{
  internal sealed class WglGetProcAddress : IGetProcAddress
  {
    public static WglGetProcAddress Instance { get; } = new WglGetProcAddress();

    public IntPtr GetProcAddress(string function)
    {
      return wglGetProcAddress(function);
    }

    [DllImport("opengl32.dll", EntryPoint = "wglGetProcAddress")]
    [SuppressUnmanagedCodeSecurity]
    private static extern IntPtr wglGetProcAddress(string name);
  }
}
