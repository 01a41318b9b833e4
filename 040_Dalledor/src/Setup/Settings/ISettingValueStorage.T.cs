/*
 * Typed storage that adds a T Value property over the untyped getter and setter.
 */
namespace Dalledor.Setup.Settings {
    public interface ISettingValueStorage<T>: ISettingValueStorage {
        new T Value { get; set; }
    }
}
