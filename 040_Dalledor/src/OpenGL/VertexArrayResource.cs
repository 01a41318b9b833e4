/*
 * Allocates an OpenGL vertex array name, throwing when Gl.GenVertexArray returns 0, and deletes it
 * again in Free.
 */
using System;

namespace Dalledor.OpenGL
{
  [CLSCompliant(false)]
  public class VertexArrayResource : Resource<uint>
  {
    protected override uint Allocate()
    {
      var buffer = Gl.GenVertexArray();
      if (buffer == 0)
      {
        throw new Exception("glGenVertexArrays() failed.");
      }

      return buffer;
    }

    protected override void Free(uint resource)
    {
      Gl.DeleteVertexArray(resource);
    }
  }
}
