using Dalledor.Storage.Xml;
using System;
using System.Xml.Linq;

namespace Dalledor.Storage.Xml
{
	/// <summary>
	/// Компоновщик элементов XML на основе делегата. Не рекомендуется использовать в случае <see cref="StorageHelper.RegisterCustomObject{T}(Func{IObjectStorageReader, T}?, Action{IObjectStorageWriter, T}?)"/> 
	/// для одного и того же типа.
	/// </summary>
	public sealed class DelegateXmlComplexReader<T> : XmlComplexReader<T>
	{
		/// <summary>
		/// The delegate is checked once here, so Read never has to test it for null.
		/// </summary>
		private readonly Func<XElement, T> _read;

		/// <param name="read">Делегат конструирования экземпляра из XML.</param>
		public DelegateXmlComplexReader(Func<XElement, T> read)
		{
			// A null delegate is rejected at construction so a missing parser fails here, not on
			// the first read.
			Verify.Argument.IsNotNull(read);

			_read = read;
		}

		/// <summary>
		/// The element goes to the delegate unchanged; any exception it throws reaches the caller.
		/// </summary>
		public override T Read(XElement element) => _read(element);
	}
}
