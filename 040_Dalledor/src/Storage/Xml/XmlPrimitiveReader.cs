using System;

namespace Dalledor.Storage.Xml
{
	/// <summary>
	/// Анализатор примитивного типа.
	/// </summary>
	public abstract class XmlPrimitiveReader<T> : IXmlPrimitiveReader<T>
	{
		/// <summary>
		/// Прочитайте XML.
		/// </summary>
		/// <param name="xmlString">Строка, которую необходимо проанализировать.</param>
		/// <exception cref="StorageException">Unable to initialize the data.<br/>
		/// <b>Note:</b> The inner exceptions determined by the actual exception.</exception>
		/// <exception cref="InvalidDataException">Invalid data in XML element.</exception>
		/// <exception cref="ArgumentException"><paramref name="xmlString"/> is invalid.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="xmlString"/> is <see langword="null"/>.</exception>
		public abstract T Read(string xmlString);

		/// <summary>
		/// Возвращает тип читаемого значения.
		/// </summary>
		public Type Type => typeof(T);

		/// <summary>
		/// Boxes the typed result so callers holding only the non-generic interface can still read
		/// values.
		/// </summary>
		object IXmlPrimitiveReader.Read(string xmlString) => Read(xmlString);
	}
}
