using System;
using System.Xml;

namespace Dalledor.Storage.Xml
{
	/// <summary>
	/// Разборщик на элементы XML.
	/// </summary>
	public abstract class XmlComplexWriter<T> : IXmlComplexWriter<T>
	{
		/// <summary>
		/// Prepares a new object from XML element.
		/// </summary>
		/// <param name="writer">XML element with description of a new object.</param>
		/// <param name="value">XML element with description of a new object.</param>
		/// <exception cref="StorageException">Unable to initialize the data.<br/>
		/// <b>Note:</b> The inner exceptions determined by the actual exception.</exception>
		/// <exception cref="InvalidDataException">Invalid data in XML element.</exception>
		/// <exception cref="ArgumentException">Unable to initialize data, or <paramref name="writer"/> is invalid.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="writer"/> is <see langword="null"/>.</exception>
		public abstract void Write(XmlWriter writer, T value);

		/// <summary>
		/// Возвращает тип читаемого значения.
		/// </summary>
		public Type Type => typeof(T);

		/// <summary>
		/// The object is cast to T; a value of another type throws InvalidCastException, and null
		/// fails for non-nullable value types.
		/// </summary>
		void IXmlComplexWriter.Write(XmlWriter writer, object value) => Write(writer, (T)value);
	}
}
