using System;

namespace Dalledor.Storage.Xml
{
	/// <summary>
	/// Строковое представление примитивного типа.
	/// </summary>
	public abstract class XmlPrimitiveWriter<T> : IXmlPrimitiveWriter<T>
	{
		/// <summary>
		/// Returns a String that represents the current value.
		/// </summary>
		/// <param name="value">Value.</param>
		/// <exception cref="StorageException">Unable to initialize the data.<br/>
		/// <b>Note:</b> The inner exceptions determined by the actual exception.</exception>
		/// <exception cref="InvalidDataException">Invalid data in XML element.</exception>
		/// <exception cref="ArgumentException"><paramref name="value"/> is invalid.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="value"/> is <see langword="null"/>.</exception>
		public abstract string ToXmlString(T value);

		/// <summary>
		/// Возвращает тип читаемого значения.
		/// </summary>
		public Type Type => typeof(T);

		/// <summary>
		/// The value is cast to T before conversion, so a mismatched type throws
		/// InvalidCastException instead of reaching the writer.
		/// </summary>
		string IXmlPrimitiveWriter.ToXmlString(object value) => ToXmlString((T)value);
	}
}
