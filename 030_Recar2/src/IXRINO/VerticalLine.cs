using System.Runtime.CompilerServices;

namespace Recar2.IXRINO
{
  /// <summary>
  /// Length counts both endpoints: Y1 = 10 and Y2 = 14 give 5. It is positive only while Y2 &gt;=
  /// Y1.
  /// </summary>
  public struct VerticalLine
  {
    /// <summary>X координата вертикальной линии.</summary>
    public readonly int X;

    /// <summary>Y координата нижней точки линии.</summary>
    public readonly int Y1;

    /// <summary>Y координата верхней точки линии.</summary>
    public readonly int Y2;

    /// <summary>Возвращает длину вертикальной линии</summary>
    public int Length => this.Y2 - this.Y1 + 1;

    public VerticalLine(int x, int y1, int y2)
    {
      this.X = x;
      this.Y1 = y1;
      this.Y2 = y2;
    }


    /// <summary>Returns a string that represents the current object.</summary>
    /// <returns>A string that represents the current object.</returns>
    /// <filterpriority>2</filterpriority>
    public override string ToString() => $"X = {X}, Y = [{Y1}, {Y2}]";
  }
}
