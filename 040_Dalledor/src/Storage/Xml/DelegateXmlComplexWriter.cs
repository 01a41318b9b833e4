using Dalledor.Storage.Xml;
using System;
using System.Xml;

namespace Dalledor.Storage.Xml
{
	/// <summary>
	/// Разборщик на элементы XML на основе делегата. Не рекомендуется использовать в случае <see cref="StorageHelper.RegisterCustomObject{T}(Func{IObjectStorageReader, T}?, Action{IObjectStorageWriter, T}?)"/> 
	/// для одного и того же типа.
	/// </summary>
	public sealed class DelegateXmlComplexWriter<T> : XmlComplexWriter<T>
	{
		/// <summary>
		/// Set once in the constructor; Write forwards every call to it.
		/// </summary>
		private readonly Action<XmlWriter, T> _writeValue;

		/// <param name="writeValue">Делегат разбора и записи XML.</param>
		public DelegateXmlComplexWriter(Action<XmlWriter, T> writeValue)
		{
			// A null delegate is rejected here rather than surfacing on the first write.
			Verify.Argument.IsNotNull(writeValue);

			_writeValue = writeValue;
		}

		/// <summary>
		/// The writer and value are passed through untouched, so the delegate alone decides what
		/// XML is emitted.
		/// </summary>
		public override void Write(XmlWriter writer, T value) => _writeValue(writer, value);
	}
}
