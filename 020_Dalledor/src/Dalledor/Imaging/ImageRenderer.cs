namespace Dalledor.Imaging
{
  /// <summary>
  /// Drawing back end choice; GDI and GDIPlus use different Windows drawing APIs.
  /// </summary>
  public enum ImageRenderer
  {
    GDI,
    GDIPlus,
    D3D,
  }
}
