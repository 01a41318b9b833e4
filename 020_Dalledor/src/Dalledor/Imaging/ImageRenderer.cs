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
    /// <summary>
    /// Left to the control: it takes GDI+ (the default branch of GetRenderer).
    /// </summary>
    Auto,
    Default = Auto,
    Gdi = GDI,
  }
}
