using System;

namespace Dalledor.Systems.Config
{
    /// <summary>
    /// Атрибут, ассоциирующий значение по умолчанию со свойством или полем.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property| AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public class ConfigurationParameterAttribute : Attribute
    {
        /// <summary>
        /// Значение по умолчанию.
        /// </summary>
        public object Default
        {
            get { return _default; }
            set
            {
                _default = value;
                // This flag tells an explicit Default of null apart from no Default at all.
                _defaultIsSpecified = true;
            }
        }

        /// <summary>
        /// Получение значения по умолчанию для указанного типа.
        /// </summary>
        /// <param name="type">Тип.</param>
        /// <returns>Значение по умолчанию.</returns>
        public object GetDefaultValue(Type type)
        {
            // An explicit Default is converted to the requested type. Otherwise value types get
            // their zero value, such as 0 or false, and reference types get null.
            if (_defaultIsSpecified)
                return InternalUtility.ConvertEx(Default, type);

            if (type.IsValueType)
                return Activator.CreateInstance(type);

            return null;
        }

        private object _default;
        private bool _defaultIsSpecified;
    }
}
