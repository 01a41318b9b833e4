/*
 * Untyped value storage with a matching object getter and setter.
 */
namespace Dalledor.Setup.Settings {
    public interface ISettingValueStorage {
        object GetValue();
        void SetValue(object value);
    }
}
