namespace Dalledor.Controls;

/// <summary>
/// Determines the part of the tabstrip that was clicked.
/// </summary>
public enum HitTestResult
{
    CloseButton,
    MenuGlyph,
    TabItem,
    /// <summary>
    /// None is the last member, not zero. default(HitTestResult) is CloseButton.
    /// </summary>
    None,
}
