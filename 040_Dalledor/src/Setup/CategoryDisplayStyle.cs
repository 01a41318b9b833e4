/*
 * Two layouts for setting categories: group boxes or tabs.
 */
namespace Dalledor.Setup {
    public enum CategoryDisplayStyle {
        GroupBoxes,
        Tabs
    }
}
