namespace Dalledor.Controls;

/// <summary>
/// Represents the types of themes supported by the TabStrip.
/// </summary>
public enum ThemeTypes
{
    /// <summary>
    /// WindowsXP is zero, the value of an unset theme field.
    /// </summary>
    WindowsXP,
    Office2000,
    Office2003,
}
