/*
 * Holds the pixel sizes shared by the setting controls, and derives from them the default, minimum
 * and maximum control sizes and the default label and modificator rectangles.
 */
namespace Dalledor.Setup.Controls;

using Dalledor.Setup.Settings;

/// <summary>
/// Внутренние константы для настройки UI.
/// </summary>
internal static class Internals {
    //
    // Размеры
    //
    public const int DefaultControlWidth = 363;
    public const int DefaultControlHeight = 21;
    public const int MinimumControlWidth = 0;
    public const int MinimumControlHeight = 21;
    public const int MaximumControlWidth = 1024;
    public const int MaximumControlHeight = 1024;
    public const int DefaultLabelWidth = 110;
    public const int MaximumLabelWidth = 181;
    public const int DefaultModificatorWidth = 253;

    public static readonly System.Drawing.Size DefaultControlSize = new System.Drawing.Size(DefaultControlWidth, DefaultControlHeight);
    public static readonly System.Drawing.Size MinimumControlSize = new System.Drawing.Size(MinimumControlWidth, MinimumControlHeight);
    public static readonly System.Drawing.Size MaximumControlSize = new System.Drawing.Size(MaximumControlWidth, MaximumControlHeight);
    public static readonly System.Drawing.Rectangle DefaultLabelBounds = new System.Drawing.Rectangle(0, 0, DefaultLabelWidth, DefaultControlHeight);
    /// <summary>
    /// Starts where the default label ends, at x = 110, and with width 253 ends at 110 + 253 = 363,
    /// the default control width, so the label and the modificator fill one row together.
    /// </summary>
    public static readonly System.Drawing.Rectangle DefaultModificatorBounds = new System.Drawing.Rectangle(DefaultLabelWidth, 0, DefaultModificatorWidth, DefaultControlHeight);
}
