using System;
using System.Xml.Linq;

namespace Dalledor.Storage.Xml
{
	/// <summary>
	/// Компоновщик элементов XML.
	/// </summary>
	public abstract class XmlComplexReader<T> : IXmlComplexReader<T>
	{
		/// <summary>
		/// Prepares a new object from XML element.
		/// </summary>
		/// <param name="element">XML element with description of a new object.</param>
		/// <exception cref="StorageException">Unable to initialize the data.<br/>
		/// <b>Note:</b> The inner exceptions determined by the actual exception.</exception>
		/// <exception cref="InvalidDataException">Invalid data in XML element.</exception>
		/// <exception cref="ArgumentException">Unable to initialize data, or <paramref name="element"/> is invalid.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="element"/> is <see langword="null"/>.</exception>
		public abstract T Read(XElement element);

		/// <summary>
		/// Возвращает тип читаемого значения.
		/// </summary>
		public Type Type => typeof(T);

		/// <summary>
		/// The explicit implementation boxes value types so the non-generic interface can return
		/// any T as object.
		/// </summary>
		object IXmlComplexReader.Read(XElement element) => Read(element);
	}
}
