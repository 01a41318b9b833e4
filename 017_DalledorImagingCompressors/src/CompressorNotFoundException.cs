using System;

namespace Dalledor.Imaging.Compressors
{
	/// <summary>
	/// Исключение, генерируемое при отсутствии требуемого компрессора в системе.
	/// </summary>
    [Serializable]
	public class CompressorNotFoundException : Exception
	{
		/// <summary>
		/// Конструктор класса, по умолчанию.
		/// </summary>
		public CompressorNotFoundException()
		{}

		/// <summary>
		/// Конструктор класса, с заданным сообщением.
		/// </summary>
        /// <param name="message">Описание причины.</param>
		public CompressorNotFoundException(string message) : base(message)
		{}

		/// <summary>
        /// Конструктор класса, с заданным сообщением.
        /// </summary>
        /// <param name="message">Описание причины.</param>
        /// <param name="inner">Внутреннее исключение.</param>
		public CompressorNotFoundException(string message, Exception inner) : base(message, inner)
		{}

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="CompressorNotFoundException"/>, который
        /// сериализован с помощью указанных классов <paramref name="info"/> и <paramref name="context"/>.
        /// </summary>
        /// <param name="info">Данные, необходимые для сериализации или десериализации объекта.</param>
        /// <param name="context">Сведения об источнике или назначении сериализированного потока.</param>
        protected CompressorNotFoundException(System.Runtime.Serialization.SerializationInfo info,
                                              System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        { }
	}
}
