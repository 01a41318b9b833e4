using Dalledor.Framework;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Dalledor.Storage.Xml
{
	/// <summary>
	/// Средство для чтения данных из объекта класса <see cref="XDocument"/>.
	/// </summary>
	public sealed class XDocumentReader : IObjectStorageReader
	{
		/// <param name="context">Контекст чтения XML.</param>
		/// <param name="document">Объект класса <see cref="XDocument"/>.</param>
		public XDocumentReader(IXmlReaderContext context, XDocument document)
		{
			Verify.Argument.IsNotNull(context);
			Verify.Argument.IsNotNull(document);

			Context = context;
			Document = document;
		}

		/// <param name="document">Объект класса <see cref="XDocument"/>.</param>
		public XDocumentReader(XDocument document)
		{
			Verify.Argument.IsNotNull(document);

			// Without an explicit context the shared default one is used, so custom readers
			// registered elsewhere apply only through the other constructor.
			Context = XmlReaderContext.Default;
			Document = document;
		}

		/// <summary>
		/// Контекст чтения XML.
		/// </summary>
		[NotNull]
		public IXmlReaderContext Context { get; }

		/// <summary>
		/// Объект класса <see cref="XDocument"/>.
		/// </summary>
		[NotNull]
		public XDocument Document { get; }

		/// <summary>
		/// Всегда возвращает <c>"&lt;Document&gt;"</c>.
		/// </summary>
		public string Name => "<Document>";

		/// <summary>
		/// Возвращает хранилище дочерних данных - узел документа.
		/// </summary>
		/// <param name="name">Имя узла документа.</param>
		/// <exception cref="ArgumentException">Исключение возникает, если узел с указанным именем не найден, или имя недопустимо.</exception>
		/// <exception cref="ArgumentNullException">Исключение возникает, если аргумент равен <see langword="null"/>.</exception>
		public IObjectStorageReader GetChildStorage(string name)
		{
			// Unlike XElementReader.GetChildStorage, a missing node here throws ArgumentException,
			// not InvalidDataException, so callers catching one type miss the other.
			return new XElementReader(Context, Document.Element(name) ?? throw new ArgumentException("Element not found.", nameof(name)));
		}

		/// <summary>
		/// Пытается вернуть хранилище дочерних данных - узел документа.
		/// </summary>
		/// <param name="name">Имя узла документа.</param>
		/// <exception cref="ArgumentException">Возвращает <see langword="null"/>, если узел с указанным именем не найден,<br/>
		/// или имя недопустимо.</exception>
		/// <exception cref="ArgumentNullException">Исключение возникает, если аргумент равен <see langword="null"/>.</exception>
		public IObjectStorageReader? TryGetChildStorage(string name)
		{
			// The name is passed straight to Document.Element with no whitespace check, so a bad
			// name surfaces as whatever XName conversion throws.
			return (Document.Element(name) is var element && element != null) ? new XElementReader(Context, element) : null;
		}

		/// <summary>
		/// Проверяет существования узла документа по имени.
		/// </summary>
		/// <param name="name">Имя узла.</param>
		/// <exception cref="ArgumentNullException">Исключение возникает, если аргумент равен <see langword="null"/>.</exception>
		public bool ChildStorageExists(string name)
		{
			return Document.Element(name) != null;
		}

		/// <summary>
		/// Возвращает весь перечень дочерних узлов документа.
		/// </summary>
		public IEnumerable<IObjectStorageReader> GetChildStorages()
		{
			// Document.Elements yields at most the single root element, so this sequence has zero
			// or one item; readers are created lazily on enumeration.
			return Document.Elements().Select(e => new XElementReader(Context, e));
		}

		/// <summary>
		/// Всегда возвращает пустой перечень.
		/// </summary>
		public IEnumerable<string> GetAttributes()
		{
			// A document has no attributes of its own, so the list is always empty rather than
			// throwing like the read methods below.
			return Preallocated<string>.EmptyArray;
		}

		/// <summary>
		/// Every attribute and parameter read throws NotSupportedException; data must be read
		/// through a child storage for the root element.
		/// </summary>
		T IObjectStorageReader.ReadAttribute<T>(string name) => throw new NotSupportedException();
		object IObjectStorageReader.ReadAttribute(Type type, string name) => throw new NotSupportedException();
		T IObjectStorageReader.ReadParameter<T>(string name, string attribute) => throw new NotSupportedException();
		object IObjectStorageReader.ReadParameter(Type type, string name, string attribute) => throw new NotSupportedException();
		bool IObjectStorageReader.TryReadAttribute<T>(string name, out T value) => throw new NotSupportedException();
		bool IObjectStorageReader.TryReadParameter<T>(string name, string attribute, out T value) => throw new NotSupportedException();
		bool IObjectStorageReader.TryReadAttribute(Type type, string name, out object? value) => throw new NotSupportedException();
		bool IObjectStorageReader.TryReadParameter(Type type, string name, string attribute, out object? value) => throw new NotSupportedException();

		public override string ToString() => Name;
	}
}
