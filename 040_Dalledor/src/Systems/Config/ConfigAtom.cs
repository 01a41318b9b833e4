/*
 * Base for a single named, typed configuration value stored in a PropertyBag. Subclasses supply
 * Type, Name, DefaultValue and the Value storage. SaveState writes Value under Name, LoadState
 * reads it back with DefaultValue passed as the fallback, and SetDefaultValue resets it without
 * touching any bag.
 */
using System;

namespace Dalledor.Systems.Config
{
    abstract class ConfigAtom : IConfigurationValue
    {
        protected abstract Type Type { get; }
        protected abstract object DefaultValue { get; }

        protected abstract string Name { get; }
        protected abstract object Value { get; set; }

        public void SetDefaultValue()
        {
            Value = DefaultValue;
        }

        /// <summary>
        /// Сохранение состояния.
        /// </summary>
        /// <param name="propertyBag">Состояние.</param>
        public void SaveState(PropertyBag propertyBag)
        {
            propertyBag.SetValue(Type, Name, Value);
        }

        /// <summary>
        /// Загрузка состояния.
        /// </summary>
        /// <param name="propertyBag">Состояние.</param>
        public void LoadState(PropertyBag propertyBag)
        {
            Value = propertyBag.GetValue(Name, DefaultValue);
        }
    }
}
