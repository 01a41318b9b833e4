using Dalledor.Storage.Xml;
using System;

namespace Dalledor.Storage.Xml
{
	/// <summary>
	/// Анализатор примитивного типа на основе делегата. Не рекомендуется использовать в случае <see cref="StorageHelper.RegisterCustomObject{T}(Func{IObjectStorageReader, T}?, Action{IObjectStorageWriter, T}?)"/> 
	/// для одного и того же типа.
	/// </summary>
	public sealed class DelegateXmlPrimitiveReader<T> : XmlPrimitiveReader<T>
	{
		/// <summary>
		/// Set once in the constructor; Read forwards every string to it.
		/// </summary>
		private readonly Func<string, T> _parse;

		/// <param name="parse">Делегат анализатора строки.</param>
		public DelegateXmlPrimitiveReader(Func<string, T> parse)
		{
			// A null parser is rejected at construction so a bad registration fails early.
			Verify.Argument.IsNotNull(parse);

			_parse = parse;
		}

		/// <summary>
		/// The attribute text goes to the delegate unchanged; parse errors propagate to the caller.
		/// </summary>
		public override T Read(string xmlString) => _parse(xmlString);
	}
}
