/*
 * Holds a U, V texture coordinate and sends it to OpenGL through Gl.TexCoord2 when emitted.
 */
namespace Dalledor.OpenGL
{
  internal struct TexCoord
  {
    public TexCoord(float u, float v)
    {
      U = u;
      V = v;
    }

    public float U { get; }

    public float V { get; }

    public void Emit()
    {
      Gl.TexCoord2(U, V);
    }
  }
}
