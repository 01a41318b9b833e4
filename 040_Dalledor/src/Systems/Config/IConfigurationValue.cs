/*
 * Object that saves and loads its own state through a PropertyBag.
 */
namespace Dalledor.Systems.Config {
    public interface IConfigurationValue {
        void SaveState(PropertyBag propertyBag);
        void LoadState(PropertyBag propertyBag);
    }
}
