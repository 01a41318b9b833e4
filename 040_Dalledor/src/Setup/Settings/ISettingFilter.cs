/*
 * Predicate over named parameters that returns a bool for each one tested.
 */
namespace Dalledor.Setup.Settings {
    public interface ISettingFilter {
        bool Filter(INamedParameter setting);
    }
}
