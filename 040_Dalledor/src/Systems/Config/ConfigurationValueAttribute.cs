using System;

namespace Dalledor.Systems.Config
{
    /// <summary>
    /// Определяет, какой тип IValueSerializer должен использоваться для сериализации конфигурации.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Interface, AllowMultiple = true, Inherited = true)]
    public class ConfigurationValueAttribute : Attribute
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="serializer">Используемый сериалайзер.</param>
        protected ConfigurationValueAttribute(IValueSerializer serializer)
        {
            Verify.Argument.IsNotNull(serializer, "serializer");
            Serializer = serializer;
        }
        /// <summary>
        /// Конструктор.
        /// </summary>
        public ConfigurationValueAttribute()
            : this(DefaultValueSerializer.Instance)
        {}

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="serializerType">Тип сериалайзера.</param>
        public ConfigurationValueAttribute(Type serializerType)
        {
            // serializerType must have a public parameterless constructor and implement
            // IValueSerializer. Without the constructor, GetConstructor returns null and the
            // Invoke call fails; without the interface, the cast throws InvalidCastException.
            System.Reflection.ConstructorInfo constructor = serializerType.GetConstructor(Type.EmptyTypes);
            Serializer = (IValueSerializer)constructor.Invoke(null);
        }

        /// <summary>
        /// Сериализатор значений.
        /// </summary>
        public IValueSerializer Serializer { get; }

        #region Public Members

        /// <summary>
        /// Загрузить состояние объекта.
        /// </summary>
        /// <typeparam name="T">Тип объекта.</typeparam>
        /// <param name="obj">Объект.</param>
        /// <param name="state">Состояние.</param>
        public void LoadObjectState<T>(T obj, PropertyBag state)
        {
            // For a value-type T, the boxed obj is never null. The runtime type, not T, decides
            // whether the object supports state loading.
            Verify.Argument.IsNotNull((object)obj, "obj");
            Verify.Argument.IsNotNull(state, "state");
            Verify.Argument.IsTrue(SupportedTypes.CanSerializeToPropertyBag(obj.GetType()), "obj", "Supplied object does not support state loading.");

            Serializer.CreateSerializationProxy(obj).LoadState(state);
        }

        /// <summary>
        /// Сохранить состояние объекта.
        /// </summary>
        /// <typeparam name="T">Тип объекта.</typeparam>
        /// <param name="obj">Объект.</param>
        /// <param name="state">Состояние.</param>
        public void SaveObjectState<T>(T obj, PropertyBag state)
        {
            // The runtime type of obj is checked before a serialization proxy is created for it.
            Verify.Argument.IsNotNull((object)obj, "obj");
            Verify.Argument.IsNotNull(state, "state");
            Verify.Argument.IsTrue(SupportedTypes.CanSerializeToPropertyBag(obj.GetType()), "obj", "Supplied object does not support state saving.");

            Serializer.CreateSerializationProxy(obj).SaveState(state);
        }

        #endregion

    }
}
