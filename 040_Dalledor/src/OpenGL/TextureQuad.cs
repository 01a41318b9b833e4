/*
 * Holds four TexCoord values, set once in the constructor and read through LT, RT, RB and LB.
 */
namespace Dalledor.OpenGL
{
  internal struct TextureQuad
  {
    public TextureQuad(TexCoord lt, TexCoord rt, TexCoord rb, TexCoord lb)
    {
      LT = lt;
      RT = rt;
      RB = rb;
      LB = lb;
    }

    public TexCoord LT { get; }

    public TexCoord RT { get; }

    public TexCoord RB { get; }

    public TexCoord LB { get; }
  }
}
