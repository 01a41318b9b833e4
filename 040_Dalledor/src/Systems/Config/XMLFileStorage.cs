/*
 * Stores configuration sections and their parameters as an XML document, either in a file or in a
 * stream supplied by the caller. Serialize builds a Configuration root element with one child
 * element per section and one per parameter, and a registered type handler writes each value.
 * Handlers for arrays, collections, pairs, dictionaries and property bags call SerializeValue or
 * DeserializeValue again for each item, so nested values recurse through the same path.
 * Deserialize reads the same shape back, using each node's Type attribute to pick a handler, and
 * it logs rather than throws for sections or parameters it cannot read. In file mode a
 * FileSystemWatcher reports writes to the file as configuration updates, and Serialize pauses the
 * watcher while it writes.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using System.Xml;
using System.Reflection;

namespace Dalledor.Systems.Config {
	using System.Drawing;
	using System.Net;
	using Diagnostics.Utility;



	/// <summary>
	/// Provides methods for storing configuration in in XML files.
	/// </summary>
	/// <remarks>
	/// <para>The default configuration file name is derived from the name of the current application executable file with <i>*.cfg</i> extension.</para>
	/// <para>Note that file path is canonicalized on initialization of this storage, file name and directory existance are checked.</para>
	/// </remarks>
	public sealed class XMLFileStorage : BaseStorage<XMLSerializationContext> {
		/// <summary>
		/// stores the full path of XML file
		/// </summary>
		private readonly String _fullpath;
		/// <summary>
		/// Set only by the stream constructor. When it is non-null it replaces the file path for
		/// both reading and writing, and no file watcher is created.
		/// </summary>
		private readonly Stream _stream;
		/// <summary>
		/// file watching object
		/// </summary>
		private readonly FileSystemWatcher _fsw;

		/// <summary>
		/// These attribute and element names are shared by the save and load code of the handlers
		/// below. Renaming one that both sides use makes files written before the change
		/// unreadable.
		/// </summary>
		private const string NAME_STRING = "Name";
		private const string TYPE_STRING = "Type";
		private const string VALUE_STRING = "Value";
		private const string KEY_STRING = "Key";
		/// <summary>
		/// Separates the per-dimension lengths in the Dimensions attribute of a multi-dimensional
		/// array. For example, a 2 by 3 array is written as 2;3.
		/// </summary>
		private const char DIMENSION_SEPARATOR_CHAR = ';';
		private const string DIMENSIONS_ATTRIBUTE = "Dimensions";
		private const string ELEMENT_TYPE_ATTRIBUTE = "ElementType";
		private const string X_STRING = "X";
		private const string Y_STRING = "Y";
		private const string LEFT_STRING = "Left";
		private const string TOP_STRING = "Top";
		private const string WIDTH_STRING = "Width";
		private const string HEIGHT_STRING = "Height";
		private const string SIZE_STRING = "Size";
		private const string STYLE_STRING = "Style";
		private const string GDI_CHAR_SET_STRING = "GdiCharSet";
		private const string CONFIGURATION_STRING = "Configuration";

		/// <summary>
		/// Gets the full name (including the file path) of the XML file
		/// containing the configurationdata.
		/// </summary>
		/// <value>The full path of the XML file.</value>
		public String FullPath { get { return _fullpath; } }
		/// <summary>
		/// stream file encoding
		/// </summary>
		/// <value>The encoding.</value>
		public Encoding Encoding { get; set; }
		/// <summary>
		/// stream file formatiing
		/// </summary>
		/// <value>The formatting.</value>
		public Formatting Formatting { get; set; }
		/// <summary>
		/// stream file indentation level
		/// </summary>
		/// <value>The indentation.</value>
		public Int32 Indentation { get; set; }

		/// <summary>
		/// Runs once, before the class is first used, and registers one handler per supported type.
		/// Both save and load look handlers up through GetTypeHandler. A type with no handler is
		/// skipped with a warning on save and rejected with an exception on load.
		/// </summary>
		static XMLFileStorage() {
			RegisterTypeHandler(new PropertyBagHandler());
			RegisterTypeHandler(new EnumHandler());
			RegisterTypeHandler(new ArrayHandler());
			RegisterTypeHandler(new StringHandler());
			RegisterTypeHandler(new BooleanHandler());
			RegisterTypeHandler(new CharHandler());
			RegisterTypeHandler(new ByteHandler());
			RegisterTypeHandler(new SByteHandler());
			RegisterTypeHandler(new Int16Handler());
			RegisterTypeHandler(new Int32Handler());
			RegisterTypeHandler(new Int64Handler());
			RegisterTypeHandler(new UInt16Handler());
			RegisterTypeHandler(new UInt32Handler());
			RegisterTypeHandler(new UInt64Handler());
			RegisterTypeHandler(new SingleHandler());
			RegisterTypeHandler(new DoubleHandler());
			RegisterTypeHandler(new DecimalHandler());
			RegisterTypeHandler(new DateTimeHandler());
			RegisterTypeHandler(new DateTimeOffsetHandler());
			RegisterTypeHandler(new TimeSpanHandler());
			RegisterTypeHandler(new GuidHandler());
			RegisterTypeHandler(new VersionHandler());
			RegisterTypeHandler(new TypeHandler());
			RegisterTypeHandler(new PointHandler());
			RegisterTypeHandler(new PointFHandler());
			RegisterTypeHandler(new SizeHandler());
			RegisterTypeHandler(new SizeFHandler());
			RegisterTypeHandler(new RectangleHandler());
			RegisterTypeHandler(new RectangleFHandler());
			RegisterTypeHandler(new FontHandler());
			RegisterTypeHandler(new ColorHandler());
			RegisterTypeHandler(new IPAddressHandler());
			RegisterTypeHandler(new IPEndPointHandler());
			RegisterTypeHandler(new GenericListHandler());
			RegisterTypeHandler(new GenericCollectionHandler());
			RegisterTypeHandler(new GenericLinkedListHandler());
			RegisterTypeHandler(new GenericKeyValuePairHandler());
			RegisterTypeHandler(new GenericDictionaryHandler());
		}
		/// <summary>
		/// Creates new XML file storage on the specified path.
		/// </summary>
		/// <param name="fileName">The name of XML file containing configuration information.</param>
		public XMLFileStorage(String fileName) {
			// Rejects null, empty or whitespace names before any path work is done.
			Verify.Argument.IsNeitherNullNorWhitespace(fileName, nameof(fileName));
			// GetFullPath resolves a relative name against the current directory at construction
			// time, so later changes to the current directory don't move the stored path.
			_fullpath = Path.GetFullPath(fileName);
			string dir = Path.GetDirectoryName(_fullpath);
			// Only the directory has to exist. A missing file is accepted: Deserialize then
			// returns no sections, and Serialize creates the file.
			Verify.Argument.IsTrue(Directory.Exists(dir), nameof(fileName), $"Directory '{dir}' not found.");

			// The watcher filters on the file name alone and on last-write changes only, so other
			// files in the directory and attribute-only changes raise no updates.
			_fsw = new FileSystemWatcher(dir, Path.GetFileName(fileName)) {
				NotifyFilter = NotifyFilters.LastWrite
			};
			_fsw.Changed += OnFileChanged;
			// Events start at once and arrive on thread-pool threads, so OnFileChanged runs off
			// the thread that created the storage.
			_fsw.EnableRaisingEvents = true;

			// The defaults are UTF-8 and indented output with two indent characters per level. The
			// public properties can change them before the next Serialize.
			Encoding = Encoding.UTF8;
			Formatting = Formatting.Indented;
			Indentation = 2;
		}
		/// <summary>
		/// Creates new XML file storage on the existing stream.
		/// </summary>
		/// <param name="stream">The <see cref="Stream"/> object containing configuration information.</param>
		public XMLFileStorage(Stream stream) {
			// This mode sets up no path and no watcher, so FullPath returns null and nothing
			// reports outside changes.
			Verify.Argument.IsNotNull(stream, nameof(stream));
			// The stream is kept as given and is never closed here. Serialize needs it to support
			// Position and SetLength, and Deserialize needs it to be readable and to support
			// setting Position.
			_stream = stream;
			Encoding = Encoding.UTF8;
			Formatting = Formatting.Indented;
			Indentation = 2;
		}
		/// <summary>
		/// Creates the XML file storage with default filename.
		/// </summary>
		public XMLFileStorage()
			: this(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Path.ChangeExtension(Path.GetFileName(PathHelper.ExecutablePath), "cfg"))) {
			// The chained constructor builds the path from the executable's file name with its
			// extension replaced by cfg, in the application base directory. For example, a program
			// app.exe uses app.cfg beside it.
			Encoding = Encoding.UTF8;
			Formatting = Formatting.Indented;
			Indentation = 2;
		}

		/// <summary>
		/// Writes one value as an element named after the XML-encoded name under parent. The
		/// element is appended only after the handler and the type info have filled it, so an
		/// exception from the handler leaves parent unchanged.
		/// </summary>
		private static void SerializeValue(Configuration config, XmlDocument doc, XmlNode parent, string name, object value, Type type, bool writeType) {
			ITypeHandler th = GetTypeHandler(type);
			if (th != null) {
				// EncodeName escapes characters that XML names forbid, such as a space or a
				// leading digit. Deserialize reverses this with DecodeName.
				XmlElement element = doc.CreateElement(XmlConvert.EncodeName(name));
				XMLSerializationContext ctx = new XMLSerializationContext(config, type, doc, element) {WriteType = writeType};
				if (value != null) {
					th.Save(ctx, value);
				}
				else {
					// A null value is recorded as NullValue="true" rather than left out, so
					// DeserializeValue can return null while still knowing the declared type.
					XmlAttribute attr = doc.CreateAttribute("NullValue");
					attr.Value = XmlConvert.ToString(true);
					element.Attributes.Append(attr);
				}

				// When requested, type info is written for null values too, because the loader
				// reads the Type attribute to pick a handler even for a null entry.
				if (writeType) {
					ctx.StoreTypeInfo(WrapTypeName(type.AssemblyQualifiedName));
				}
				parent.AppendChild(element);
				return;
			}
			// With no handler, nothing is appended and only a warning is logged, so the caller
			// sees no exception.
			Log.WarnFormat("Сериализация типа '{0}' не поддерживается, параметр '{1}' не может быть сохранен.", type, name);
		}
		/// <summary>
		/// Marks the parameter as saved once SerializeValue returns. This includes the case where
		/// its type had no handler and nothing was written. If the handler throws, Modified stays
		/// true.
		/// </summary>
		private static void SerializeValue(Configuration config, XmlDocument doc, XmlNode parent, Parameter p, bool writeType) {
			SerializeValue(config, doc, parent, p.Name, p.Value, p.Type, writeType);
			// mark changes as saved
			p.Modified = false;
		}
		/// <summary>
		/// Takes the type from the node's own Type attribute. Handlers that may meet nodes without
		/// one check first and pass a declared type instead; in Deserialize, such a node fails
		/// inside the per-parameter try and is logged and dropped.
		/// </summary>
		private static DeserializationResult DeserializeValue(Configuration config, XmlDocument doc, XmlNode node) {
			return DeserializeValue(config, doc, node, node.Attributes[TYPE_STRING].Value);
		}
		/// <summary>
		/// GetTypeByName returns null for a name it cannot resolve. That case becomes an
		/// XMLDeserializationException, which callers log before dropping the parameter.
		/// </summary>
		private static DeserializationResult DeserializeValue(Configuration config, XmlDocument doc, XmlNode node, string type) {
			Type t = GetTypeByName(type);
			if (t == null) {
				throw new XMLDeserializationException($"Type '{type}' is not found.");
			}
			return DeserializeValue(config, doc, node, t);
		}
		/// <summary>
		/// Returns the value together with the type that the rebuilt Parameter should carry. A node
		/// marked NullValue skips the handler and yields null with the declared type. Any handler
		/// failure is wrapped together with the node name so the caller can log it and drop the
		/// parameter.
		/// </summary>
		private static DeserializationResult DeserializeValue(Configuration config, XmlDocument doc, XmlNode node, Type type) {
			ITypeHandler th = GetTypeHandler(type);
			if (th != null) {
				object v = null;
				if (node.Attributes["NullValue"] == null) {
					try {
						v = th.Load(new XMLSerializationContext(config, type, doc, node));
					}
					catch (Exception ex) {
						throw new XMLDeserializationException($"Failed to deserialize type '{type}', parameter '{node.Name}' dropped.", ex);
					}
					// A loaded PropertyBag reports its ContainedType rather than PropertyBag, so
					// the rebuilt Parameter carries the type the bag stands in for.
					if (type == typeof(PropertyBag) && v != null) {
						type = ((PropertyBag)v).ContainedType;
					}
				}
				return new DeserializationResult(v, type);
			}
			throw new XMLDeserializationException($"Deserialization of '{type}' is not supported, parameter '{node.Name}' dropped.");
		}

		/// <summary>
		/// The watcher calls this on a thread-pool thread for every last-write notification, and a
		/// single save by another program can raise it more than once.
		/// </summary>
		private void OnFileChanged(object sender, FileSystemEventArgs e) {
			RaiseConfigurationUpdated();
		}
		/// <summary>
		/// These internal helpers forward to the inherited type-name helpers, giving the rest of
		/// the assembly the same name format and lookup that this storage uses.
		/// </summary>
		internal static string WrapTypeName(Type type) {
			return WrapTypeName(type.AssemblyQualifiedName);
		}
		internal static string WrapTypeNameString(string typeName) {
			return WrapTypeName(typeName);
		}
		internal static Type GetTypeFromString(string typeName) {
			return GetTypeByName(typeName);
		}


		#region StorageInfo Members
		/// <summary>
		/// Gets a value indicating whether this storage can be read.
		/// </summary>
		/// <value><value>true</value> by default.</value>
		public override Boolean CanRead { get { return true; } }
		/// <summary>
		/// Gets a value indicating whether this storage can be written.
		/// </summary>
		/// <value><value>true</value> by default.</value>
		public override Boolean CanWrite { get { return true; } }
		#endregion StorageInfo Members

		#region Storage Members
		/// <summary>
		/// Serializes the configuration information to the storage.
		/// </summary>
		/// <param name="config">The configuration to save.</param>
		public override void Serialize(Configuration config, Dictionary<string, Section> sections) {
			// Builds the whole document in memory and opens the target only after that is done. A
			// parameter that fails to serialize is logged and left out, and the rest of the
			// section is still written.
			XmlDocument doc = new XmlDocument();
			XmlElement root = doc.CreateElement(CONFIGURATION_STRING);
			doc.AppendChild(root);
			foreach (KeyValuePair<string, Section> entry in sections) {
				// Each section becomes an element even if every one of its parameters fails, so an
				// empty section still loads back as an empty section.
				XmlElement sect = doc.CreateElement(XmlConvert.EncodeName(entry.Key));
				foreach (Parameter parameter in entry.Value) {
					try {
						SerializeValue(config, doc, sect, parameter, true);
					}
					catch (Exception ex) {
						Log.Error($"Error serializing parameter '{sect.Name}\\{parameter.Name}' ({parameter.Type})", ex);
					}
				}
				root.AppendChild(sect);
			}

			// disable file system watching if it is temporarily enabled
			if (_fsw != null) {
				// Pausing the watcher keeps this storage's own write from being reported as an
				// outside update. The finally below turns it back on even if writing fails.
				_fsw.EnableRaisingEvents = false;
			}
			try {
				if (_stream != null) {
					// The document is written from the current position, and the stream is put
					// back at that position afterwards, so the next Deserialize reads what was
					// just written.
					long pos = _stream.Position;
					try	{
						// The writer is flushed but not disposed, because closing an XmlTextWriter
						// also closes the stream it writes to, and this storage keeps using that
						// stream.
						XmlTextWriter writer = new XmlTextWriter(_stream, Encoding) {
							Formatting = Formatting,
							Indentation = Indentation
						};
						doc.Save(writer);
						writer.Flush();
						// Truncates at the end of the new document so that leftover bytes from a
						// longer earlier document don't trail it. For example, a 300-byte save
						// starting at pos over 500 old bytes sets the length to pos + 300.
						_stream.SetLength(_stream.Position);
					}
					finally {
						_stream.Position = pos;
					}
				}
				else {
					// In file mode the XmlTextWriter path constructor creates or overwrites the
					// file. Disposing the writer closes the file before the finally re-enables the
					// watcher.
					using (XmlTextWriter writer = new XmlTextWriter(_fullpath, Encoding) {
						Formatting = Formatting,
						Indentation = Indentation
					}) {
						doc.Save(writer);
						writer.Flush();
					}
				}
			}
			finally {
				// reenable file system watching
				if (_fsw != null) {
					_fsw.EnableRaisingEvents = true;
				}
			}
		}
		/// <summary>
		/// Deserializes the configuration information.
		/// </summary>
		/// <param name="configuration">The configuration other methods should use as a base for sections and parameters.</param>
		public override Dictionary<string, Section> Deserialize(Configuration configuration) {
			// A source that cannot be opened or parsed returns this empty dictionary instead of
			// throwing, so the caller gets no stored sections.
			Dictionary<string, Section> result = new Dictionary<string, Section>();
			XmlDocument doc = new XmlDocument();
			// open document file or stream
			if (_stream != null) {
				// The position is restored after a successful load, as Serialize does, so repeated
				// loads read the same document.
				long pos = _stream.Position;
				try {
					doc.Load(_stream);
				}
				catch (Exception ex)	{
					Log.Warn("Error loading XML from stream.", ex);
					return result;
				}
				_stream.Position = pos;
			}
			else if (File.Exists(_fullpath)) {
				// The file can disappear between File.Exists and Load. Those two cases return an
				// empty result without logging, while malformed XML or access errors are logged as
				// warnings.
				try {
					doc.Load(_fullpath);
				}
				catch (FileNotFoundException) {
					return result;
				}
				catch (DirectoryNotFoundException) {
					return result;
				}
				catch (Exception ex)	{
					Log.Warn($"Error loading XML configuration file '{_fullpath}'.", ex);
					return result;
				}
			}
			else {
				// A missing file is the normal first-run case, so it is logged only at info level.
				Log.Info($"Config file '{_fullpath}' not found, default configuration will be used.");
				return result;
			}
			// parse document content
			foreach (XmlNode section in doc.DocumentElement) {
				Section sect = new Section(configuration, XmlConvert.DecodeName(section.Name));
				// Dictionary.Add throws on a repeated section name. Only the first section with
				// that name is kept, and a later one is skipped together with all its parameters.
				try {
					result.Add(sect.Name, sect);
				}
				catch (Exception ex) {
					Log.Warn($"Unable to load section '{sect.Name}'", ex);
					continue;
				}
				foreach (XmlNode p in section.ChildNodes) {
					DeserializationResult v = null;
					// A parameter that fails leaves v null and is skipped, while the rest of the
					// section still loads. XMLDeserializationException is logged as a warning and
					// any other exception as an error.
					try {
						v = DeserializeValue(configuration, doc, p);
					}
					catch (XMLDeserializationException e1) {
						Log.Warn(e1.Message, e1);
					}
					catch (Exception ex) {
						Log.Error($"Error deserializing parameter '{section.Name}\\{p.Name}' node.", ex);
					}

					if (v != null) {
						// The decoded name becomes the parameter key, so an element written as
						// Window_x0020_Size comes back as Window Size.
						string pn = XmlConvert.DecodeName(p.Name);
						Parameter par = new Parameter(configuration, pn, v.Type, v.Value, false);
						sect.AddParameter(par);
					}
				}
			}
			return result;
		}
		#endregion Storage Members

		#region Static helper methods
		/// <summary>
		/// Picks the element name for each item of an array or collection. Array types become
		/// Array, and the fixed generic names apply only when itemType is exactly the open
		/// definition; anything else uses Type.Name, such as Int32, or List`1 for a
		/// List&lt;int&gt;, which EncodeName then escapes. Loaders read items by position and
		/// ignore this name.
		/// </summary>
		private static string GetSmartItemName(Type itemType) {
			if (itemType.IsArray) {
				return "Array";
			}
			if (itemType.IsGenericType) {
				if (itemType == typeof(List<>)) {
					return "List";
				}
				if (itemType == typeof(LinkedList<>)) {
					return "LinkedList";
				}
				if (itemType == typeof(Dictionary<,>)) {
					return "Dictionary";
				}
				
			}
			return itemType.Name;
		}
		#endregion Static helper methods

		/// <summary>
		/// Pairs a loaded value with the type its Parameter should carry. The single-argument
		/// constructor infers that type: a PropertyBag's ContainedType, otherwise the runtime type,
		/// or object when the value is null.
		/// </summary>
		private sealed class DeserializationResult : IDeserializationResult {
			public DeserializationResult(object value, Type type) {
				Value = value;
				Type = type;
			}

			public DeserializationResult(object value) {
				Value = value;
				PropertyBag pb;
				if ((pb = value as PropertyBag) != null) {
					Type = pb.ContainedType;
					return;
				}
				Type = value?.GetType() ?? typeof(object);
			}

			public object Value { get; }
			public Type Type { get; }
		}

		#region XMLBaseTypeHandler
		/// <summary>
		/// Adds no members of its own. The typed handlers below derive from it, while the handlers
		/// for open generic types implement ITypeHandler directly.
		/// </summary>
		private abstract class XMLBaseTypeHandler<T> : BaseTypeHandler<T> {}
		#endregion XMLBaseTypeHandler

		#region EnumHandler
		/// <summary>
		/// Handles every enum through the Enum base type, with context.Type giving the concrete
		/// enum type in both directions. Format "G" writes member names, such as Bold, Italic for
		/// combined flags, or the number when no name matches. Parse is case-sensitive and accepts
		/// both forms.
		/// </summary>
		private sealed class EnumHandler : XMLBaseTypeHandler<Enum> {
			protected override void SaveValue(XMLSerializationContext context, Enum value) {
				context.StoreValueInAttribute(Enum.Format(context.Type, value, "G"));
			}
			protected override Enum LoadValue(XMLSerializationContext context) {
				string value = context.LoadValueFromAttribute();
				return (Enum)Enum.Parse(context.Type, value, false);
			}
		}
		#endregion EnumHandler

		#region ArrayHandler
		private sealed class ArrayHandler : XMLBaseTypeHandler<Array> {
			/// <summary>
			/// Writes the length of each dimension and is called only for arrays of rank above one.
			/// For example, new int[2,3] is written as Dimensions=2;3.
			/// </summary>
			private static void SaveDimensions(XMLSerializationContext context, Array value) {
				StringBuilder result = new StringBuilder();
				int rank = value.Rank;
				Utility.GetDimensions(value);
				for (int i = 0; i < rank; i ++) {
					result.Append(value.GetLength(i));
					if (i != rank - 1) result.Append(DIMENSION_SEPARATOR_CHAR);
				}
				context.StoreValueInAttribute(DIMENSIONS_ATTRIBUTE, result.ToString());
			}
			/// <summary>
			/// Without a non-empty Dimensions attribute, the array is one-dimensional with one slot
			/// per child node, so four children give {4}. Otherwise each separated number is the
			/// length of one dimension, and text that is not a number makes long.Parse throw.
			/// </summary>
			private static long[] GetDimensions(XMLSerializationContext context) {
				XmlAttribute attr = context.XmlNode.Attributes[DIMENSIONS_ATTRIBUTE];

				string[] dimstr;
				if (!string.IsNullOrEmpty(attr?.Value)) dimstr = attr.Value.Split(new[] { DIMENSION_SEPARATOR_CHAR }, StringSplitOptions.RemoveEmptyEntries);
				else return new[] { (long)context.XmlNode.ChildNodes.Count };

				if (dimstr.Length == 0) return new[] { (long)context.XmlNode.ChildNodes.Count };
				
				long[] dims = new long[dimstr.Length];

				for (int i = 0; i < dimstr.Length; i ++) dims[i] = long.Parse(dimstr[i]);
				return dims;
			}

			/// <summary>
			/// ElementType is recorded only when the declared type differs from the actual array
			/// type, for example a string[] held in a parameter declared as object, so the loader
			/// can rebuild the right element type.
			/// </summary>
			protected override void SaveValue(XMLSerializationContext context, Array value) {
				Type at = value.GetType();
				Type elementType = at.GetElementType();
				if (context.Type != at)
					context.StoreTypeInfo(ELEMENT_TYPE_ATTRIBUTE, elementType);

				if (value.Rank > 1)
					SaveDimensions(context, value);

				string itemname = GetSmartItemName(elementType);
				// The empty check is needed because the do-while reads one element before it tests
				// anything. LoadValue walks indices with the same Utility.IncrementIndex call, so
				// the nth child element fills the nth slot visited.
				if (value.LongLength != 0) {
					long[] indices = new long[value.Rank];
					do {
						object obj = value.GetValue(indices);
						// When the type that Utility.GetType chooses differs from the element
						// type, the item's own type is written, so it loads back as that type and
						// not as the element type.
						Type t = Utility.GetType(elementType, obj);
						SerializeValue(context.Configuration, context.XmlDocument, context.XmlNode, itemname, obj, t, t != elementType);
					} while (Utility.IncrementIndex(value, indices));
				}
			}

			protected override Array LoadValue(XMLSerializationContext context) {
				// The element type comes from the ElementType attribute when it is present, and
				// from the declared array type otherwise.
				Type elementType = context.XmlNode.Attributes[ELEMENT_TYPE_ATTRIBUTE] != null ? GetTypeByName(context.XmlNode.Attributes[ELEMENT_TYPE_ATTRIBUTE].Value) : context.Type.GetElementType();

				long[] dimensions = GetDimensions(context);

				XmlNode node = context.XmlNode.ChildNodes[0];
				XmlDocument doc = context.XmlDocument;

				Array result = Array.CreateInstance(elementType, dimensions);
				if (result.LongLength != 0) {
					// CreateInstance has already used the lengths in dimensions. Clearing the
					// array turns it into the starting index, all zeros, for the walk below.
					Array.Clear(dimensions, 0, dimensions.Length);
					do {
						// Fewer child nodes than slots fails the load, for example Dimensions=2;3
						// with five children. Children beyond the slot count are ignored.
						if (node == null) throw new XMLDeserializationException();
						// A child with its own Type attribute loads as that type, and any other
						// child loads as the element type.
						IDeserializationResult ir = node.Attributes[TYPE_STRING] != null ? DeserializeValue(context.Configuration, doc, node) : DeserializeValue(context.Configuration, doc, node, elementType);
						result.SetValue(ir.Value, dimensions);
						node = node.NextSibling;
					} while (Utility.IncrementIndex(result, dimensions));
				}
				return result;
			}
		}
		#endregion ArrayHandler

		#region PropertyBagHandler

		/// <summary>
		/// Saves a bag as one child element per contained parameter, each with its type, and loads
		/// it as a new PropertyBag for the recorded or declared type. ContainedType is written only
		/// when it differs from the declared type. Saving goes through the Parameter overload of
		/// SerializeValue, so nested parameters are marked as saved too.
		/// </summary>
		private sealed class PropertyBagHandler : XMLBaseTypeHandler<PropertyBag> {
			private const String CONTAINED_TYPE_ATTRIBUTE = "ContainedType";
			protected override void SaveValue(XMLSerializationContext context, PropertyBag value) {
				if (value.ContainedType != context.Type)
					context.StoreTypeInfo(CONTAINED_TYPE_ATTRIBUTE, value.ContainedType);

				foreach (Parameter parameter in value) {
					SerializeValue(context.Configuration, context.XmlDocument, context.XmlNode, parameter, true);
				}
			}
			protected override PropertyBag LoadValue(XMLSerializationContext context) {
				Type t = context.Type;
				if (context.XmlNode.Attributes[CONTAINED_TYPE_ATTRIBUTE] != null) t = GetTypeByName(context.LoadValueFromAttribute(CONTAINED_TYPE_ATTRIBUTE));
				PropertyBag result = new PropertyBag(context.Configuration, t);
				// A child that fails to load, including one without a Type attribute, is logged
				// and left out, and the bag still returns with the remaining parameters.
				foreach (XmlNode node in context.XmlNode.ChildNodes) {
					Parameter par = null;
					string name = XmlConvert.DecodeName(node.Name);
					try {
						DeserializationResult v;
						v = DeserializeValue(context.Configuration, context.XmlDocument, node);
						par = new Parameter(context.Configuration, name, v.Type, v.Value, false);
					}
					catch (Exception ex) {
						Log.Warn($"Failed to deserialize parameter '{name}' for '{t}', parameter dropped.", ex);
					}
					if (par != null) {
						result.AddParameter(par);
					}
				}
				return result;
			}
		}
		#endregion PropertyBagHandler

		#region TypeHandler
		/// <summary>
		/// Stores a Type as its assembly-qualified name plus an IsGAC flag, and for assemblies
		/// outside the global assembly cache also the CodeBase. A cached type loads through
		/// Type.GetType, which throws if the type is not found. Otherwise the CodeBase URI becomes
		/// a local path, and the assembly resolver ignores the requested name and loads that file.
		/// </summary>
		private sealed class TypeHandler : XMLBaseTypeHandler<Type> {
			protected override void SaveValue(XMLSerializationContext context, Type value) {
				context.StoreValueInAttribute(value.AssemblyQualifiedName);
				context.StoreValueInAttribute("IsGAC", XmlConvert.ToString(value.Assembly.GlobalAssemblyCache));
				if (!value.Assembly.GlobalAssemblyCache) {
					context.StoreValueInAttribute("CodeBase", value.Assembly.CodeBase);
				}
			}
			protected override Type LoadValue(XMLSerializationContext context) {
				if (XmlConvert.ToBoolean(context.LoadValueFromAttribute("IsGAC"))) {
					return Type.GetType(context.LoadValueFromAttribute(), true, false);
				}
				string path = new Uri(context.LoadValueFromAttribute("CodeBase")).LocalPath;
				return Type.GetType(context.LoadValueFromAttribute(), an => Assembly.LoadFrom(path), (asm, fqn, ic) => asm.GetType(fqn, ic));
			}
		}
		#endregion TypeHandler

		#region StringHandler
		/// <summary>
		/// Null strings never reach this handler, because SerializeValue records them with
		/// NullValue instead.
		/// </summary>
		private sealed class StringHandler : XMLBaseTypeHandler<String> {
			protected override void SaveValue(XMLSerializationContext context, String value) {
				context.StoreValueInAttribute(value);
			}
			protected override String LoadValue(XMLSerializationContext context) {
				return context.LoadValueFromAttribute();
			}
		}
		#endregion StringHandler

		#region BooleanHandler
		/// <summary>
		/// XmlConvert writes true or false, and on load it also accepts 1 and 0.
		/// </summary>
		private sealed class BooleanHandler : XMLBaseTypeHandler<Boolean> {
			protected override void SaveValue(XMLSerializationContext context, Boolean value) {
				context.StoreValueInAttribute(XmlConvert.ToString(value));
			}
			protected override Boolean LoadValue(XMLSerializationContext context) {
				return XmlConvert.ToBoolean(context.LoadValueFromAttribute());
			}
		}
		#endregion BooleanHandler

		#region ByteHandler
		/// <summary>
		/// XmlConvert uses invariant digits, so the text doesn't depend on regional settings. Text
		/// outside 0 to 255, such as 256, makes ToByte throw, and DeserializeValue wraps that
		/// failure so the parameter is dropped.
		/// </summary>
		private sealed class ByteHandler : XMLBaseTypeHandler<Byte> {
			protected override void SaveValue(XMLSerializationContext context, Byte value) {
				context.StoreValueInAttribute(XmlConvert.ToString(value));
			}
			protected override Byte LoadValue(XMLSerializationContext context) {
				return XmlConvert.ToByte(context.LoadValueFromAttribute());
			}
		}
		#endregion ByteHandler

		#region SByteHandler
		private sealed class SByteHandler : XMLBaseTypeHandler<SByte> {
			protected override void SaveValue(XMLSerializationContext context, SByte value) {
				context.StoreValueInAttribute(XmlConvert.ToString(value));
			}
			protected override SByte LoadValue(XMLSerializationContext context) {
				return XmlConvert.ToSByte(context.LoadValueFromAttribute());
			}
		}
		#endregion SByteHandler

		#region Int16Handler
		/// <summary>
		/// The signed and unsigned integer handlers follow the same pattern: invariant text such as
		/// -42, and an exception for out-of-range or non-numeric text.
		/// </summary>
		private sealed class Int16Handler : XMLBaseTypeHandler<Int16> {
			protected override void SaveValue(XMLSerializationContext context, Int16 value) {
				context.StoreValueInAttribute(XmlConvert.ToString(value));
			}
			protected override Int16 LoadValue(XMLSerializationContext context) {
				return XmlConvert.ToInt16(context.LoadValueFromAttribute());
			}
		}
		#endregion Int16Handler

		#region Int32Handler
		private sealed class Int32Handler : XMLBaseTypeHandler<Int32> {
			protected override void SaveValue(XMLSerializationContext context, Int32 value) {
				context.StoreValueInAttribute(XmlConvert.ToString(value));
			}
			protected override Int32 LoadValue(XMLSerializationContext context) {
				return XmlConvert.ToInt32(context.LoadValueFromAttribute());
			}
		}
		#endregion Int32Handler

		#region Int64Handler
		private sealed class Int64Handler : XMLBaseTypeHandler<Int64> {
			protected override void SaveValue(XMLSerializationContext context, Int64 value) {
				context.StoreValueInAttribute(XmlConvert.ToString(value));
			}
			protected override Int64 LoadValue(XMLSerializationContext context) {
				return XmlConvert.ToInt64(context.LoadValueFromAttribute());
			}
		}
		#endregion Int64Handler

		#region UInt16Handler
		private sealed class UInt16Handler : XMLBaseTypeHandler<UInt16> {
			protected override void SaveValue(XMLSerializationContext context, UInt16 value) {
				context.StoreValueInAttribute(XmlConvert.ToString(value));
			}
			protected override UInt16 LoadValue(XMLSerializationContext context) {
				return XmlConvert.ToUInt16(context.LoadValueFromAttribute());
			}
		}
		#endregion UInt16Handler

		#region UInt32Handler
		private sealed class UInt32Handler : XMLBaseTypeHandler<UInt32> {
			protected override void SaveValue(XMLSerializationContext context, UInt32 value) {
				context.StoreValueInAttribute(XmlConvert.ToString(value));
			}
			protected override UInt32 LoadValue(XMLSerializationContext context) {
				return XmlConvert.ToUInt32(context.LoadValueFromAttribute());
			}
		}
		#endregion UInt32Handler

		#region UInt64Handler
		private sealed class UInt64Handler : XMLBaseTypeHandler<UInt64> {
			protected override void SaveValue(XMLSerializationContext context, UInt64 value) {
				context.StoreValueInAttribute(XmlConvert.ToString(value));
			}
			protected override UInt64 LoadValue(XMLSerializationContext context) {
				return XmlConvert.ToUInt64(context.LoadValueFromAttribute());
			}
		}
		#endregion UInt64Handler

		#region CharHandler
		/// <summary>
		/// A char is written as the single character itself, and ToChar throws unless the text is
		/// exactly one character long.
		/// </summary>
		private sealed class CharHandler : XMLBaseTypeHandler<Char> {
			protected override void SaveValue(XMLSerializationContext context, Char value) {
				context.StoreValueInAttribute(XmlConvert.ToString(value));
			}
			protected override Char LoadValue(XMLSerializationContext context) {
				return XmlConvert.ToChar(context.LoadValueFromAttribute());
			}
		}
		#endregion CharHandler

		#region DecimalHandler
		/// <summary>
		/// XmlConvert writes decimals as invariant text with a period as the decimal separator,
		/// independent of the current culture.
		/// </summary>
		private sealed class DecimalHandler : XMLBaseTypeHandler<Decimal> {
			protected override void SaveValue(XMLSerializationContext context, Decimal value) {
				context.StoreValueInAttribute(XmlConvert.ToString(value));
			}
			protected override Decimal LoadValue(XMLSerializationContext context) {
				return XmlConvert.ToDecimal(context.LoadValueFromAttribute());
			}
		}
		#endregion DecimalHandler

		#region SingleHandler
		/// <summary>
		/// Single and Double use invariant text, and XmlConvert writes the special values as INF,
		/// -INF and NaN, which it also reads back.
		/// </summary>
		private sealed class SingleHandler : XMLBaseTypeHandler<Single> {
			protected override void SaveValue(XMLSerializationContext context, Single value) {
				context.StoreValueInAttribute(XmlConvert.ToString(value));
			}
			protected override Single LoadValue(XMLSerializationContext context) {
				return XmlConvert.ToSingle(context.LoadValueFromAttribute());
			}
		}
		#endregion SingleHandler

		#region DoubleHandler
		private sealed class DoubleHandler : XMLBaseTypeHandler<Double> {
			protected override void SaveValue(XMLSerializationContext context, Double value) {
				context.StoreValueInAttribute(XmlConvert.ToString(value));
			}
			protected override Double LoadValue(XMLSerializationContext context) {
				return XmlConvert.ToDouble(context.LoadValueFromAttribute());
			}
		}
		#endregion DoubleHandler

		#region VersionHandler
		/// <summary>
		/// Writes the dotted form with as many parts as the Version holds, such as 1.2 or 1.2.3.4.
		/// The Version constructor throws on malformed text.
		/// </summary>
		private sealed class VersionHandler : XMLBaseTypeHandler<Version> {
			protected override void SaveValue(XMLSerializationContext context, Version value) {
				context.StoreValueInAttribute(value.ToString());
			}
			protected override Version LoadValue(XMLSerializationContext context) {
				return new Version(context.LoadValueFromAttribute());
			}
		}
		#endregion VersionHandler

		#region DateTimeHandler
		/// <summary>
		/// Save and load both use the Unspecified mode, so the two conversions stay paired, and
		/// changing one requires changing the other.
		/// </summary>
		private sealed class DateTimeHandler : XMLBaseTypeHandler<DateTime> {
			protected override void SaveValue(XMLSerializationContext context, DateTime value) {
				context.StoreValueInAttribute(XmlConvert.ToString(value, XmlDateTimeSerializationMode.Unspecified));
			}
			protected override DateTime LoadValue(XMLSerializationContext context) {
				return XmlConvert.ToDateTime(context.LoadValueFromAttribute(), XmlDateTimeSerializationMode.Unspecified);
			}
		}
		#endregion DateTimeHandler

		#region TimeSpanHandler
		/// <summary>
		/// Uses the xs:duration form, so 90 minutes is written as PT1H30M.
		/// </summary>
		private sealed class TimeSpanHandler : XMLBaseTypeHandler<TimeSpan> {
			protected override void SaveValue(XMLSerializationContext context, TimeSpan value) {
				context.StoreValueInAttribute(XmlConvert.ToString(value));
			}
			protected override TimeSpan LoadValue(XMLSerializationContext context) {
				return XmlConvert.ToTimeSpan(context.LoadValueFromAttribute());
			}
		}
		#endregion TimeSpanHandler

		#region DateTimeOffsetHandler
		/// <summary>
		/// The offset is part of the text, so the value comes back with the offset it was saved
		/// with.
		/// </summary>
		private sealed class DateTimeOffsetHandler : XMLBaseTypeHandler<DateTimeOffset> {
			protected override void SaveValue(XMLSerializationContext context, DateTimeOffset value) {
				context.StoreValueInAttribute(XmlConvert.ToString(value));
			}
			protected override DateTimeOffset LoadValue(XMLSerializationContext context) {
				return XmlConvert.ToDateTimeOffset(context.LoadValueFromAttribute());
			}
		}
		#endregion DateTimeOffsetHandler

		#region GuidHandler
		/// <summary>
		/// Uses the hyphenated 32-digit text form in both directions.
		/// </summary>
		private sealed class GuidHandler : XMLBaseTypeHandler<Guid> {
			protected override void SaveValue(XMLSerializationContext context, Guid value) {
				context.StoreValueInAttribute(XmlConvert.ToString(value));
			}
			protected override Guid LoadValue(XMLSerializationContext context) {
				return XmlConvert.ToGuid(context.LoadValueFromAttribute());
			}
		}
		#endregion GuidHandler

		#region PointHandler
		/// <summary>
		/// Saves X and Y as attributes. Loading accepts either child nodes, read with
		/// LoadValueFromChildAttribute, or attributes on the element itself. The branch depends
		/// only on whether the element has any child nodes, and an element with neither fails.
		/// </summary>
		private sealed class PointHandler : XMLBaseTypeHandler<Point> {
			protected override void SaveValue(XMLSerializationContext context, Point value) {
				context.StoreValueInAttribute(X_STRING, XmlConvert.ToString(value.X));
				context.StoreValueInAttribute(Y_STRING, XmlConvert.ToString(value.Y));
			}
			protected override Point LoadValue(XMLSerializationContext context) {
				Int32 x, y;
				if (context.XmlNode.ChildNodes.Count != 0) {
					x = XmlConvert.ToInt32(context.LoadValueFromChildAttribute(X_STRING));
					y = XmlConvert.ToInt32(context.LoadValueFromChildAttribute(Y_STRING));
				}
				else if (context.XmlNode.Attributes.Count != 0) {
					x = XmlConvert.ToInt32(context.LoadValueFromAttribute(X_STRING));
					y = XmlConvert.ToInt32(context.LoadValueFromAttribute(Y_STRING));
				}
				else {
					throw new XMLDeserializationException($"Unable to deserialize '{HandledType}' from '{context.XmlNode}'");
				}
				return new Point(x, y);
			}
		}
		#endregion PointHandler

		#region PointFHandler
		/// <summary>
		/// Same layout as the Point handler, with float coordinates in invariant text.
		/// </summary>
		private sealed class PointFHandler : XMLBaseTypeHandler<PointF> {
			protected override void SaveValue(XMLSerializationContext context, PointF value) {
				context.StoreValueInAttribute(X_STRING, XmlConvert.ToString(value.X));
				context.StoreValueInAttribute(Y_STRING, XmlConvert.ToString(value.Y));
			}
			protected override PointF LoadValue(XMLSerializationContext context) {
				Single x, y;
				if (context.XmlNode.ChildNodes.Count != 0) {
					x = XmlConvert.ToSingle(context.LoadValueFromChildAttribute(X_STRING));
					y = XmlConvert.ToSingle(context.LoadValueFromChildAttribute(Y_STRING));
				}
				else if (context.XmlNode.Attributes.Count != 0) {
					x = XmlConvert.ToSingle(context.LoadValueFromAttribute(X_STRING));
					y = XmlConvert.ToSingle(context.LoadValueFromAttribute(Y_STRING));
				}
				else {
					throw new XMLDeserializationException($"Unable to deserialize '{HandledType}' from '{context.XmlNode}'");
				}
				return new PointF(x, y);
			}
		}
		#endregion PointFHandler

		#region SizeHandler
		/// <summary>
		/// Width and Height are saved as attributes and read back through the same two-form
		/// fallback as Point.
		/// </summary>
		private sealed class SizeHandler : XMLBaseTypeHandler<Size> {
			protected override void SaveValue(XMLSerializationContext context, Size value) {
				context.StoreValueInAttribute(WIDTH_STRING, XmlConvert.ToString(value.Width));
				context.StoreValueInAttribute(HEIGHT_STRING, XmlConvert.ToString(value.Height));
			}
			protected override Size LoadValue(XMLSerializationContext context) {
				Int32 cx, cy;
				if (context.XmlNode.ChildNodes.Count != 0) {
					cx = XmlConvert.ToInt32(context.LoadValueFromChildAttribute(WIDTH_STRING));
					cy = XmlConvert.ToInt32(context.LoadValueFromChildAttribute(HEIGHT_STRING));
				}
				else if (context.XmlNode.Attributes.Count != 0) {
					cx = XmlConvert.ToInt32(context.LoadValueFromAttribute(WIDTH_STRING));
					cy = XmlConvert.ToInt32(context.LoadValueFromAttribute(HEIGHT_STRING));
				}
				else {
					throw new XMLDeserializationException($"Unable to deserialize '{HandledType}' from '{context.XmlNode}'");
				}
				return new Size(cx, cy);
			}
		}
		#endregion SizeHandler

		#region SizeFHandler
		private sealed class SizeFHandler : XMLBaseTypeHandler<SizeF> {
			protected override void SaveValue(XMLSerializationContext context, SizeF value) {
				context.StoreValueInAttribute(WIDTH_STRING, XmlConvert.ToString(value.Width));
				context.StoreValueInAttribute(HEIGHT_STRING, XmlConvert.ToString(value.Height));
			}
			protected override SizeF LoadValue(XMLSerializationContext context) {
				Single cx, cy;
				if (context.XmlNode.ChildNodes.Count != 0) {
					cx = XmlConvert.ToSingle(context.LoadValueFromChildAttribute(WIDTH_STRING));
					cy = XmlConvert.ToSingle(context.LoadValueFromChildAttribute(HEIGHT_STRING));
				}
				else if (context.XmlNode.Attributes.Count != 0) {
					cx = XmlConvert.ToSingle(context.LoadValueFromAttribute(WIDTH_STRING));
					cy = XmlConvert.ToSingle(context.LoadValueFromAttribute(HEIGHT_STRING));
				}
				else {
					throw new XMLDeserializationException($"Unable to deserialize '{HandledType}' from '{context.XmlNode}'");
				}
				return new SizeF(cx, cy);
			}
		}
		#endregion SizeFHandler

		#region RectangleHandler
		/// <summary>
		/// The attribute form reads X, Y, Width and Height, matching what SaveValue writes. The
		/// child-node form reads Left and Top for the position instead of X and Y.
		/// </summary>
		private sealed class RectangleHandler : XMLBaseTypeHandler<Rectangle> {
			protected override void SaveValue(XMLSerializationContext context, Rectangle value) {
				context.StoreValueInAttribute(X_STRING, XmlConvert.ToString(value.X));
				context.StoreValueInAttribute(Y_STRING, XmlConvert.ToString(value.Y));
				context.StoreValueInAttribute(WIDTH_STRING, XmlConvert.ToString(value.Width));
				context.StoreValueInAttribute(HEIGHT_STRING, XmlConvert.ToString(value.Height));
			}
			protected override Rectangle LoadValue(XMLSerializationContext context) {
				Int32 x, y, cx, cy;
				if (context.XmlNode.ChildNodes.Count != 0) {
					x = XmlConvert.ToInt32(context.LoadValueFromChildAttribute(LEFT_STRING));
					y = XmlConvert.ToInt32(context.LoadValueFromChildAttribute(TOP_STRING));
					cx = XmlConvert.ToInt32(context.LoadValueFromChildAttribute(WIDTH_STRING));
					cy = XmlConvert.ToInt32(context.LoadValueFromChildAttribute(HEIGHT_STRING));
				}
				else if (context.XmlNode.Attributes.Count != 0) {
					x = XmlConvert.ToInt32(context.LoadValueFromAttribute(X_STRING));
					y = XmlConvert.ToInt32(context.LoadValueFromAttribute(Y_STRING));
					cx = XmlConvert.ToInt32(context.LoadValueFromAttribute(WIDTH_STRING));
					cy = XmlConvert.ToInt32(context.LoadValueFromAttribute(HEIGHT_STRING));
				}
				else {
					throw new XMLDeserializationException($"Unable to deserialize '{HandledType}' from '{context.XmlNode}'");
				}
				return new Rectangle(x, y, cx, cy);
			}
		}
		#endregion RectangleHandler

		#region RectangleFHandler
		private sealed class RectangleFHandler : XMLBaseTypeHandler<RectangleF> {
			protected override void SaveValue(XMLSerializationContext context, RectangleF value) {
				context.StoreValueInAttribute(X_STRING, XmlConvert.ToString(value.X));
				context.StoreValueInAttribute(Y_STRING, XmlConvert.ToString(value.Y));
				context.StoreValueInAttribute(WIDTH_STRING, XmlConvert.ToString(value.Width));
				context.StoreValueInAttribute(HEIGHT_STRING, XmlConvert.ToString(value.Height));
			}
			protected override RectangleF LoadValue(XMLSerializationContext context) {
				Single x, y, cx, cy;
				if (context.XmlNode.ChildNodes.Count != 0) {
					x = XmlConvert.ToSingle(context.LoadValueFromChildAttribute(LEFT_STRING));
					y = XmlConvert.ToSingle(context.LoadValueFromChildAttribute(TOP_STRING));
					cx = XmlConvert.ToSingle(context.LoadValueFromChildAttribute(WIDTH_STRING));
					cy = XmlConvert.ToSingle(context.LoadValueFromChildAttribute(HEIGHT_STRING));
				}
				else if (context.XmlNode.Attributes.Count != 0) {
					x = XmlConvert.ToSingle(context.LoadValueFromAttribute(X_STRING));
					y = XmlConvert.ToSingle(context.LoadValueFromAttribute(Y_STRING));
					cx = XmlConvert.ToSingle(context.LoadValueFromAttribute(WIDTH_STRING));
					cy = XmlConvert.ToSingle(context.LoadValueFromAttribute(HEIGHT_STRING));
				}
				else {
					throw new XMLDeserializationException($"Unable to deserialize '{HandledType}' from '{context.XmlNode}'");
				}
				return new RectangleF(x, y, cx, cy);
			}
		}
		#endregion RectangleFHandler

		#region ColorHandler
		/// <summary>
		/// Stored as one signed ARGB integer, so opaque red, 0xFFFF0000, is written as -65536.
		/// FromArgb returns an unnamed color, so a named color comes back equal in ARGB value but
		/// with IsNamedColor false.
		/// </summary>
		private sealed class ColorHandler : XMLBaseTypeHandler<Color> {
			protected override void SaveValue(XMLSerializationContext context, Color value) {
				context.StoreValueInAttribute(XmlConvert.ToString(value.ToArgb()));
			}
			protected override Color LoadValue(XMLSerializationContext context) {
				return Color.FromArgb(XmlConvert.ToInt32(context.LoadValueFromAttribute()));
			}
		}
		#endregion ColorHandler

		#region FontHandler
		/// <summary>
		/// Saves name, size, style and GDI character set through child-node attributes. Style uses
		/// the enum's ToString, such as Bold, Italic, which Enum.Parse reads back. A missing
		/// GdiCharSet falls back to 1, and the size is always read as points.
		/// </summary>
		private sealed class FontHandler : XMLBaseTypeHandler<Font> {
			protected override void SaveValue(XMLSerializationContext context, Font value) {
				context.StoreValueInChildNodeAttribute(NAME_STRING, value.Name);
				context.StoreValueInChildNodeAttribute(SIZE_STRING, XmlConvert.ToString(value.Size));
				context.StoreValueInChildNodeAttribute(STYLE_STRING, value.Style.ToString());
				context.StoreValueInChildNodeAttribute(GDI_CHAR_SET_STRING, value.GdiCharSet.ToString());
			}
			protected override Font LoadValue(XMLSerializationContext context) {
				string name = context.LoadValueFromChildAttribute(NAME_STRING);
				Single size = XmlConvert.ToSingle(context.LoadValueFromChildAttribute(SIZE_STRING));
				FontStyle style = (FontStyle)Enum.Parse(typeof(FontStyle), context.LoadValueFromChildAttribute(STYLE_STRING));
				Byte gdiCharSet = 1;
				if (context.HasChild(GDI_CHAR_SET_STRING)) gdiCharSet = XmlConvert.ToByte(context.LoadValueFromChildAttribute(GDI_CHAR_SET_STRING));
				return new Font(name, size, style, GraphicsUnit.Point, gdiCharSet);
			}
		}
		#endregion FontHandler

		#region IPAddressHandler
		/// <summary>
		/// Uses the address's standard text form. A TryParse failure becomes an
		/// XMLDeserializationException instead of a format exception.
		/// </summary>
		private sealed class IPAddressHandler : XMLBaseTypeHandler<IPAddress> {
			protected override void SaveValue(XMLSerializationContext context, IPAddress value) {
				context.StoreValueInAttribute(value.ToString());
			}
			protected override IPAddress LoadValue(XMLSerializationContext context) {
				IPAddress addr;
				if (IPAddress.TryParse(context.LoadValueFromAttribute(), out addr)) return addr;
				throw new XMLDeserializationException($"'{context.XmlNode}': invalid IP address format.");
			}
		}
		#endregion IPAddressHandler

		#region IPEndPointHandler
		/// <summary>
		/// Writes the address and port as address:port, with the address not bracketed. An IPv6
		/// address therefore keeps its own colons before the final :port, which is why loading
		/// splits on the last colon.
		/// </summary>
		private sealed class IPEndPointHandler : XMLBaseTypeHandler<IPEndPoint> {
			private const char VALUES_SEPARATOR = ':';
			private const string VALUE_FORMAT_STRING = "{0}:{1}";

			protected override void SaveValue(XMLSerializationContext context, IPEndPoint value) {
				context.StoreValueInAttribute(string.Format(VALUE_FORMAT_STRING, value.Address, value.Port));
			}
			protected override IPEndPoint LoadValue(XMLSerializationContext context) {
				// The split is on the last ':', so an IPv6 address, which contains colons, keeps
				// its colons in the address part.
				string text = context.LoadValueFromAttribute();
				int sep = text.LastIndexOf(VALUES_SEPARATOR);
				// Text with no colon gives one part and ends in the format error below.
				string[] data = sep < 0 ? new[] { text } : new[] { text.Substring(0, sep), text.Substring(sep + 1) };
				if (data.Length == 2) {
					IPAddress addr;
					if (IPAddress.TryParse(data[0], out addr)) {
						Int32 port;
						if (int.TryParse(data[1], out port)) {
							// A numeric port outside 0 to 65535 fails with its own message. A port
							// that is not numeric falls through to the generic format error.
							if (port >= 0 && port <= 65535) return new IPEndPoint(addr, port);
							throw new XMLDeserializationException($"'{context.XmlNode}': invalid port number.");
						}
					}
					else {
						throw new XMLDeserializationException($"'{context.XmlNode}': invalid IP address format.");
					}
				}
				throw new XMLDeserializationException($"'{context.XmlNode}': invalid IP endpoint format.");
			}
		}
		#endregion IPEndPointHandler


		#region GenericListHandler
		/// <summary>
		/// One handler serves List&lt;T&gt; for every T, so it implements ITypeHandler directly and
		/// reports the open List&lt;&gt; definition. ElementType is stored when the declared type
		/// is not the list's own type, for example a list held in an object parameter, and on load
		/// that attribute decides the item type. Otherwise the declared type must be a closed
		/// List&lt;T&gt;.
		/// </summary>
		private sealed class GenericListHandler : ITypeHandler {
			public void Save(XMLSerializationContext context, object value) {
				Type vt = value.GetType();
				Type itemType = vt.GetGenericArguments()[0];
				if (context.Type != vt) context.StoreTypeInfo(ELEMENT_TYPE_ATTRIBUTE, itemType);
				string itemname = GetSmartItemName(itemType);
				foreach (object o in (IEnumerable)value) {
					Type t = Utility.GetType(itemType, o);
					SerializeValue(context.Configuration, context.XmlDocument, context.XmlNode, itemname, o, t, t != itemType);
				}
			}

			public object Load(XMLSerializationContext context) {
				Type t;
				Type itemType;
				if (context.XmlNode.Attributes[ELEMENT_TYPE_ATTRIBUTE] != null) {
					itemType = GetTypeByName(context.XmlNode.Attributes[ELEMENT_TYPE_ATTRIBUTE].Value);
					t = typeof(List<>).MakeGenericType(itemType);
				}
				else {
					t = context.Type;
					itemType = t.GetGenericArguments()[0];
				}
				// The list is created through its parameterless constructor and filled through the
				// non-generic IList, so items of any T can be added. An item of the wrong type
				// makes Add throw.
				IList result = (IList)t.GetConstructor(Type.EmptyTypes).Invoke(null);
				foreach(XmlNode node in context.XmlNode.ChildNodes) {
					IDeserializationResult v;
					if (node.Attributes[TYPE_STRING] != null) {
						v = DeserializeValue(context.Configuration, context.XmlDocument, node);
					}
					else {
						v = DeserializeValue(context.Configuration, context.XmlDocument, node, itemType);
					}
					result.Add(v.Value);
				}
				return result;
			}

			public Type HandledType { get { return typeof(List<>); } }
		}
		#endregion GenericListHandler

		#region GenericLinkedListHandler
		/// <summary>
		/// Same layout as the list handler, but it rebuilds a LinkedList&lt;T&gt; and keeps the
		/// item order.
		/// </summary>
		private sealed class GenericLinkedListHandler : ITypeHandler {
			private const string APPEND_METHOD = "AddLast";
			
			public void Save(XMLSerializationContext context, object value) {
				Type vt = value.GetType();
				Type itemType = vt.GetGenericArguments()[0];
				if (context.Type != vt) context.StoreTypeInfo(ELEMENT_TYPE_ATTRIBUTE, itemType);
				string itemname = GetSmartItemName(itemType);
				foreach (object o in (IEnumerable)value) {
					Type t = Utility.GetType(itemType, o);
					SerializeValue(context.Configuration, context.XmlDocument, context.XmlNode, itemname, o, t, t != itemType);
				}
			}

			public object Load(XMLSerializationContext context) {
				Type t;
				Type itemType;
				if (context.XmlNode.Attributes[ELEMENT_TYPE_ATTRIBUTE] != null) {
					itemType = GetTypeByName(context.XmlNode.Attributes[ELEMENT_TYPE_ATTRIBUTE].Value);
					t = typeof(LinkedList<>).MakeGenericType(itemType);
				}
				else {
					t = context.Type;
					itemType = t.GetGenericArguments()[0];
				}
				object result = t.GetConstructor(Type.EmptyTypes).Invoke(null);
				// Looking up AddLast with the item type as the parameter type selects AddLast(T),
				// not AddLast(LinkedListNode<T>), since LinkedList<T> defines both.
				MethodInfo append = t.GetMethod(APPEND_METHOD, t.GetGenericArguments());
				foreach(XmlNode node in context.XmlNode.ChildNodes) {
					IDeserializationResult v = node.Attributes[TYPE_STRING] != null ? DeserializeValue(context.Configuration, context.XmlDocument, node) : DeserializeValue(context.Configuration, context.XmlDocument, node, itemType);
					append.Invoke(result, new object[] { v.Value });
				}
				return result;
			}

			public Type HandledType { get { return typeof(LinkedList<>); } }
		}
		#endregion GenericLinkedListHandler

		#region GenericCollectionHandler
		/// <summary>
		/// Same layout as the list handler, but it rebuilds a Collection&lt;T&gt; and adds items
		/// through the Add(T) method found by reflection.
		/// </summary>
		private sealed class GenericCollectionHandler : ITypeHandler {
			private const string APPEND_METHOD = "Add";
			
			public void Save(XMLSerializationContext context, object value) {
				Type vt = value.GetType();
				Type itemType = vt.GetGenericArguments()[0];
				if (context.Type != vt) context.StoreTypeInfo(ELEMENT_TYPE_ATTRIBUTE, itemType);
				string itemname = GetSmartItemName(itemType);
				foreach (object o in (IEnumerable)value) {
					Type t = Utility.GetType(itemType, o);
					SerializeValue(context.Configuration, context.XmlDocument, context.XmlNode, itemname, o, t, t != itemType);
				}
			}
			
			public object Load(XMLSerializationContext context) {
				Type t;
				Type itemType;
				if (context.XmlNode.Attributes[ELEMENT_TYPE_ATTRIBUTE] != null) {
					itemType = GetTypeByName(context.XmlNode.Attributes[ELEMENT_TYPE_ATTRIBUTE].Value);
					t = typeof(Collection<>).MakeGenericType(itemType);
				}
				else {
					t = context.Type;
					itemType = t.GetGenericArguments()[0];
				}
				object result = t.GetConstructor(Type.EmptyTypes).Invoke(null);
				MethodInfo append = t.GetMethod(APPEND_METHOD, t.GetGenericArguments());
				foreach(XmlNode node in context.XmlNode.ChildNodes) {
					IDeserializationResult v = node.Attributes[TYPE_STRING] != null ? DeserializeValue(context.Configuration, context.XmlDocument, node) : DeserializeValue(context.Configuration, context.XmlDocument, node, itemType);
					append.Invoke(result, new []{ v.Value });
				}
				return result;
			}

			public Type HandledType => typeof(Collection<>);
		}
		#endregion GenericCollectionHandler

		#region GenericKeyValuePairHandler
		/// <summary>
		/// Saves the pair as child elements named Key and Value, each carrying its own type only
		/// when that type differs from the generic argument. KeyType and ValueType are written when
		/// the declared type is not this exact pair type. On load both attributes must be present
		/// to be used; otherwise the declared type supplies the arguments.
		/// </summary>
		private sealed class GenericKeyValuePairHandler : ITypeHandler {
			public void Save(XMLSerializationContext context, object value) {
				Type vt = value.GetType();
				Type[] genericTypes = vt.GetGenericArguments();
				if (context.Type != vt) {
					context.StoreTypeInfo("KeyType", genericTypes[0]);
					context.StoreTypeInfo("ValueType", genericTypes[1]);
				}
				object keyo = vt.GetProperty(KEY_STRING).GetValue(value, null);
				object valo = vt.GetProperty(VALUE_STRING).GetValue(value, null);
				Type keyt = Utility.GetType(genericTypes[0], keyo);
				Type valt = Utility.GetType(genericTypes[1], valo);
				SerializeValue(context.Configuration, context.XmlDocument, context.XmlNode, KEY_STRING, keyo, keyt, keyt != genericTypes[0]);
				SerializeValue(context.Configuration, context.XmlDocument, context.XmlNode, VALUE_STRING, valo, valt, valt != genericTypes[1]);
			}
			public object Load(XMLSerializationContext context) {
				// The element indexer returns the first child element with the given name, so Key
				// and Value are found whatever their order.
				XmlElement keyNode = context.XmlNode[KEY_STRING];
				if (keyNode == null) {
					throw new XMLDeserializationException($"Node '{context.XmlNode}' is missing XML child node '{KEY_STRING}'");
				}
				XmlElement valNode = context.XmlNode[VALUE_STRING];
				if (valNode == null) {
					throw new XMLDeserializationException($"Node '{context.XmlNode}' is missing XML child node '{VALUE_STRING}'");
				}

				Type[] genericTypes;
				Type t;
				if (context.XmlNode.Attributes["KeyType"] != null && context.XmlNode.Attributes["ValueType"] != null) {
					genericTypes = new[]{ GetTypeByName(context.XmlNode.Attributes["KeyType"].Value), GetTypeByName(context.XmlNode.Attributes["ValueType"].Value) };
					t = typeof(KeyValuePair<,>).MakeGenericType(genericTypes);
				}
				else {
					t = context.Type;
					genericTypes = t.GetGenericArguments();
				}
				// The pair is built through its two-argument constructor, because KeyValuePair's
				// Key and Value are read-only.
				ConstructorInfo ci = t.GetConstructor(genericTypes);
				IDeserializationResult keyR, valR;
				XmlAttribute keyAttr = keyNode.Attributes[TYPE_STRING];
				if (keyAttr == null) {
					keyR = DeserializeValue(context.Configuration, context.XmlDocument, keyNode, genericTypes[0]);
				}
				else {
					keyR = DeserializeValue(context.Configuration, context.XmlDocument, keyNode);
				}
				if (valNode.Attributes[TYPE_STRING] == null) {
					valR = DeserializeValue(context.Configuration, context.XmlDocument, valNode, genericTypes[1]);
				}
				else {
					valR = DeserializeValue(context.Configuration, context.XmlDocument, valNode);
				}
				return ci.Invoke(new[] { keyR.Value, valR.Value });
			}

			public Type HandledType => typeof(KeyValuePair<,>);
		}
		#endregion GenericKeyValuePairHandler

		#region GenericDictionaryHandler
		/// <summary>
		/// Writes each entry as a KeyValuePair element through the pair handler. Because writeType
		/// is false and the item type is the exact closed pair type, entries carry neither Type nor
		/// KeyType and ValueType attributes, and loading relies on the item type computed here.
		/// </summary>
		private sealed class GenericDictionaryHandler : ITypeHandler {
			private const string ITEM_NAME = "KeyValuePair";

			public void Save(XMLSerializationContext context, object value) {
				Type vt = value.GetType();
				Type[] genericTypes = vt.GetGenericArguments();
				if (context.Type != vt) {
					context.StoreTypeInfo("KeyType", genericTypes[0]);
					context.StoreTypeInfo("ValueType", genericTypes[1]);
				}
				Type itemType = typeof(KeyValuePair<,>).MakeGenericType(genericTypes);
				foreach (object o in (IEnumerable)value) {
					SerializeValue(context.Configuration, context.XmlDocument, context.XmlNode, ITEM_NAME, o, itemType, false);
				}
			}
			public object Load(XMLSerializationContext context) {
				Type[] genericTypes;
				Type t;
				if (context.XmlNode.Attributes["KeyType"] != null && context.XmlNode.Attributes["ValueType"] != null) {
					genericTypes = new[] { GetTypeByName(context.XmlNode.Attributes["KeyType"].Value), GetTypeByName(context.XmlNode.Attributes["ValueType"].Value) };
					t = typeof(Dictionary<,>).MakeGenericType(genericTypes);
				}
				else {
					t = context.Type;
					genericTypes = t.GetGenericArguments();
				}
				// Created through the parameterless constructor and filled through the non-generic
				// IDictionary, so any key and value types can be added.
				IDictionary result = (IDictionary)t.GetConstructor(Type.EmptyTypes).Invoke(null);
				Type itemType = typeof(KeyValuePair<,>).MakeGenericType(genericTypes);
				// Each child is read by position as the pair type, whatever its element name. A
				// repeated key makes IDictionary.Add throw, which fails the load of the whole
				// dictionary.
				for (int i = 0; i < context.XmlNode.ChildNodes.Count; i++) {
					DeserializationResult node = DeserializeValue(context.Configuration, context.XmlDocument, context.XmlNode.ChildNodes[i], itemType);
					result.Add(itemType.GetProperty(KEY_STRING).GetValue(node.Value, null), itemType.GetProperty(VALUE_STRING).GetValue(node.Value, null));
				}
				return result;
			}

			public Type HandledType => typeof(Dictionary<,>);
		}
		#endregion GenericDictionaryHandler
	}
}
