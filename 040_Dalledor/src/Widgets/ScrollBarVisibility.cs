/*
 * Scroll bar display policy: automatic, always shown or never shown.
 */
namespace Dalledor.Widgets {
    public enum ScrollBarVisibility {
        Auto,
        Always,
        Never
    }
}
