using System;
using System.Xml.Serialization;
using Dalledor.Diagnostics.Utility;

namespace Dalledor.Systems.Config
{
    /// <summary>
    /// Исключение выбрасываемое при ошибках хранения данных конфигурации, формата XML.
    /// </summary>
    [Serializable]
    public class XMLStorageException : Exception
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="XMLStorageException"/>.
        /// </summary>
        public XMLStorageException()
        {
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="XMLStorageException"/>.
        /// </summary>
        /// <param name="message">Сообщение об ошибке.</param>
        public XMLStorageException(String message) : base(message)
        {
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="XMLStorageException"/>.
        /// </summary>
        /// <param name="message">Сообщение об ошибке.</param>
        /// <param name="inner">Исключение, являющееся причиной расширенного исключения.</param>
        public XMLStorageException(String message, Exception inner) : base(message, inner)
        {
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="XMLStorageException"/>.
        /// </summary>
        /// <param name="info">Объект, хранящий сериализованные данные.</param>
        /// <param name="context">Структура, содержащая контекст исходного и адресата.</param>
        protected XMLStorageException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }

    /// <summary>
    /// Исключение выбрасываемое при ошибках восстановления данных конфигурации, формата XML.
    /// </summary>
    [Serializable]
    public class XMLDeserializationException : XMLStorageException
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="XMLDeserializationException"/>.
        /// </summary>
        public XMLDeserializationException()
        {
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="XMLDeserializationException"/>.
        /// </summary>
        /// <param name="message">Сообщение об ошибке.</param>
        public XMLDeserializationException(String message)
            : base(message)
        {
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="XMLDeserializationException"/>.
        /// </summary>
        /// <param name="message">Сообщение об ошибке.</param>
        /// <param name="inner">Исключение, являющееся причиной расширенного исключения.</param>
        public XMLDeserializationException(String message, Exception inner) : base(message, inner)
        {
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="XMLDeserializationException"/>.
        /// </summary>
        /// <param name="info">Объект, хранящий сериализованные данные.</param>
        /// <param name="context">Структура, содержащая контекст исходного и адресата.</param>
        protected XMLDeserializationException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }

    /// <summary>
    /// Исключение выбрасываемое при ошибках сериализации данных конфигурации, формата XML.
    /// </summary>
    [Serializable]
    public class XMLSerializationExceptionException : XMLStorageException
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="XMLSerializationExceptionException"/>.
        /// </summary>
        public XMLSerializationExceptionException()
        {
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="XMLStorageException"/>.
        /// </summary>
        /// <param name="message">Сообщение об ошибке.</param>
        public XMLSerializationExceptionException(String message)
            : base(message)
        {
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="XMLStorageException"/>.
        /// </summary>
        /// <param name="message">Сообщение об ошибке.</param>
        /// <param name="inner">Исключение, являющееся причиной расширенного исключения.</param>
        public XMLSerializationExceptionException(String message, Exception inner) : base(message, inner)
        {
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="XMLStorageException"/>.
        /// </summary>
        /// <param name="info">Объект, хранящий сериализованные данные.</param>
        /// <param name="context">Структура, содержащая контекст исходного и адресата.</param>
        protected XMLSerializationExceptionException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
