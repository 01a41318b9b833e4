/*
 * Two tracker drawing modes, with Normal at zero and Fast at one.
 */
namespace Dalledor.Imaging
{
  public enum TrackerDrawMode
  {
    Normal,
    Fast,
  }
}
