namespace Recar2.Controls.Stencils;

/// <summary>
/// Layouts of the two-line Czech plate, named by their segment pattern; stored in
/// TwoLinesCzStencil.PlateType, where 0 means no layout.
/// </summary>
internal enum PlateTypeRef
{
    P19X9999 = 1,
    P192X9999 = 2
}
