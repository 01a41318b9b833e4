/*
 * Image sizing modes, in which Fit, StretchImage and CenterImageTakeUnusedSpace are aliases
 * sharing the values of Zoom, Stretch and Center.
 */
namespace Dalledor.Imaging
{
  public enum ImageSizeMode
  {
    AutoSize,
    Normal,
    Center,
    Stretch,
    Zoom,
    ZoomFill,
    Fit = Zoom,
    StretchImage = Stretch,
    CenterImageTakeUnusedSpace = Center,
  }
}
