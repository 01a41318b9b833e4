using System;

namespace Dalledor.Systems.Config
{
    /// <summary>
    /// Представляет общий абстрактный класс контекста сериализации конфигурации.
    /// </summary>
    public abstract class SerializationContext : ISerializationContext
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="SerializationContext" />
        /// значением указанного объекта конфигурации и типа.
        /// </summary>
        /// <param name="configuration">
        /// Объект конфигурации, который необходимо сериализовать или десериализовать.
        /// </param>
        /// <param name="type">Тип объекта конфигурации, для которого предназначен контекст.
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        /// <para>Параметр настроек <paramref name="configuration" /> имеет значение null.</para>
        /// <para>-или-</para>
        /// <para>Параметр типа <paramref name="type" /> имеет значение null.</para>
        /// </exception>
        protected SerializationContext(Configuration configuration, Type type)
        {
            // Both arguments are required, and they are checked before any property is assigned.
            Verify.Argument.IsNotNull(configuration, "configuration");
            Verify.Argument.IsNotNull(type, "type");
            // The configuration and type are set only here, so they stay fixed for the life of the
            // context.
            Configuration = configuration;
            Type = type;
        }

        /// <summary>
        /// Получает текущий объект конфигурации, для которого предназначен контекст.
        /// </summary>
        /// <value>Объект конфигурации.</value>
        public Configuration Configuration { get; private set; }

        /// <summary>
        /// Получает тип объекта конфигурации, для которого предназначен контекст.
        /// </summary>
        /// <value>Получает тип объекта конфигурации.</value>
        public Type Type { get; private set; }
    }
}
