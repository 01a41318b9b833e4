/*
 * Two cache update modes for an image renderer, with Immediate as the zero default.
 */
namespace Dalledor.Imaging
{
  public enum ImageRendererCacheUpdateMode
  {
    Immediate,
    Lazy,
  }
}
