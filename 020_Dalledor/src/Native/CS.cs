using System;
using System.Diagnostics.CodeAnalysis;

namespace Native
{
  /// <summary>
  /// Window class style bits; members may be combined with bitwise OR when registering a class.
  /// </summary>
  [SuppressMessage("Style", "RCS1178:Avoid Space Around Non-Unary Operator.", Justification = "<Pending>")]
  [SuppressMessage("StyleCop.CSharp.SpacingRules", "SA1025:CodeMustNotContainMultipleWhitespaceInARow", Justification = "<Pending>")]
  [SuppressMessage("StyleCop.CSharp.SpacingRules", "SA1002:SemicolonsMustBeSpacedCorrectly", Justification = "<Pending>")]
  [SuppressMessage("StyleCop.CSharp.SpacingRules", "SA1000:KeywordsMustBeSpacedCorrectly", Justification = "<Pending>")]
  [SuppressMessage("StyleCop.CSharp.SpacingRules", "SA1005:SingleLineCommentsMustBeginWithSingleSpace", Justification = "<Pending>")]
  [Flags]
  internal enum CS : int
  {
    // Aligns window's client area on byte boundary (in x direction).
    // This style affects the width of the window and its horizontal 
    // placement on the display.
    BYTEALIGNCLIENT = 0x1000,
    // Aligns window on byte boundary (in x direction). This style
    // affects the width of the window and its horizontal placement
    // on the display.
    BYTEALIGNWINDOW = 0x2000,
    // Allocates one device context to be shared by all windows in 
    // the class. Because window classes are process specific, it is
    // possible for multiple threads of an application to create a
    // window of the same class. It is also possible for the threads
    // to attempt to use the device context simultaneously. When this
    // happens, the system allows only one thread to successfully 
    // finish its drawing operation.
    CLASSDC = 0x0040,
    // Sends a double-click message to the window procedure when the
    // user double-clicks the mouse while the cursor is within a 
    // window belonging to the class.
    DBLCLKS = 0x0008,
    // Enables the drop shadow effect on a window.The effect is 
    // turned on and off through SPI_SETDROPSHADOW. Typically,
    // this is enabled for small, short-lived windows such as menus
    // to emphasize their Z order relationship to other windows.
    DROPSHADOW = 0x00020000,
    // Indicates that the window class is an application global class.
    // For more information, see Application Global Classes.
    GLOBALCLASS = 0x4000,
    // Redraws the entire window if a movement or size adjustment
    // changes the width of the client area.
    HREDRAW = 0x0002,
    // Disables Close on the window menu.
    NOCLOSE = 0x0200,
    // Allocates a unique device context for each window in the class.
    OWNDC = 0x0020,
    // Sets the clipping rectangle of the child window to that of the
    // parent window so that the child can draw on the parent.
    // A window with the CS_PARENTDC style bit receives a regular
    // device context from the system's cache of device contexts.
    // It does not give the child the parent's device context or device
    // context settings. Specifying CS_PARENTDC enhances an
    // application's performance.
    PARENTDC = 0x0080,
    // Saves, as a bitmap, the portion of the screen image obscured
    // by a window of this class. When the window is removed, the
    // system uses the saved bitmap to restore the screen image, 
    // including other windows that were obscured. Therefore, the
    // system does not send WM_PAINT screen messages to windows 
    // that were obscured if the memory used by the bitmap has not
    // been discarded and if other screen actions have not invalidated
    // the stored image.
    // This style is useful for small windows(for example, menus
    // or dialog boxes) that are displayed briefly and then removed
    // before other screen activity takes place. This style increases
    // the time required to display the window, because the system
    // must first allocate memory to store the bitmap.
    SAVEBITS = 0x800,
    // Redraws the entire window if a movement or size adjustment
    // changes the height of the client area.
    VREDRAW = 0x0001,
  }
}
