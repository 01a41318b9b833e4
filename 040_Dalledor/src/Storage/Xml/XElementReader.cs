using Dalledor.Framework;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using static System.Nullable;

namespace Dalledor.Storage.Xml
{
	/// <summary>
	/// Средство для чтения данных из объекта класса <see cref="XElement"/>.
	/// </summary>
	public sealed class XElementReader : IObjectStorageReader
	{
		/// <param name="context">Контекст чтения XML.</param>
		/// <param name="element">Объект класса <see cref="XElement"/>.</param>
		public XElementReader(IXmlReaderContext context, XElement element)
		{
			Verify.Argument.IsNotNull(context);
			Verify.Argument.IsNotNull(element);

			Context = context;
			Element = element;
		}

		/// <param name="element">Объект класса <see cref="XElement"/>.</param>
		public XElementReader(XElement element)
		{
			Verify.Argument.IsNotNull(element);

			Context = XmlReaderContext.Default;
			Element = element;
		}

		/// <summary>
		/// Контекст чтения XML.
		/// </summary>
		public IXmlReaderContext Context { get; }

		/// <summary>
		/// Объект класса <see cref="XElement"/>.
		/// </summary>
		public XElement Element { get; }

		/// <summary>
		/// Имя элемента.
		/// </summary>
		public string Name => Element.Name.LocalName;

		/// <summary>
		/// Возвращает хранилище дочерних данных - дочерние элементы.
		/// </summary>
		/// <param name="name">Имя элемента.</param>
		/// <exception cref="Dalledor.Storage.StorageException">Невозможно проинициализировать данные.<br/>
		/// <b>Внимание!</b> Вложенные экземпляры данного исключения зависят от того, что именно вызвало исключение.</exception>
		/// <exception cref="InvalidDataException">Прочитанная информация в формате XML неверна.</exception>
		/// <exception cref="ArgumentException">Имя элемента недопустимо.</exception>
		/// <exception cref="ArgumentNullException">Исключение возникает, если аргумент равен <see langword="null"/>.</exception>
		public IObjectStorageReader GetChildStorage(string name)
		{
			Verify.Argument.IsNeitherNullNorWhitespace(name);

			XElement element = Element.Element(name) ?? throw new InvalidDataException("Required element '" + name + "' was not found.");
			return new XElementReader(Context, element);
		}

		/// <summary>
		/// Пытается вернуть хранилище дочерних данных - дочерние элементы.
		/// </summary>
		/// <param name="name">Имя элемента.</param>
		/// <exception cref="Dalledor.Storage.StorageException">Невозможно проинициализировать данные.<br/>
		/// <b>Внимание!</b> Вложенные экземпляры данного исключения зависят от того, что именно вызвало исключение.</exception>
		/// <exception cref="InvalidDataException">Прочитанная информация в формате XML неверна.</exception>
		/// <exception cref="ArgumentException">Возвращает <see langword="null"/>, если имя элемента недопустимо.</exception>
		/// <exception cref="ArgumentNullException">Исключение возникает, если аргумент равен <see langword="null"/>.</exception>
		public IObjectStorageReader? TryGetChildStorage(string name)
		{
			return (Element.Element(name) is var element && element != null) ? new XElementReader(Context, element) : null;
		}

		/// <summary>
		/// Проверяет существования дочернего элемента по имени.
		/// </summary>
		/// <param name="name">Имя элемента.</param>
		/// <exception cref="ArgumentNullException">Исключение возникает, если аргумент равен <see langword="null"/>.</exception>
		public bool ChildStorageExists(string name)
		{
			return Element.Element(name) != null;
		}

		/// <summary>
		/// Возвращает весь перечень дочерних элементов.
		/// </summary>
		public IEnumerable<IObjectStorageReader> GetChildStorages()
		{
			return Element.Elements().Select(e => new XElementReader(Context, e));
		}

		/// <summary>
		/// Возвращает весь перечень имён атрибутов.
		/// </summary>
		public IEnumerable<string> GetAttributes()
		{
			return Element.Attributes().Select(a => a.Name.LocalName);
		}

		/// <summary>
		/// Activator.CreateInstance of a Nullable&lt;&gt; type yields null, which is how the "Null"
		/// marker becomes an empty nullable.
		/// </summary>
		private static object CreateDefaultNullable(Type type)
		{
			return Activator.CreateInstance(type)!;
		}

		/// <summary>
		/// Order matters: Nullable is tested before enum so that a nullable enum first unwraps and
		/// then parses through the enum branch of the non-generic overload.
		/// </summary>
		private T ReadAttribute<T>(XAttribute attribute)
		{
			Type type = typeof(T);

			if (StorageHelper.IsNullable(type))
			{
				// The marker is compared ordinally, so only the exact text "Null" means no value;
				// "null" or "NULL" is handed to the underlying parser.
				if (attribute.Value.Equals("Null", StringComparison.Ordinal))
					return (T)CreateDefaultNullable(type);

				Type underlying = GetUnderlyingType(type)!;
				return (T)ReadAttribute(underlying, attribute);
			}
			if (type.IsEnum)
				return (T)Enum.Parse(type, attribute.Value);

			IXmlPrimitiveReader? reader = Context.GetPrimitiveReader(type);
			if (reader == null)
				throw new NotSupportedException($"Type '{type.Name}' is not supported as attribute by {nameof(XElementReader)}.");

			// A reader typed for T avoids boxing; otherwise the object result is cast, which
			// throws InvalidCastException if the registered reader returns another type.
			return reader is IXmlPrimitiveReader<T> specialized ? specialized.Read(attribute.Value) : (T)reader.Read(attribute.Value);
		}

		/// <summary>
		/// Only a missing reader or a bad enum name give false; parse errors from a primitive
		/// reader or the nullable branch still throw and are caught by the public caller.
		/// </summary>
		private bool TryReadAttribute<T>(XAttribute attribute, out T? value)
		{
			Type type = typeof(T);

			if (StorageHelper.IsNullable(type))
			{
				if (attribute.Value.Equals("Null", StringComparison.Ordinal))
				{
					value = (T)CreateDefaultNullable(type);
					return true;
				}
				Type underlying = GetUnderlyingType(type)!;
				value = (T)ReadAttribute(underlying, attribute);
				return true;
			}
			if (type.IsEnum)
			{
				// EnumParser.TryParse with a Type is used so an unknown name returns false instead of
				// throwing.
				if (!EnumParser.TryParse(typeof(T), attribute.Value, out object? obj))
				{
					value = default;
					return false;
				}
				value = (T)obj;
				return true;
			}

			IXmlPrimitiveReader? reader = Context.GetPrimitiveReader(type);
			if (reader == null)
			{
				value = default;
				return false;
			}

			value = reader is IXmlPrimitiveReader<T> specialized ? specialized.Read(attribute.Value) : (T)reader.Read(attribute.Value);
			return true;
		}

		/// <summary>
		/// Non-generic path: for a nullable type "Null" returns a null object directly, and the
		/// recursion reads the underlying type.
		/// </summary>
		private object ReadAttribute(Type type, XAttribute attribute)
		{
			Type? underlying = GetUnderlyingType(type);
			if (underlying != null)
			{
				if (attribute.Value.Equals("Null", StringComparison.Ordinal))
					return null!;

				return ReadAttribute(underlying, attribute);
			}
			if (type.IsEnum)
				return Enum.Parse(type, attribute.Value);

			IXmlPrimitiveReader? reader = Context.GetPrimitiveReader(type);
			if (reader != null)
				return reader.Read(attribute.Value);

			throw new NotSupportedException($"Type '{type.Name}' is not supported as attribute by {nameof(XElementReader)}.");
		}

		private bool TryReadParameter<T>(XElement element, XName attributeName, out T? value)
		{
			Type type = typeof(T);

			Type? underlying = GetUnderlyingType(type);
			if (underlying != null)
			{
				var attribute = element.Attribute(attributeName);
				if (attribute == null)
				{
					value = default;
					return false;
				}
				if (attribute.Value.Equals("Null", StringComparison.Ordinal))
				{
					value = (T)CreateDefaultNullable(type);
					return true;
				}

				value = (T)ReadParameter(underlying, element, attributeName);
				return true;
			}
			// Serializable types are loaded from the whole element, so the attribute name is
			// ignored and a missing attribute is no failure.
			if (typeof(ISupportSerialization).IsAssignableFrom(type))
			{
				value = (T)StorageHelper.LoadCustomObject(type, new XElementReader(Context, element));
				return true;
			}
			if (type.IsEnum)
			{
				XAttribute? attribute = element.Attribute(attributeName);
				if (attribute == null)
				{
					value = default;
					return false;
				}
				if (!EnumParser.TryParse(typeof(T), attribute.Value, out object? obj))
				{
					value = default;
					return false;
				}
				value = (T)obj;
				return true;
			}

			// When no primitive reader exists the complex reader is tried on the whole element;
			// only primitive types need the attribute to exist.
			IXmlPrimitiveReader? primitiveReader = Context.GetPrimitiveReader(type);
			if (primitiveReader == null)
			{
				IXmlComplexReader? complexReader = Context.GetComplexReader(type);
				if (complexReader != null)
				{
					value = complexReader is IXmlComplexReader<T> specialized ? specialized.Read(element) : (T)complexReader.Read(element);
					return true;
				}

				value = default;
				return false;
			}

			XAttribute? attr = element.Attribute(attributeName);
			if (attr == null)
			{
				value = default;
				return false;
			}
			value = primitiveReader is IXmlPrimitiveReader<T> specializedReader ? specializedReader.Read(attr.Value) : (T)primitiveReader.Read(attr.Value);
			return true;
		}

		/// <summary>
		/// Checks run in a fixed order: nullable, ISupportSerialization, enum, primitive, complex;
		/// a type matching several is handled by the first.
		/// </summary>
		private T ReadParameter<T>(XElement element, XName attributeName)
		{
			Type type = typeof(T);
			if (StorageHelper.IsNullable(type))
			{
				// A nullable parameter needs its attribute even for a null value, since absence is
				// an error while the text "Null" means null.
				var attribute = element.Attribute(attributeName) ?? throw new InvalidDataException($"Type '{type.Name}' requires '{attributeName}' attribute specification.");
				if (attribute.Value.Equals("Null", StringComparison.Ordinal))
					return (T)CreateDefaultNullable(type);

				Type underlying = GetUnderlyingType(type)!;
				return (T)ReadParameter(underlying, element, attributeName);
			}
			if (typeof(ISupportSerialization).IsAssignableFrom(type))
			{
				return (T)StorageHelper.LoadCustomObject(type, new XElementReader(Context, element));
			}
			if (type.IsEnum)
			{
				XAttribute attribute = element.Attribute(attributeName) ?? throw new InvalidDataException($"Type '{type.Name}' requires '{attributeName}' attribute specification.");
				return (T)Enum.Parse(type, attribute.Value);
			}

			IXmlPrimitiveReader? reader = Context.GetPrimitiveReader(type);
			if (reader == null)
			{
				IXmlComplexReader? complexReader = Context.GetComplexReader(type);
				if (complexReader == null)
					throw new NotSupportedException($"Type '{type.Name}' is not supported as parameter by {nameof(XElementReader)}.");

				return complexReader is IXmlComplexReader<T> specialized ? specialized.Read(element) : (T)complexReader.Read(element);
			}

			XAttribute attr = element.Attribute(attributeName) ?? throw new InvalidDataException($"Type '{type.Name}' requires '{attributeName}' attribute specification.");
			return reader is IXmlPrimitiveReader<T> specializedReader ? specializedReader.Read(attr.Value) : (T)reader.Read(attr.Value);
		}

		/// <summary>
		/// Mirrors ReadParameter&lt;T&gt; for callers with only a runtime Type; results come back
		/// boxed.
		/// </summary>
		private object ReadParameter(Type type, XElement element, XName attributeName)
		{
			Type? underlying = GetUnderlyingType(type);
			if (underlying != null)
			{
				XAttribute attribute = element.Attribute(attributeName) ?? throw new InvalidDataException($"Type '{type.Name}' requires '{attributeName}' attribute specification.");
				if (attribute.Value.Equals("Null", StringComparison.Ordinal))
					return null!;

				return ReadParameter(underlying, element, attributeName);
			}
			if (typeof(ISupportSerialization).IsAssignableFrom(type))
			{
				return StorageHelper.LoadCustomObject(type, new XElementReader(Context, element));
			}
			if (type.IsEnum)
			{
				XAttribute attribute = element.Attribute(attributeName) ?? throw new InvalidDataException($"Type '{type.Name}' requires '{attributeName}' attribute specification.");
				return Enum.Parse(type, attribute.Value);
			}

			IXmlPrimitiveReader? reader = Context.GetPrimitiveReader(type);
			if (reader == null)
			{
				IXmlComplexReader? complexReader = Context.GetComplexReader(type);
				if (complexReader == null)
					throw new NotSupportedException($"Type '{type.Name}' is not supported as parameter by {nameof(XElementReader)}.");

				return complexReader.Read(element);
			}

			XAttribute attr = element.Attribute(attributeName) ?? throw new InvalidDataException($"Type '{type.Name}' requires '{attributeName}' attribute specification.");
			return reader.Read(attr.Value);
		}

		/// <summary>
		/// Читает данные из атрибута в экземпляре класса <see cref="XElement"/>.
		/// </summary>
		/// <typeparam name="T">Тип объекта данных.</typeparam>
		/// <param name="name">Имя атрибута.</param>
		/// <exception cref="Dalledor.Storage.StorageException">Невозможно проинициализировать данные.<br/>
		/// <b>Внимание!</b> Вложенные экземпляры данного исключения зависят от того, что именно вызвало исключение.</exception>
		/// <exception cref="InvalidDataException">Прочитанная информация в формате XML неверна.</exception>
		/// <exception cref="ArgumentException">Имя атрибута недопустимо.</exception>
		/// <exception cref="ArgumentNullException">Исключение возникает, если аргумент равен <see langword="null"/>.</exception>
		public T ReadAttribute<T>(string name)
		{
			Verify.Argument.IsNeitherNullNorWhitespace(name);

			XAttribute attribute = Element.Attribute(name) ?? throw new InvalidDataException("Required attribute '" + name + "' was not found.");
			return ReadAttribute<T>(attribute);
		}

		/// <summary>
		/// Пытается прочитать данные из атрибута в экземпляре класса <see cref="XElement"/>.
		/// </summary>
		/// <typeparam name="T">Тип объекта данных.</typeparam>
		/// <param name="name">Имя атрибута.</param>
		/// <param name="value">Значение атрибута.</param>
		/// <exception cref="ArgumentException">Имя атрибута недопустимо.</exception>
		/// <exception cref="ArgumentNullException">Исключение возникает, если аргумент равен <see langword="null"/>.</exception>
		public bool TryReadAttribute<T>(string name, out T? value)
		{
			// The name is not validated here; a null or invalid name throws from Element.Attribute
			// before the try block, unlike parse errors which become false.
			if (Element.Attribute(name) is var attribute && attribute != null)
			{
				try
				{
					// Any exception from parsing is swallowed, so a malformed value and an
					// unsupported type both just give false.
					return TryReadAttribute(attribute, out value);
				}
				catch
				{
					// See next line.
				}
			}

			value = default;
			return false;
		}

		/// <summary>
		/// Читает данные из атрибута в экземпляре класса <see cref="XElement"/>.
		/// </summary>
		/// <param name="type">Тип данных.</param>
		/// <param name="name">Имя атрибута.</param>
		/// <exception cref="Dalledor.Storage.StorageException">Невозможно проинициализировать данные.<br/>
		/// <b>Внимание!</b> Вложенные экземпляры данного исключения зависят от того, что именно вызвало исключение.</exception>
		/// <exception cref="InvalidDataException">Прочитанная информация в формате XML неверна.</exception>
		/// <exception cref="ArgumentException">Имя атрибута недопустимо.</exception>
		/// <exception cref="ArgumentNullException">Исключение возникает, если аргумент равен <see langword="null"/>.</exception>
		public object ReadAttribute(Type type, string name)
		{
			Verify.Argument.IsNotNull(type);
			Verify.Argument.IsNeitherNullNorWhitespace(name);

			XAttribute attribute = Element.Attribute(name) ?? throw new InvalidDataException("Required attribute '" + name + "' was not found.");
			return ReadAttribute(type, attribute);
		}

		/// <summary>
		/// Пытается прочитать данные из атрибута в экземпляре класса <see cref="XElement"/>.
		/// </summary>
		/// <param name="type">Тип данных.</param>
		/// <param name="name">Имя атрибута.</param>
		/// <exception cref="ArgumentException">Имя атрибута недопустимо.</exception>
		/// <exception cref="ArgumentNullException">Исключение возникает, если аргумент равен <see langword="null"/>.</exception>
		public object? TryReadAttribute(Type type, string name)
		{
			// The cast selects the default-value overload over the delegate overload; without it
			// the null literal would be ambiguous.
			return TryReadAttribute(type, name, (object?)null);
		}

		/// <summary>
		/// Пытается прочитать данные из атрибута в экземпляре класса <see cref="XElement"/>.
		/// </summary>
		/// <param name="type">Тип данных.</param>
		/// <param name="name">Имя атрибута.</param>
		/// <param name="defaultValue">Значение, которое возвращается, если атрибут не существует, или неверный его формат.</param>
		/// <exception cref="ArgumentException">Имя атрибута недопустимо.</exception>
		/// <exception cref="ArgumentNullException">Исключение возникает, если аргумент равен <see langword="null"/>.</exception>
		public object? TryReadAttribute(Type type, string name, object? defaultValue)
		{
			Verify.Argument.IsNotNull(type);

			if (Element.Attribute(name) is var attribute && attribute != null)
			{
				try
				{
					return ReadAttribute(type, attribute);
				}
				catch
				{
					// See next line.
				}
			}
			return defaultValue;
		}

		/// <summary>
		/// Пытается прочитать данные из атрибута в экземпляре класса <see cref="XElement"/>.
		/// </summary>
		/// <param name="type">Тип данных.</param>
		/// <param name="name">Имя атрибута.</param>
		/// <param name="defaultValue">Делегат, который вызывается, чтобы получить значение, если атрибут не существует, или неверный его формат.</param>
		/// <exception cref="ArgumentException">Имя атрибута недопустимо.</exception>
		/// <exception cref="ArgumentNullException">Исключение возникает, если аргумент равен <see langword="null"/>.</exception>
		public object? TryReadAttribute(Type type, string name, Func<object?>? defaultValue)
		{
			Verify.Argument.IsNotNull(type);

			if (Element.Attribute(name) is var attribute && attribute != null)
			{
				try
				{
					return ReadAttribute(type, attribute);
				}
				catch
				{
					// See next line.
				}
			}
			// The fallback delegate runs only when reading fails; a null delegate gives null.
			return defaultValue?.Invoke();
		}

		/// <summary>
		/// Пытается прочитать данные из атрибута в экземпляре класса <see cref="XElement"/>.
		/// </summary>
		/// <param name="type">Тип данных.</param>
		/// <param name="name">Имя атрибута.</param>
		/// <param name="value">Значение атрибута.</param>
		/// <exception cref="ArgumentException">Имя атрибута недопустимо.</exception>
		/// <exception cref="ArgumentNullException">Исключение возникает, если аргумент равен <see langword="null"/>.</exception>
		public bool TryReadAttribute(Type type, string name, out object? value)
		{
			Verify.Argument.IsNotNull(type);

			if (Element.Attribute(name) is var attribute && attribute != null)
			{
				try
				{
					value = ReadAttribute(type, attribute);
					return true;
				}
				catch
				{
					// См. далее.
				}
			}

			value = default;
			return false;
		}

		/// <summary>
		/// Null or "Value" both map to the shared default attribute name, so "Value" and an omitted
		/// name read the same attribute.
		/// </summary>
		private static XName GetAttributeName(string? attributeName)
		{
			if (attributeName == null || attributeName == "Value")
				return Constants.XDefaultAttributeName;

			return XName.Get(attributeName);
		}

		/// <summary>
		/// Пытается прочитать данные из атрибута в значении элемента <paramref name="name"/> в экземпляре класса <see cref="XElement"/>.
		/// </summary>
		/// <typeparam name="T">Тип объекта данных.</typeparam>
		/// <param name="name">Имя параметра.</param>
		/// <param name="value">Значение атрибута.</param>
		/// <exception cref="ArgumentException">Имя атрибута недопустимо.</exception>
		/// <exception cref="ArgumentNullException">Исключение возникает, если аргумент равен <see langword="null"/>.</exception>
		public bool TryReadParameter<T>(string name, out T? value)
		{
			// Passing "Value" selects the default attribute through GetAttributeName.
			return this.TryReadParameter(name, "Value", out value);
		}

		/// <summary>
		/// Читает данные из атрибута в значении элемента <paramref name="name"/> в экземпляре класса <see cref="XElement"/>.
		/// </summary>
		/// <param name="type">Тип данных.</param>
		/// <param name="name">Имя редактируемого параметра.</param>
		/// <param name="attribute">Имя атрибута.</param>
		/// <exception cref="Dalledor.Storage.StorageException">Невозможно проинициализировать данные.<br/>
		/// <b>Внимание!</b> Вложенные экземпляры данного исключения зависят от того, что именно вызвало исключение.</exception>
		/// <exception cref="InvalidDataException">Прочитанная информация в формате XML неверна.</exception>
		/// <exception cref="ArgumentException">Имя атрибута недопустимо.</exception>
		/// <exception cref="ArgumentNullException">Исключение возникает, если аргумент равен <see langword="null"/>.</exception>
		public object ReadParameter(Type type, string name, string attribute)
		{
			Verify.Argument.IsNeitherNullNorWhitespace(name);
			Verify.Argument.IsNeitherNullNorWhitespace(attribute);

			// Unlike ReadParameter<T>, a missing element here throws ArgumentException through
			// RequireElement rather than InvalidDataException.
			XElement element = Element.RequireElement(name);
			return ReadParameter(type, element, GetAttributeName(attribute));
		}

		/// <summary>
		/// Пытается прочитать данные из атрибута в значении элемента <paramref name="name"/> в экземпляре класса <see cref="XElement"/>.
		/// </summary>
		/// <param name="type">Тип данных.</param>
		/// <param name="name">Имя редактируемого параметра.</param>
		/// <param name="attribute">Имя атрибута.</param>
		/// <param name="value">Значение атрибута.</param>
		public bool TryReadParameter(Type type, string name, string attribute, out object? value)
		{
			// A missing element and any read failure both give false with value set to default.
			if (Element.Element(name) is var element && element != null)
			{
				try
				{
					value = ReadParameter(type, element, GetAttributeName(attribute));
					return true;
				}
				catch
				{
					// See next line.
				}
			}
			value = default;
			return false;
		}

		/// <summary>
		/// Читает данные из атрибута в значении элемента <paramref name="name"/> в экземпляре класса <see cref="XElement"/>.
		/// </summary>
		/// <typeparam name="T">Тип объекта данных.</typeparam>
		/// <param name="name">Имя редактируемого параметра.</param>
		/// <param name="attribute">Имя атрибута.</param>
		/// <exception cref="Dalledor.Storage.StorageException">Невозможно проинициализировать данные.<br/>
		/// <b>Внимание!</b> Вложенные экземпляры данного исключения зависят от того, что именно вызвало исключение.</exception>
		/// <exception cref="InvalidDataException">Прочитанная информация в формате XML неверна.</exception>
		/// <exception cref="ArgumentException">Имя атрибута недопустимо.</exception>
		/// <exception cref="ArgumentNullException">Исключение возникает, если аргумент равен <see langword="null"/>.</exception>
		public T ReadParameter<T>(string name, string attribute)
		{
			// Neither argument is validated here; a null attribute name still maps to the default
			// attribute.
			XElement element = Element.Element(name) ?? throw new InvalidDataException("Required element '" + name + "' was not found.");
			return ReadParameter<T>(element, GetAttributeName(attribute));
		}

		/// <summary>
		/// Пытается прочитать данные из атрибута в значении элемента <paramref name="name"/> в экземпляре класса <see cref="XElement"/>.
		/// </summary>
		/// <typeparam name="T">Тип объекта данных.</typeparam>
		/// <param name="name">Имя редактируемого параметра.</param>
		/// <param name="attribute">Имя атрибута.</param>
		/// <param name="value">Значение атрибута.</param>
		/// <exception cref="ArgumentException">Имя или атрибут недопустимы.</exception>
		/// <exception cref="ArgumentNullException">Исключение возникает, если аргумент равен <see langword="null"/>.</exception>
		public bool TryReadParameter<T>(string name, string attribute, out T? value)
		{
			if (Element.Element(name) is var element && element != null)
			{
				try
				{
					// Errors from the typed path, such as a bad primitive value, are caught and
					// reported as false.
					return this.TryReadParameter(element, GetAttributeName(attribute), out value);
				}
				catch
				{
					// See next line.
				}
			}
			value = default;
			return false;
		}

		public override string ToString() => Name;
	}
}
