using System;
using System.Collections.Generic;
using System.IO;

namespace Dalledor.Systems.Config
{
    /// <summary>
    /// Представляет основной общий абстрактный класс хранилища конфигурации потока.
    /// </summary>
    public abstract class BaseStreamStorage : IConfigurationStorage
    {
        /// <summary>
        /// Only the readable and writable flags come from this stream; derived classes do the
        /// reading and writing themselves.
        /// </summary>
        private readonly Stream _stream;

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="BaseStreamStorage"/>.
        /// </summary>
        /// <param name="stream">Объект <see cref="Stream"/>,
        /// содержащий возможность сериализации и десериализации.</param>
        protected BaseStreamStorage(Stream stream)
        {
            // The stream is stored without a null check, so a null stream fails later when CanRead
            // or CanWrite is read.
            _stream = stream;
        }

        /// <summary>
        /// Сериализует конфигурацию.
        /// </summary>
        /// <param name="configuration">
        /// Объект <see cref="Dalledor.Systems.Config.Configuration"/> сериализация которого необходима.
        /// </param>
        /// <param name="sections">
        /// Словарь содержащий объекты типа <see cref="Dalledor.Systems.Config.Section"/>.
        /// </param>
        public abstract void Serialize(Configuration configuration, Dictionary<String, Section> sections);

        /// <summary>
        /// Восстанавливает конфигурацию.
        /// </summary>
        /// <param name="configuration">
        /// Объект, для которого предназначен контекст <see cref="ISerializationContext"/>.
        /// </param>
        /// <returns>
        /// Восстановленный словарь объектов типа <see cref="Dalledor.Systems.Config.Section"/>.
        /// </returns>
        public abstract Dictionary<String, Section> Deserialize(Configuration configuration);



        #region Члены IConfigurationStorage

        /// <summary>
        /// Событие обновления конфигурации.
        /// </summary>
        public event EventHandler ConfigurationUpdated;

        private void InvokeConfigurationUpdated()
        {
            if (ConfigurationUpdated != null) ConfigurationUpdated(this, EventArgs.Empty);
        }

        /// <summary>
        /// Объект является открытым для чтения.
        /// </summary>
        public virtual Boolean CanRead { get { return _stream.CanRead; } }
        
        /// <summary>
        /// Объект является открытым для записи.
        /// </summary>
        public virtual Boolean CanWrite { get { return _stream.CanWrite; } }

        /// <summary>
        /// Возвращает флаг, указывающий является ли реализация описанной сериализации возможной
        /// для указанного типа данных.
        /// </summary>
        /// <param name="type">Тип данных, для которого проверяется возможность сериализации.</param>
        /// <returns>
        /// <c>true</c> если объект может быть сериализован, в противном случае <c>false</c>.
        /// </returns>
        public virtual Boolean SupportsSerialization(Type type)
        {
            // No type is supported by default; derived storages must override this to accept any
            // type.
            return false;
        }

        #endregion
    }
}
