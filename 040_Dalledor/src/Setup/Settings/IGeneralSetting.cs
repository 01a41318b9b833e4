/*
 * Untyped view of a setting. Values go in and out as Object, and ValueType names their type. The
 * Changed and ReadOnlyChanged events cover value and read-only updates, and Bind links this
 * setting to another. Settings save to and load from an object storage reader or writer, a
 * PropertyBag, or a named Configuration section. Each save and load form also has an overload that
 * takes serialization or deserialization flags.
 */
using System;

using Dalledor.Storage;
using Dalledor.Systems.Config;

namespace Dalledor.Setup.Settings {
    public interface IGeneralSetting : INamedParameter {
        event EventHandler ReadOnlyChanged;
        event EventHandler<ValueChangedEventArgs<Object>> Changed;

        /// <summary>
        /// The Bind overloads choose the link either by BindingDirection or by a TBinding type that
        /// implements ISettingBinding, with optional extra Object arguments. IsBoundTo checks for a
        /// link to a given setting, and Unbind removes it.
        /// </summary>
        void Bind(IGeneralSetting setting);
        void Bind(IGeneralSetting setting, BindingDirection direction);
        void Bind<TBinding>(IGeneralSetting setting, params Object[] args) where TBinding : ISettingBinding;
        void Bind<TBinding>(IGeneralSetting setting) where TBinding : ISettingBinding;
        bool IsBoundTo(IGeneralSetting setting);
        void Unbind(IGeneralSetting setting);

        bool ReadOnly { get; set; }

        void SetDefault();

        void SetValue(Object value);
        Object GetValue();
        Type ValueType { get; }
        Object GetDefaultValue();

        void SaveToConfig(IObjectStorageWriter writer);
        void SaveToConfig(IObjectStorageWriter writer, SerializationFlags flags);

        void SaveToConfig(PropertyBag pb);
        void SaveToConfig(PropertyBag pb, SerializationFlags flags);

        void SaveToConfig(Configuration config, String section);
        void SaveToConfig(Configuration config, String section, SerializationFlags flags);


        void LoadFromConfig(IObjectStorageReader reader);
        void LoadFromConfig(IObjectStorageReader reader, DeserializationFlags flags);

        void LoadFromConfig(PropertyBag pb);
        void LoadFromConfig(PropertyBag pb, DeserializationFlags flags);

        void LoadFromConfig(Configuration config, String section);
        void LoadFromConfig(Configuration config, String section, DeserializationFlags flags);
    }
}
