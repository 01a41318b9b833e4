using Dalledor.Storage.Xml;
using System;
using System.Xml;

namespace Dalledor.Storage.Xml
{
	/// <summary>
	/// Строковое представление примитивного типа на основе делегата. Не рекомендуется использовать в случае <see cref="StorageHelper.RegisterCustomObject{T}(Func{IObjectStorageReader, T}?, Action{IObjectStorageWriter, T}?)"/> 
	/// для одного и того же типа.
	/// </summary>
	public sealed class DelegateXmlPrimitiveWriter<T> : XmlPrimitiveWriter<T>
	{
		/// <summary>
		/// Set once in the constructor; ToXmlString forwards every value to it.
		/// </summary>
		private readonly Func<T, string> _valueToString;

		/// <param name="valueToString">Делегат для строкового представления.</param>
		public DelegateXmlPrimitiveWriter(Func<T, string> valueToString)
		{
			// A null converter is rejected here rather than on the first write.
			Verify.Argument.IsNotNull(valueToString);

			_valueToString = valueToString;
		}

		/// <summary>
		/// Whatever string the delegate returns is written as is, including an empty string.
		/// </summary>
		public override string ToXmlString(T value) => _valueToString(value);
	}
}
