/*
 * Direction of a setting binding: pull, push or bidirectional.
 */
namespace Dalledor.Setup.Settings {
    public enum BindingDirection {
        Pull,
        Push,
        Bidirectional
    }
}
