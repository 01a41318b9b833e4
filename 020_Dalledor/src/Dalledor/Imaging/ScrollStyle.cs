/*
 * Four scroll input choices: wheel, buttons, both, or NoScroll (3).
 */
namespace Dalledor.Imaging
{
  public enum ScrollStyle
  {
    MouseWheel,
    MouseButtons,
    MouseWheelAndButtons,
    NoScroll,
  }
}
