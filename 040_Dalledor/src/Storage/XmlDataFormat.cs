using System;
using System.IO;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;
using Dalledor.Storage.Xml;

namespace Dalledor.Storage
{
	/// <summary>
	/// Dalledor xml data storage format.
	/// </summary>
	public static class XmlDataFormat
	{
		#region Default

		/// <summary>
		/// The shared settings are used by every default overload. CloseOutput is false so that a
		/// caller's stream stays open after the XmlWriter is disposed.
		/// </summary>
		[NotNull]
		private static readonly XmlWriterSettings DefaultXmlWriterSettings = new XmlWriterSettings()
		{
			Encoding = System.Text.Encoding.UTF8,
			CloseOutput = false,
			Indent = true,
			IndentChars = "\t"
		};

		#endregion
		#region Serialize

		/// <summary>
		/// Serializes an object to a stream.
		/// </summary>
		/// <param name="stream">The stream.</param>
		/// <param name="xmlWriterSettings">The xml writer settings.</param>
		/// <param name="context">The writer context.</param>
		/// <param name="saveFunc">The function to save an object.</param>
		/// <exception cref="ArgumentNullException"/>
		public static async Task SerializeToAsync(Stream stream, XmlWriterSettings xmlWriterSettings, IXmlWriterContext context, Func<IObjectStorageWriter, Task> saveFunc)
		{
			Verify.Argument.IsNotNull(stream, nameof(stream));
			Verify.Argument.IsNotNull(xmlWriterSettings, nameof(xmlWriterSettings));
			Verify.Argument.IsNotNull(context, nameof(context));
			Verify.Argument.IsNotNull(saveFunc, nameof(saveFunc));

			using(var writer = XmlWriter.Create(stream, xmlWriterSettings))
			{
				// The start and the end of the document bracket the callback, so saveFunc must
				// write exactly one root element. Writing none or writing two makes the XmlWriter
				// throw.
				writer.WriteStartDocument();
                // The XmlWriter is synchronous. Awaiting saveFunc while it stays open means the
                // callback must finish all of its writes before the returned task completes.
                await saveFunc(new XmlWriterStorage(context, writer)).ConfigureAwait(false);
				writer.WriteEndDocument();
				// Flushing before disposal pushes the buffered XML into the stream. Because
				// CloseOutput is false, the caller still owns the stream and its position.
				writer.Flush();
			}
		}
		/// <summary>
		/// Serializes an object to a stream.
		/// </summary>
		/// <param name="stream">The stream.</param>
		/// <param name="xmlWriterSettings">The xml writer settings.</param>
		/// <param name="context">The writer context.</param>
		/// <param name="saveFunc">The function to save an object.</param>
		/// <exception cref="ArgumentNullException"/>
		public static void SerializeTo(Stream stream, XmlWriterSettings xmlWriterSettings, IXmlWriterContext context, Action<IObjectStorageWriter> saveFunc)
		{
			Verify.Argument.IsNotNull(stream, nameof(stream));
			Verify.Argument.IsNotNull(xmlWriterSettings, nameof(xmlWriterSettings));
			Verify.Argument.IsNotNull(context, nameof(context));
			Verify.Argument.IsNotNull(saveFunc, nameof(saveFunc));

			using(var writer = XmlWriter.Create(stream, xmlWriterSettings))
			{
				writer.WriteStartDocument();
				saveFunc(new XmlWriterStorage(context, writer));
				writer.WriteEndDocument();
				writer.Flush();
            }
		}
		/// <summary>
		/// Serializes an object to a stream.
		/// </summary>
		/// <param name="stream">The stream.</param>
		/// <param name="xmlWriterSettings">The xml writer settings.</param>
		/// <param name="saveFunc">The function to save an object.</param>
		/// <exception cref="ArgumentNullException"/>
		public static Task SerializeToAsync(Stream stream, XmlWriterSettings xmlWriterSettings, Func<IObjectStorageWriter, Task> saveFunc)
        {
            return SerializeToAsync(stream, xmlWriterSettings, XmlWriterContext.Default, saveFunc);
        }
		/// <summary>
		/// Serializes an object to a stream.
		/// </summary>
		/// <param name="stream">The stream.</param>
		/// <param name="xmlWriterSettings">The xml writer settings.</param>
		/// <param name="saveFunc">The function to save an object.</param>
		/// <exception cref="ArgumentNullException"/>
		public static void SerializeTo(Stream stream, XmlWriterSettings xmlWriterSettings, Action<IObjectStorageWriter> saveFunc)
        {
            SerializeTo(stream, xmlWriterSettings, XmlWriterContext.Default, saveFunc);
        }

		/// <summary>
		/// Serializes an object to a stream.
		/// </summary>
		/// <param name="stream">The stream.</param>
		/// <param name="context">The writer context.</param>
		/// <param name="saveFunc">The function to save an object.</param>
		/// <exception cref="ArgumentNullException"/>
		public static Task SerializeToAsync(Stream stream, IXmlWriterContext context, Func<IObjectStorageWriter, Task> saveFunc)
		{
			// Omitting settings gives tab-indented UTF-8 output.
			return SerializeToAsync(stream, DefaultXmlWriterSettings, context, saveFunc);
        }
        /// <summary>
        /// Serializes an object to a stream.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <param name="context">The writer context.</param>
        /// <param name="saveFunc">The function to save an object.</param>
        /// <exception cref="ArgumentNullException"/>
        public static void SerializeTo(Stream stream, IXmlWriterContext context, Action<IObjectStorageWriter> saveFunc)
        {
            SerializeTo(stream, DefaultXmlWriterSettings, context, saveFunc);
        }

		/// <summary>
		/// Serializes an object to a stream.
		/// </summary>
		/// <param name="stream">The stream.</param>
		/// <param name="saveFunc">The function to save an object.</param>
		/// <exception cref="ArgumentNullException"/>
		public static Task SerializeToAsync(Stream stream, Func<IObjectStorageWriter, Task> saveFunc)
        {
            return SerializeToAsync(stream, DefaultXmlWriterSettings, XmlWriterContext.Default, saveFunc);
        }
        /// <summary>
        /// Serializes an object to a stream.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <param name="saveFunc">The function to save an object.</param>
        /// <exception cref="ArgumentNullException"/>
        public static void SerializeTo(Stream stream, Action<IObjectStorageWriter> saveFunc)
        {
            SerializeTo(stream, DefaultXmlWriterSettings, XmlWriterContext.Default, saveFunc);
        }

		/// <summary>
		/// Serializes an object to a file.
		/// </summary>
		/// <param name="fileName">The name of the file.</param>
		/// <param name="xmlWriterSettings">The xml writer settings.</param>
		/// <param name="context">The writer context.</param>
		/// <param name="saveFunc">The function to save an object.</param>
		/// <exception cref="ArgumentNullException"/>
		/// <exception cref="ArgumentOutOfRangeException"/>
		/// <exception cref="ArgumentException"/>
		public static async Task SerializeToAsync(string fileName, XmlWriterSettings xmlWriterSettings, IXmlWriterContext context, Func<IObjectStorageWriter, Task> saveFunc)
		{
			Verify.Argument.IsNeitherNullNorWhitespace(fileName, nameof(fileName));
			Verify.Argument.IsNotNull(xmlWriterSettings, nameof(xmlWriterSettings));
			Verify.Argument.IsNotNull(context, nameof(context));
			Verify.Argument.IsNotNull(saveFunc, nameof(saveFunc));

			// FileMode.Create truncates an existing file before the callback runs, so a failing
			// saveFunc leaves a partial or empty file. FileShare.None blocks other readers
			// meanwhile.
			using(var fs = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.None))
			{
				// Awaiting inside the using keeps the file open until the async save has
				// completed.
				await SerializeToAsync(fs, xmlWriterSettings, context, saveFunc).ConfigureAwait(false);
			}
        }
        /// <summary>
        /// Serializes an object to a file.
        /// </summary>
        /// <param name="fileName">The name of the file.</param>
        /// <param name="xmlWriterSettings">The xml writer settings.</param>
        /// <param name="context">The writer context.</param>
        /// <param name="saveFunc">The function to save an object.</param>
        /// <exception cref="ArgumentNullException"/>
        /// <exception cref="ArgumentOutOfRangeException"/>
        /// <exception cref="ArgumentException"/>
        public static void SerializeTo(string fileName, XmlWriterSettings xmlWriterSettings, IXmlWriterContext context, Action<IObjectStorageWriter> saveFunc)
        {
            Verify.Argument.IsNeitherNullNorWhitespace(fileName, nameof(fileName));
            Verify.Argument.IsNotNull(xmlWriterSettings, nameof(xmlWriterSettings));
            Verify.Argument.IsNotNull(context, nameof(context));
            Verify.Argument.IsNotNull(saveFunc, nameof(saveFunc));

            using (var fs = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                SerializeTo(fs, xmlWriterSettings, context, saveFunc);
            }
        }

		/// <summary>
		/// Serializes an object to a file.
		/// </summary>
		/// <param name="fileName">The name of the file.</param>
		/// <param name="context">The writer context.</param>
		/// <param name="saveFunc">The function to save an object.</param>
		/// <exception cref="ArgumentNullException"/>
		/// <exception cref="ArgumentOutOfRangeException"/>
		/// <exception cref="ArgumentException"/>
		public static Task SerializeToAsync(string fileName, IXmlWriterContext context, Func<IObjectStorageWriter, Task> saveFunc)
		{
			return SerializeToAsync(fileName, DefaultXmlWriterSettings, context, saveFunc);
        }
        /// <summary>
        /// Serializes an object to a file.
        /// </summary>
        /// <param name="fileName">The name of the file.</param>
        /// <param name="context">The writer context.</param>
        /// <param name="saveFunc">The function to save an object.</param>
        /// <exception cref="ArgumentNullException"/>
        /// <exception cref="ArgumentOutOfRangeException"/>
        /// <exception cref="ArgumentException"/>
        public static void SerializeTo(string fileName, IXmlWriterContext context, Action<IObjectStorageWriter> saveFunc)
        {
            SerializeTo(fileName, DefaultXmlWriterSettings, context, saveFunc);
        }

		/// <summary>
		/// Serializes an object to a file.
		/// </summary>
		/// <param name="fileName">The name of the file.</param>
		/// <param name="xmlWriterSettings">The xml writer settings.</param>
		/// <param name="saveFunc">The function to save an object.</param>
		/// <exception cref="ArgumentNullException"/>
		/// <exception cref="ArgumentOutOfRangeException"/>
		/// <exception cref="ArgumentException"/>
		public static Task SerializeToAsync(string fileName, XmlWriterSettings xmlWriterSettings, Func<IObjectStorageWriter, Task> saveFunc)
        {
            return SerializeToAsync(fileName, xmlWriterSettings, XmlWriterContext.Default, saveFunc);
        }
        /// <summary>
        /// Serializes an object to a file.
        /// </summary>
        /// <param name="fileName">The name of the file.</param>
        /// <param name="xmlWriterSettings">The xml writer settings.</param>
        /// <param name="saveFunc">The function to save an object.</param>
        /// <exception cref="ArgumentNullException"/>
        /// <exception cref="ArgumentOutOfRangeException"/>
        /// <exception cref="ArgumentException"/>
        public static void SerializeTo(string fileName, XmlWriterSettings xmlWriterSettings, Action<IObjectStorageWriter> saveFunc)
        {
            SerializeTo(fileName, xmlWriterSettings, XmlWriterContext.Default, saveFunc);
        }

		/// <summary>
		/// Serializes an object to a file.
		/// </summary>
		/// <param name="fileName">The name of the file.</param>
		/// <param name="saveFunc">The function to save an object.</param>
		/// <exception cref="ArgumentNullException"/>
		/// <exception cref="ArgumentOutOfRangeException"/>
		/// <exception cref="ArgumentException"/>
		public static Task SerializeToAsync(string fileName, Func<IObjectStorageWriter, Task> saveFunc)
		{
			return SerializeToAsync(fileName, DefaultXmlWriterSettings, XmlWriterContext.Default, saveFunc);
        }
        /// <summary>
        /// Serializes an object to a file.
        /// </summary>
        /// <param name="fileName">The name of the file.</param>
        /// <param name="saveFunc">The function to save an object.</param>
        /// <exception cref="ArgumentNullException"/>
        /// <exception cref="ArgumentOutOfRangeException"/>
        /// <exception cref="ArgumentException"/>
        public static void SerializeTo(string fileName, Action<IObjectStorageWriter> saveFunc)
        {
            SerializeTo(fileName, DefaultXmlWriterSettings, XmlWriterContext.Default, saveFunc);
        }

		#endregion
		#region Deserialize

		/// <summary>
		/// Deserializes an object from a stream.
		/// </summary>
		/// <param name="stream">The stream.</param>
		/// <param name="context">The reader context.</param>
		/// <param name="loadFunc">The function to load an object.</param>
		/// <exception cref="ArgumentNullException"/>
		public static Task DeserializeFromAsync(Stream stream, IXmlReaderContext context, Func<IObjectStorageReader, Task> loadFunc)
		{
			Verify.Argument.IsNotNull(stream, nameof(stream));
			Verify.Argument.IsNotNull(context, nameof(context));
			Verify.Argument.IsNotNull(loadFunc, nameof(loadFunc));

			// The whole document is parsed into memory up front, so malformed XML throws before
			// loadFunc is called and the returned task is never created.
			var doc = XDocument.Load(stream);

			// The stream is not read again after the load, so loadFunc works entirely on the
			// parsed document.
			return loadFunc(new XDocumentReader(context, doc));
		}
		/// <summary>
		/// Deserializes an object from a stream.
		/// </summary>
		/// <param name="stream">The stream.</param>
		/// <param name="context">The reader context.</param>
		/// <param name="loadFunc">The function to load an object.</param>
		/// <exception cref="ArgumentNullException"/>
		public static void DeserializeFrom(Stream stream, IXmlReaderContext context, Action<IObjectStorageReader> loadFunc)
		{
			Verify.Argument.IsNotNull(stream, nameof(stream));
			Verify.Argument.IsNotNull(context, nameof(context));
			Verify.Argument.IsNotNull(loadFunc, nameof(loadFunc));

			var doc = XDocument.Load(stream);
			loadFunc(new XDocumentReader(context, doc));
		}
		/// <summary>
		/// Deserializes an object from a stream.
		/// </summary>
		/// <param name="stream">The stream.</param>
		/// <param name="loadFunc">The function to load an object.</param>
		/// <exception cref="ArgumentNullException"/>
		public static Task DeserializeFromAsync(Stream stream, Func<IObjectStorageReader, Task> loadFunc)
        {
            return DeserializeFromAsync(stream, XmlReaderContext.Default, loadFunc);
        }
        /// <summary>
        /// Deserializes an object from a stream.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <param name="loadFunc">The function to load an object.</param>
        /// <exception cref="ArgumentNullException"/>
        public static void DeserializeFrom(Stream stream, Action<IObjectStorageReader> loadFunc)
        {
            DeserializeFrom(stream, XmlReaderContext.Default, loadFunc);
        }

		/// <summary>
		/// Deserializes an object from a stream.
		/// </summary>
		/// <typeparam name="T">The type of an object.</typeparam>
		/// <param name="stream">The stream.</param>
		/// <param name="context">The reader context.</param>
		/// <param name="loadFunc">The function to load an object.</param>
		/// <exception cref="ArgumentNullException"/>
		public static Task<T> DeserializeFromAsync<T>(Stream stream, IXmlReaderContext context, Func<IObjectStorageReader, Task<T>> loadFunc)
		{
			Verify.Argument.IsNotNull(stream, nameof(stream));
			Verify.Argument.IsNotNull(context, nameof(context));
			Verify.Argument.IsNotNull(loadFunc, nameof(loadFunc));

			var doc = XDocument.Load(stream);

			return loadFunc(new XDocumentReader(context, doc));
		}
		/// <summary>
		/// Deserializes an object from a stream.
		/// </summary>
		/// <typeparam name="T">The type of an object.</typeparam>
		/// <param name="stream">The stream.</param>
		/// <param name="context">The reader context.</param>
		/// <param name="loadFunc">The function to load an object.</param>
		/// <exception cref="ArgumentNullException"/>
		public static T DeserializeFrom<T>(Stream stream, IXmlReaderContext context, Func<IObjectStorageReader, T> loadFunc)
		{
			Verify.Argument.IsNotNull(stream, nameof(stream));
			Verify.Argument.IsNotNull(context, nameof(context));
			Verify.Argument.IsNotNull(loadFunc, nameof(loadFunc));

			var doc = XDocument.Load(stream);
			return loadFunc(new XDocumentReader(context, doc));
		}
		/// <summary>
		/// Deserializes an object from a stream.
		/// </summary>
		/// <typeparam name="T">The type of an object.</typeparam>
		/// <param name="stream">The stream.</param>
		/// <param name="loadFunc">The function to load an object.</param>
		/// <exception cref="ArgumentNullException"/>
		public static Task<T> DeserializeFromAsync<T>(Stream stream, Func<IObjectStorageReader, Task<T>> loadFunc)
        {
            return DeserializeFromAsync<T>(stream, XmlReaderContext.Default, loadFunc);
        }
        /// <summary>
        /// Deserializes an object from a stream.
        /// </summary>
        /// <typeparam name="T">The type of an object.</typeparam>
        /// <param name="stream">The stream.</param>
        /// <param name="loadFunc">The function to load an object.</param>
        /// <exception cref="ArgumentNullException"/>
        public static T DeserializeFrom<T>(Stream stream, Func<IObjectStorageReader, T> loadFunc)
        {
            return DeserializeFrom<T>(stream, XmlReaderContext.Default, loadFunc);
        }

		/// <summary>
		/// Deserializes an object from a file.
		/// </summary>
		/// <param name="fileName">The name of the file.</param>
		/// <param name="context">The reader context.</param>
		/// <param name="loadFunc">The function to load an object.</param>
		/// <exception cref="ArgumentNullException"/>
		/// <exception cref="ArgumentOutOfRangeException"/>
		/// <exception cref="ArgumentException"/>
		public static async Task DeserializeFromAsync(string fileName, IXmlReaderContext context, Func<IObjectStorageReader, Task> loadFunc)
		{
			Verify.Argument.IsNeitherNullNorWhitespace(fileName, nameof(fileName));
			Verify.Argument.IsNotNull(context, nameof(context));
			Verify.Argument.IsNotNull(loadFunc, nameof(loadFunc));

			// FileShare.Read lets other readers open the file at the same time but blocks writers
			// during the load.
			using(var fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
                // The file must outlive the load function's task, which is why the await sits
                // inside the using block.
                await DeserializeFromAsync(fs, context, loadFunc).ConfigureAwait(false);
            }
        }
        /// <summary>
        /// Deserializes an object from a file.
        /// </summary>
        /// <param name="fileName">The name of the file.</param>
        /// <param name="context">The reader context.</param>
        /// <param name="loadFunc">The function to load an object.</param>
        /// <exception cref="ArgumentNullException"/>
        /// <exception cref="ArgumentOutOfRangeException"/>
        /// <exception cref="ArgumentException"/>
        public static void DeserializeFrom(string fileName, IXmlReaderContext context, Action<IObjectStorageReader> loadFunc)
        {
            Verify.Argument.IsNeitherNullNorWhitespace(fileName, nameof(fileName));
            Verify.Argument.IsNotNull(context, nameof(context));
            Verify.Argument.IsNotNull(loadFunc, nameof(loadFunc));

            using (var fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                DeserializeFrom(fs, context, loadFunc);
            }
        }

		/// <summary>
		/// Deserializes an object from a file.
		/// </summary>
		/// <param name="fileName">The name of the file.</param>
		/// <param name="loadFunc">The function to load an object.</param>
		/// <exception cref="ArgumentNullException"/>
		/// <exception cref="ArgumentOutOfRangeException"/>
		/// <exception cref="ArgumentException"/>
		public static Task DeserializeFromAsync(string fileName, Func<IObjectStorageReader, Task> loadFunc)
        {
            return DeserializeFromAsync(fileName, XmlReaderContext.Default, loadFunc);
        }
        /// <summary>
        /// Deserializes an object from a file.
        /// </summary>
        /// <param name="fileName">The name of the file.</param>
        /// <param name="loadFunc">The function to load an object.</param>
        /// <exception cref="ArgumentNullException"/>
        /// <exception cref="ArgumentOutOfRangeException"/>
        /// <exception cref="ArgumentException"/>
        public static void DeserializeFrom(string fileName, Action<IObjectStorageReader> loadFunc)
        {
            DeserializeFrom(fileName, XmlReaderContext.Default, loadFunc);
        }

		/// <summary>
		/// Deserializes an object from a file.
		/// </summary>
		/// <typeparam name="T">The type of an object.</typeparam>
		/// <param name="fileName">The name of the file.</param>
		/// <param name="context">The reader context.</param>
		/// <param name="loadFunc">The function to load an object.</param>
		/// <exception cref="ArgumentNullException"/>
		/// <exception cref="ArgumentOutOfRangeException"/>
		/// <exception cref="ArgumentException"/>
		public static async Task<T> DeserializeFromAsync<T>(string fileName, IXmlReaderContext context, Func<IObjectStorageReader, Task<T>> loadFunc)
		{
			Verify.Argument.IsNeitherNullNorWhitespace(fileName, nameof(fileName));
			Verify.Argument.IsNotNull(context, nameof(context));
			Verify.Argument.IsNotNull(loadFunc, nameof(loadFunc));

			using(var fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				return await DeserializeFromAsync<T>(fs, context, loadFunc).ConfigureAwait(false);
			}
		}
		/// <summary>
		/// Deserializes an object from a file.
		/// </summary>
		/// <typeparam name="T">The type of an object.</typeparam>
		/// <param name="fileName">The name of the file.</param>
		/// <param name="context">The reader context.</param>
		/// <param name="loadFunc">The function to load an object.</param>
		/// <exception cref="ArgumentNullException"/>
		/// <exception cref="ArgumentOutOfRangeException"/>
		/// <exception cref="ArgumentException"/>
		public static T DeserializeFrom<T>(string fileName, IXmlReaderContext context, Func<IObjectStorageReader, T> loadFunc)
		{
			Verify.Argument.IsNeitherNullNorWhitespace(fileName, nameof(fileName));
			Verify.Argument.IsNotNull(context, nameof(context));
			Verify.Argument.IsNotNull(loadFunc, nameof(loadFunc));

			using(var fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				return DeserializeFrom<T>(fs, context, loadFunc);
			}
		}

		/// <summary>
		/// Deserializes an object from a file.
		/// </summary>
		/// <typeparam name="T">The type of an object.</typeparam>
		/// <param name="fileName">The name of the file.</param>
		/// <param name="loadFunc">The function to load an object.</param>
		/// <exception cref="ArgumentNullException"/>
		/// <exception cref="ArgumentOutOfRangeException"/>
		/// <exception cref="ArgumentException"/>
		public static Task<T> DeserializeFromAsync<T>(string fileName, Func<IObjectStorageReader, Task<T>> loadFunc)
        {
            return DeserializeFromAsync<T>(fileName, XmlReaderContext.Default, loadFunc);
        }
        /// <summary>
        /// Deserializes an object from a file.
        /// </summary>
        /// <typeparam name="T">The type of an object.</typeparam>
        /// <param name="fileName">The name of the file.</param>
        /// <param name="loadFunc">The function to load an object.</param>
        /// <exception cref="ArgumentNullException"/>
        /// <exception cref="ArgumentOutOfRangeException"/>
        /// <exception cref="ArgumentException"/>
        public static T DeserializeFrom<T>(string fileName, Func<IObjectStorageReader, T> loadFunc)
        {
            return DeserializeFrom<T>(fileName, XmlReaderContext.Default, loadFunc);
        }
		#endregion
	}
}
