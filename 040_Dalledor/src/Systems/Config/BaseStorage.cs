using System;
using System.Collections.Generic;
using Dalledor.Diagnostics.Logs;

namespace Dalledor.Systems.Config
{
	///<summary>
	///</summary>
	public abstract class BaseStorage<T> : IConfigurationStorage 
		where T : ISerializationContext
	{
		///<summary>
		///</summary>
		protected static readonly ILog Log = LogManager.GetCurrentClassLog();

		/// <summary>
		/// Both tables are static for each closed BaseStorage&lt;T&gt;. They are shared by every
		/// storage with the same T and separate for other T. No locking is done here.
		/// </summary>
		private static readonly Dictionary<Type, ITypeHandler> _typeHandlers = new Dictionary<Type, ITypeHandler>();
		private static readonly Dictionary<String, String> _typeAliases = new Dictionary<String, String>();

		///<summary>
		///</summary>
		protected abstract class BaseTypeHandler<THandledType> : ITypeHandler
		{
			///<summary>
			///</summary>
			///<param name="context"></param>
			///<param name="value"></param>
			protected abstract void SaveValue(T context, THandledType value);
			///<summary>
			///</summary>
			///<param name="context"></param>
			///<returns></returns>
			protected abstract THandledType LoadValue(T context);

			///<summary>
			///</summary>
			///<param name="context"></param>
			///<param name="value"></param>
			public void Save(T context, Object value)
			{
				// Throws InvalidCastException when value is not a THandledType. A null value
				// throws for a non-nullable value type.
				SaveValue(context, (THandledType)value);
			}

			///<summary>
			///</summary>
			///<param name="context"></param>
			///<returns></returns>
			public Object Load(T context)
			{
				return LoadValue(context);
			}

			/// <summary>
			/// GetTypeHandler looks up the keys Enum, Array, PropertyBag, Type and open generic
			/// definitions, so a handler for one of those must report that key here.
			/// </summary>
			public virtual Type HandledType
			{
				get
				{
					return typeof(THandledType);
				}
			}
		}

		///<summary>
		///</summary>
		public event EventHandler ConfigurationUpdated;

		///<summary>
		///</summary>
		protected void RaiseConfigurationUpdated()
		{
			ConfigurationUpdated?.Invoke(this, EventArgs.Empty);
		}

		///<summary>
		///</summary>
		///<param name="t"></param>
		///<returns></returns>
		protected static ITypeHandler GetTypeHandler(Type t)
		{
			// Order matters here. A type that can go to a PropertyBag uses that handler even if it
			// is also an enum, array or generic. Generic types share the handler of their open
			// definition, e.g. List<int> uses the List<> handler. Returns null when nothing
			// matches.
			ITypeHandler h;
			if (SupportedTypes.CanSerializeToPropertyBag(t))
			{
				_typeHandlers.TryGetValue(typeof(PropertyBag), out h);
			}
			else if (t.IsEnum)
			{
				_typeHandlers.TryGetValue(typeof(Enum), out h);
			}
			else if (t.IsArray)
			{
				_typeHandlers.TryGetValue(typeof(Array), out h);
			}
			else if (t.IsGenericType)
			{
				_typeHandlers.TryGetValue(t.GetGenericTypeDefinition(), out h);
			}
			else if (typeof(Type).IsAssignableFrom(t))
			{
				_typeHandlers.TryGetValue(typeof(Type), out h);
			}
			else
			{
				_typeHandlers.TryGetValue(t, out h);
			}
			return h;
		}

		/// <summary>
		/// Keeps the assembly part and puts a placeholder in front of it, e.g. "NS.Foo, Asm,
		/// Version=..." becomes "{0}, Asm, Version=...".
		/// </summary>
		private static String TypeToNamePattern(Type t)
		{
			String aqn = t.AssemblyQualifiedName;
			int commaIdx = aqn.IndexOf(',');
			aqn = "{0}" + aqn.Substring(commaIdx);

			return aqn;
		}

		///<summary>
		///</summary>
		///<param name="handler"></param>
		protected static void RegisterTypeHandler(ITypeHandler handler)
		{
			// Aliases are keyed by the full name without the assembly part. Registering the same
			// type again replaces both entries. Unregistering leaves the alias in place.
			_typeAliases[handler.HandledType.FullName] = TypeToNamePattern(handler.HandledType);
			_typeHandlers[handler.HandledType] = handler;
		}

		///<summary>
		///</summary>
		///<param name="t"></param>
		protected void UregisterTypeHandler(Type t)
		{
			_typeHandlers.Remove(t);
		}

		///<summary>
		///</summary>
		///<param name="handler"></param>
		protected void UnregisterTypeHandler(ITypeHandler handler)
		{
			_typeHandlers.Remove(handler.HandledType);
		}

		/// <summary>
		/// Strips the generic arguments or the assembly part: "NS.List`1[[X, A]], B" gives
		/// "NS.List`1", and "NS.Foo, A" gives "NS.Foo". A name with neither is returned whole.
		/// </summary>
		private static String GetBaseTypeName(String fullName)
		{
			String result = fullName;

			int openBrack = result.IndexOf('[');
			if (openBrack != -1)
			{
				/* found generic parameter */
				return result.Substring(0, openBrack);
			}

			int comma = result.IndexOf(',');
			if (comma != - 1)
			{
				/* found assembly name */
				return result.Substring(0, comma);
			}

			/* found possibly mscorlib name */

			return fullName;
		}

		///<summary>
		///</summary>
		///<param name="fullName"></param>
		///<returns></returns>
		protected static Type GetTypeByName(String fullName)
		{
			Type type = null;
			try
			{
				// Exceptions from a malformed name are swallowed so that the alias lookup still
				// runs.
				type = Type.GetType(fullName, false);
			}
			catch
			{
			}

			if (type == null)
			{
				/* 
				 * assume that such type comes from alternative assembly, which is: 
				 *  + not is currently loaded
				 *  + not known to a given configuration storage
				 * altempt to load type from known assemblies 
				 * (this is normal behavior), e.g.:
				 * List<MyType> -> List`1[AnotherNamespace.MyType, AnotherAssembly, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null]
				 * The nested generic assembly will be loaded as well -> AnotherAssembly
				 * But if some class is stored in AnotherAssembly and i want to use this class
				 * as generic parameter -> SpecialFailType
				 * then: exception will be thrown - we failed to find SpecialFailType, which
				 * is probably held by some 3rd assembly, unknown to us, but actually loaded
				 * into AppDomain at run-time. 
				 */
				var aliasName = GetBaseTypeName(fullName);

				if (_typeAliases.TryGetValue(aliasName, out String pattern))
				{
					// The pattern adds back the handled type's assembly, e.g. "NS.Foo" becomes
					// "NS.Foo, Asm, ...". This call throws if the type still cannot be loaded.
					type = Type.GetType(String.Format(pattern, fullName), true);
				}
				else
				{
					throw new TypeLoadException($"Unable to load type '{fullName}'.");
				}
			}
			return type;
		}

		///<summary>
		///</summary>
		///<param name="fullName"></param>
		///<returns></returns>
		protected static String WrapTypeName(String fullName)
		{
			// Only names whose base type has an alias lose their assembly part, which
			// GetTypeByName later restores. The comma search starts after the last ']', so commas
			// inside generic arguments are kept: "NS.List`1[[X, A]], B" becomes "NS.List`1[[X,
			// A]]". With no ']' the first comma is used.
			if (_typeAliases.ContainsKey(GetBaseTypeName(fullName)))
			{
				// +1 for comma!
				int lastCloseBrackIdx = fullName.LastIndexOf(']');
				if (lastCloseBrackIdx + 1 < fullName.Length)
				{
					int commaIdx = fullName.IndexOf(',', lastCloseBrackIdx + 1);

					if (commaIdx != - 1)
					{
						return fullName.Substring(0, commaIdx);
					}
				}
			}

			return fullName;
		}

		///<summary>
		///</summary>
		public virtual Boolean CanRead
		{
			get
			{
				// Both directions default to false. Derived storages override these to say which
				// one they support.
				return false;
			}
		}

		///<summary>
		///</summary>
		public virtual Boolean CanWrite
		{
			get
			{
				return false;
			}
		}

		///<summary>
		///</summary>
		///<param name="configuration"></param>
		///<param name="sections"></param>
		public abstract void Serialize(Configuration configuration, Dictionary<String, Section> sections);

		///<summary>
		///</summary>
		///<param name="configuration"></param>
		///<returns></returns>
		public abstract Dictionary<String, Section> Deserialize(Configuration configuration);

		///<summary>
		///</summary>
		///<param name="type"></param>
		///<returns></returns>
		public virtual Boolean SupportsSerialization(Type type)
		{
			// The order differs from GetTypeHandler: an exact registration is checked first, and
			// enum and array checks come before PropertyBag. Type-derived values match only
			// through an exact registration.
			if (_typeHandlers.ContainsKey(type))
			{
				return true;
			}
			if (type.IsEnum)
			{
				return _typeHandlers.ContainsKey(typeof(Enum));
			}
			if (type.IsArray)
			{
				return _typeHandlers.ContainsKey(typeof(Array));
			}
			if (SupportedTypes.CanSerializeToPropertyBag(type))
			{
				return _typeHandlers.ContainsKey(typeof(PropertyBag));
			}
			if (type.IsGenericType)
			{
				return _typeHandlers.ContainsKey(type.GetGenericTypeDefinition());
			}
			return false;
		}

		///<summary>
		///</summary>
		protected interface ITypeHandler
		{
			///<summary>
			///</summary>
			///<param name="context"></param>
			///<param name="value"></param>
			void Save(T context, object value);
			///<summary>
			///</summary>
			///<param name="context"></param>
			///<returns></returns>
			Object Load(T context);
			///<summary>
			///</summary>
			Type HandledType
			{
				get;
			}
		}
		///<summary>
		///</summary>
		protected interface IDeserializationResult
		{
			///<summary>
			///</summary>
			Object Value
			{
				get;
			}

			///<summary>
			///</summary>
			Type Type
			{
				get;
			}
		}
	}

	/// <summary>
	/// A reading context starts from a given map and stream position, while a writing context
	/// creates an empty map. Reader is null for a writer, and Writer is null for a reader.
	/// </summary>
	internal sealed class BinarySerializationContext : SerializationContext
	{
		public BinarySerializationContext(Configuration configuration, System.IO.BinaryReader readerStream, MapConfiguration map, long position) 
			: base(configuration, typeof(BinarySerializationContext))
		{
			Reader = readerStream;
			Map = map;
			StartPosition = position;
		}
		public BinarySerializationContext(Configuration configuration, System.IO.BinaryWriter writerStream)
			: base(configuration, typeof(BinarySerializationContext))
		{
			Writer = writerStream;
			Map = new MapConfiguration();
		}

		public System.IO.BinaryReader Reader { get; }

		public System.IO.BinaryWriter Writer { get; }

		internal MapConfiguration Map { get; }

		internal long StartPosition { get; }
	}
}
