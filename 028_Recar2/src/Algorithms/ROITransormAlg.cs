namespace Recar2.Algorithms;

/// <summary>
/// Holds no state and does nothing in its constructor.
/// </summary>
public sealed class ROITransormAlg
{
  public ROITransormAlg()
  {
  }
}
