#region Using directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Reflection;


#endregion

namespace Dalledor.Systems.Config
{
	static class SupportedTypes
	{
		#region Serializer methods

		/// <summary>
		/// True for types that implement IConfigurationValue or carry ConfigurationValueAttribute,
		/// directly or on any interface they implement. Attributes are looked up with inheritance,
		/// so a base class that has the attribute also qualifies.
		/// </summary>
		public static bool CanSerializeToPropertyBag(Type type)
		{
			if (typeof(IConfigurationValue).IsAssignableFrom(type))
				return true;

			if (type.IsDefined(typeof(ConfigurationValueAttribute), true))
				return true;

			// check interfaces
			if (type.GetInterfaces().Any(itype => itype.IsDefined(typeof(ConfigurationValueAttribute), true)))
				return true;

			return false;
		}

		/// <summary>
		/// Gives obj its default state. An IConfigurationValue loads from a new, empty PropertyBag.
		/// Other types get InitObjectDefaults from every ConfigurationValueAttribute found, those
		/// on the type itself first and then those on its interfaces.
		/// </summary>
		public static void ResetStateHelper<T>(Configuration config, T obj)
		{
			var pbo = obj as IConfigurationValue;
			if (pbo != null)
				pbo.LoadState(new PropertyBag(config, Utility.GetType<T>(obj)));
			else {
				// Types with no attribute are left unchanged here. SaveStateHelper throws in that
				// case instead.
				var t = obj.GetType();

				// find attributes on type itself
				var attrs = t.GetCustomAttributes(typeof(ConfigurationValueAttribute), true);
				var attrsi = t.GetInterfaces().SelectMany(itype => itype.GetCustomAttributes(typeof(ConfigurationValueAttribute), true));

				if ((attrs.Length > 0) || attrsi.Any()) {
					foreach (ConfigurationValueAttribute attr in attrs)
						attr.Serializer.InitObjectDefaults(obj);
					foreach (ConfigurationValueAttribute attr in attrsi)
						attr.Serializer.InitObjectDefaults(obj);
				}
			}
		}

		/// <summary>
		/// Loads pb into the existing obj rather than creating a new instance. Every matching
		/// attribute builds its own proxy, and each proxy reads the same bag.
		/// </summary>
		public static void LoadStateHelper<T>(PropertyBag pb, T obj)
		{
			var pbo = obj as IConfigurationValue;
			if (pbo != null)
				pbo.LoadState(pb);
			else {
				var t = obj.GetType();

				// find attributes on type itself
				var attrs = t.GetCustomAttributes(typeof(ConfigurationValueAttribute), true);
				var attrsi = t.GetInterfaces().SelectMany(itype => itype.GetCustomAttributes(typeof(ConfigurationValueAttribute), true));

				if ((attrs.Length > 0) || attrsi.Any()) {
					foreach (ConfigurationValueAttribute attr in attrs)
						attr.Serializer.CreateSerializationProxy(obj).LoadState(pb);
					foreach (ConfigurationValueAttribute attr in attrsi)
						attr.Serializer.CreateSerializationProxy(obj).LoadState(pb);
				}
			}
		}

		/// <summary>
		/// Writes obj into pb using the same lookup order as LoadStateHelper.
		/// </summary>
		public static void SaveStateHelper<T>(PropertyBag pb, T obj)
		{
			var pbo = obj as IConfigurationValue;
			if (pbo != null)
				pbo.SaveState(pb);
			else {
				var t = obj.GetType();

				// find attributes on type itself
				var attrs = t.GetCustomAttributes(typeof(ConfigurationValueAttribute), true);
				var attrsi = t.GetInterfaces().SelectMany(itype => itype.GetCustomAttributes(typeof(ConfigurationValueAttribute), true));

				if ((attrs.Length > 0) || attrsi.Any()) {
					foreach (ConfigurationValueAttribute attr in attrs)
						attr.Serializer.CreateSerializationProxy(obj).SaveState(pb);
					foreach (ConfigurationValueAttribute attr in attrsi)
						attr.Serializer.CreateSerializationProxy(obj).SaveState(pb);

				} else
					throw new ConfigurationException(string.Format("Type '{0}' is not supported by Configuration.", obj.GetType()));
			}
		}

		/// <summary>
		/// Returns false when the parameter is missing or cannot be converted. On false, value is
		/// left as passed in, but a partial load into an existing object is not undone.
		/// </summary>
		public static bool TryGetValueHelper<T>(IDictionary<string, Parameter> paramTable, string paramName, ref T value)
		{
			Parameter p;
			if (paramTable.TryGetValue(paramName, out p)) {
				// A non-null value of a property-bag type is filled in place, so the caller's
				// instance is kept. A null value has to be built through ExtractObject instead.
				if (CanSerializeToPropertyBag(p.Type) && (value != null)) {
					// no default value attributes, so just load it into the given struct
					try {
						// delegate serialization to the property bag
						object boxed = value;
						LoadStateHelper((PropertyBag)p.Value, boxed);
						value = (T)boxed;
						return true;
					} catch {
						return false;
					}
				} else {
					// no default value attributes, so just load it into the given struct
					try {
						value = (T)ExtractObject(p);
						return true;
					} catch (InvalidCastException) {
						// a cast failed
						return false;
					} catch (Exception) {
						// some other problem
						return false;
					}
				}
			} else
				return false; // parameter not present
		}

		/// <summary>
		/// value is always assigned. On any failure it becomes the delegate's result, or default(T)
		/// when no delegate is given.
		/// </summary>
		public static bool TryGetStructValueHelper<T>(IDictionary<string, Parameter> paramTable, string paramName, out T value,
							Func<T> getDefaultValueDelegate)
		{
			Parameter p;
			if (paramTable.TryGetValue(paramName, out p)) {
				try {
					value = (T)ExtractObject(p);
					return true;
				} catch (InvalidCastException) {
					// a cast failed
					value = getDefaultValueDelegate != null ? getDefaultValueDelegate() : default(T);
					return false;
				} catch (Exception) {
					// some other problem
					value = getDefaultValueDelegate != null ? getDefaultValueDelegate() : default(T);
					return false;
				}
			} else {
				value = getDefaultValueDelegate != null ? getDefaultValueDelegate() : default(T);
				return false; // parameter not present
			}
		}

		public static T GetValueHelper<T>(IDictionary<string, Parameter> paramTable, string paramName, T defaultValue)
		{
			var value = defaultValue;
			TryGetValueHelper(paramTable, paramName, ref value);
			return value;
		}

		/// <summary>
		/// For reference types the delegate is called without a null check, so it must not be null.
		/// It is called only when the lookup fails.
		/// </summary>
		public static T GetValueHelper<T>(IDictionary<string, Parameter> paramTable, string paramName,
						Func<T> getDefaultValueDelegate)
		{
			// Value types go through the out-based helper, because TryGetValueHelper's
			// property-bag branch fills an existing instance.
			if (typeof(T).IsValueType) {
				// for structures, use the TryGetStructValue method
				T structValue;
				TryGetStructValueHelper(paramTable, paramName, out structValue, getDefaultValueDelegate);
				return structValue;
			} else {
				// for classes, use the TryGetValue method
				var value = default(T);
				if (!TryGetValueHelper(paramTable, paramName, ref value))
					value = getDefaultValueDelegate();
				return value;
			}
		}

		public static object GetValueHelper(IDictionary<string, Parameter> paramTable, string paramName, object defaultValue)
		{
			var value = defaultValue;
			TryGetValueHelper(paramTable, paramName, ref value);
			return value;
		}
		
		/// <summary>
		/// Returns the form in which the configuration keeps value. Checks run in this order:
		/// pass-through types, then cloned mutable types, then containers, then the property-bag
		/// fallback.
		/// </summary>
		public static object StoreObject(Configuration configuration, object value)
		{
			//This is null-tolerant, so return for a null reference
			if (value == null)
				return null;

			//Get .NET Type
			Type type = value.GetType();

			//Substitute .NET types for serializable version
			if (typeof(Type).IsAssignableFrom(type))
				type = typeof(Type);

			//First verify serializability
			if (!configuration.SupportsSerialization(type))
				throw new ConfigurationException(string.Format("Type '{0}' is not supported by storage.", type));

			//Near-verbatim copy of code used in ExtractObject
			if (type.IsValueType) {
				//Primitive and enumerated types can go through backend and do implicit conversion
				if (type.IsPrimitive || type.IsEnum)
					return value;

				//Step two: look pu in table of standard non-primitive value types
				if (Array.IndexOf(NonPrimitiveValueTypes, type) != -1)
					return value;
			} else if (Array.IndexOf(ImmutableTypes, type) != -1) {
				//Next, check it against table of immutable reference types, since we don't need any checking
				return value;
			}

			// Returns after the first matching definition. The stored value is a copy, so later
			// changes to the caller's object do not reach the store.
			foreach (var cloner in MutableTypes.Where(c => c.Valid(type)))
				return cloner.FixState(value);

			//Finally, look for a container that will work for the parameter value type
			int propertyBagIndex = -1;
			// Containers are tried in array order, and PropertyBagDefinition is first. A type that
			// both qualifies for a property bag and is, for example, a List<> is therefore stored
			// as a bag.
			for (int i = 0; i < Containers.Length; ++i) {
				var container = Containers[i];

				//If so get it to store it
				if (container.CanStore(type))
					return container.Store(configuration, value);

				// Records where the property-bag container sits, so it can be used as the fallback
				// once no container accepts the type.
				if (container is PropertyBagDefinition)
					propertyBagIndex = i;
			}

			// Use property bag serializer as fallback
			if (propertyBagIndex != -1)
				return Containers[propertyBagIndex].Store(configuration, value);

			//We can't handle this type - so reject the parameter
			throw new ConfigurationException(string.Format("Type '{0}' is not supported by Configuration.", type));
		}

		public static object ExtractObject(Parameter p)
		{
			return ExtractObject(p.Value, p.Type);
		}

		/// <summary>
		/// type is the declared target type, not the stored one. Containers rebuild values of that
		/// type from their storage form.
		/// </summary>
		public static object ExtractObject(object value, System.Type type)
		{
			//This is null-tolerant, so return for a null reference
			if (value == null)
				return null;

			if (type.IsValueType) {
				//Primitive and enumerated types can go through backend and do implicit conversion
				if (type.IsPrimitive || type.IsEnum)
					return value;

				//Step two: look pu in table of standard immutable value types
				if (Array.IndexOf(NonPrimitiveValueTypes, type) != -1)
					return value;
			} else if (Array.IndexOf(ImmutableTypes, type) != -1) {
				//Next, check it against table of immutable reference types, since we don't need any checking
				return value;
			}

			foreach (var cloner in MutableTypes.Where(c => c.Valid(type)))
				return cloner.FixState(value);

			//Finally, look for a container that will work for the parameter value type
			int propertyBagIndex = -1;
			for (int i = 0; i < Containers.Length; ++i) {
				var container = Containers[i];

				//If so get it to extract it
				if (container.CanExtractFrom(type))
					return container.Extract(value, type);

				if (container is PropertyBagDefinition)
					propertyBagIndex = i;
			}

			// Use property bag serializer as fallback
			if (propertyBagIndex != -1)
				return Containers[propertyBagIndex].Extract(value, type);

			//We can't handle this type - so reject the parameter
			throw new ConfigurationException(string.Format("Type '{0}' is not supported by Configuration.", type));
		}

		/// <summary>
		/// Maps a declared type to the type its stored value will have. Example: List&lt;Foo&gt;,
		/// where Foo carries ConfigurationValueAttribute, maps to List&lt;PropertyBag&gt;, while
		/// List&lt;int&gt; stays List&lt;int&gt;.
		/// </summary>
		static System.Type ConvertTypeForStorage(System.Type type)
		{
			//Near-verbatim copy of code used in ExtractObject
			if (type.IsValueType) {
				//Primitive and enumerated types can go through backend and do implicit conversion
				if (type.IsPrimitive || type.IsEnum)
					return type;

				//Step two: look pu in table of standard immutable value types
				if (Array.IndexOf(NonPrimitiveValueTypes, type) != -1)
					return type;
			} else if (Array.IndexOf(ImmutableTypes, type) != -1) {
				//Next, check it against table of immutable reference types, since we don't need any checking
				return type;
			}

			if (MutableTypes.Any(t => t.Valid(type)))
				return type;

			//Finally, look for a container that will work for the parameter value type
			IContainerDefinition propertyBagDefinition = null;
			foreach (var container in Containers) {
				//If so get it to store it
				if (container.CanStore(type))
					return container.ConvertTypeForStorage(type);

				if (container is PropertyBagDefinition)
					propertyBagDefinition = container;
			}
			// Containers always holds a PropertyBagDefinition, so in practice any type no
			// container accepts maps to PropertyBag.
			if (propertyBagDefinition == null)
				return type;

			return typeof(PropertyBag);
		}

		/// <summary>
		/// True when no container unpacks the type, so primitives, the table types and IPEndPoint
		/// all count as atomic.
		/// </summary>
		public static bool IsAtomic(System.Type type)
		{
			return Containers.All(c => !c.CanExtractFrom(type));
		}

		/// <summary>
		/// Only the parameter values are compared, not their declared Type.
		/// </summary>
		public static bool CompareParamDictionaries(IDictionary<string, Parameter> p1, IDictionary<string, Parameter> p2)
		{
			if (p1.Count != p2.Count)
				return false;

			foreach (var kvp in p1) {
				string key = kvp.Key;
				var p1Param = kvp.Value;
				Parameter p2Param;
				if (!p2.TryGetValue(key, out p2Param))
					return false;
				// A key missing from p2 already returned false above, so equal counts and this
				// loop together prove the key sets are the same.
				if (!ValuesEqual(p1Param.Value, p2Param.Value))
					return false;
			}

			return true;
		}

		public static bool ValuesEqual(object value1, object value2)
		{
			if ((value1 == null) && (value2 == null))
				return true;

			if ((value1 == null) || (value2 == null))
				return false;

			// Reference equality is a shortcut. Boxed value types are separate objects and
			// continue to the checks below.
			if (value1 == value2)
				return true;

			Type type = value1.GetType();
			// Runtime types must match exactly, so boxed 1 (int) and 1L (long) compare as unequal.
			if (value2.GetType() != type)
				return false;

			// IComparable is checked before the containers, so any type that implements it is
			// compared with CompareTo and never element by element.
			if (value1 is IComparable)
				return ((IComparable)value1).CompareTo(value2) == 0;
			
			foreach (var container in Containers) {
				if (container.CanStore(type))
					return container.AreEqual(value1, value2);
			}

			// Reached for types that are not IComparable and that no container stores.
			return value1.Equals(value2);
		}

		#endregion

		#region Implementation details

		/// <summary>
		/// Boxed value types are copied on assignment, so they can be stored and returned as they
		/// are.
		/// </summary>
		static readonly System.Type[] NonPrimitiveValueTypes = {
			typeof(decimal), typeof(Guid), typeof(DateTime), typeof(DateTimeOffset), typeof(TimeSpan), typeof(Point),
			typeof(PointF), typeof(Size), typeof(SizeF), typeof(Rectangle), typeof(RectangleF), typeof(Color)
		};
		/// <summary>
		/// Instances of these types are shared by reference between the caller and the store, not
		/// copied.
		/// </summary>
		static readonly System.Type[] ImmutableTypes = {
			typeof(Type), typeof(string), typeof(Version), typeof(Font), typeof(IPAddress)
		};
		/// <summary>
		/// Types in this list are copied in both directions, so the store and the caller never hold
		/// the same instance.
		/// </summary>
		static readonly IMutableObjectDefinition[] MutableTypes = { new IPEndPointDefinition() };
		static readonly IContainerDefinition[] Containers = {
			new PropertyBagDefinition(), new ArrayDefinition(),
			new GenericListDefinition(), new GenericLinkedListDefinition(), new GenericCollectionDefinition(),
			new GenericKeyValuePairDefinition(), new GenericDictionaryDefinition()
		};

		/// <summary>
		/// Must stay first in Containers. StoreObject and ExtractObject depend on its position when
		/// they look for the fallback.
		/// </summary>
		sealed class PropertyBagDefinition : IContainerDefinition
		{
			public bool CanStore(System.Type type)
			{ return (type == typeof(PropertyBag)) || CanSerializeToPropertyBag(type); }
			public bool CanExtractFrom(System.Type type)
			{ return (type == typeof(PropertyBag)) || CanSerializeToPropertyBag(type); }
			public System.Type ConvertTypeForStorage(System.Type type)
			{ return typeof(PropertyBag); }
			public object Store(Configuration configuration, object value)
			{
				var pb = value as PropertyBag;
				if (pb != null) {
					// A bag that belongs to another Configuration is copied for this one. A bag
					// that already belongs to this Configuration is kept as the same instance.
					if (pb.Configuration != configuration)
						return pb.CopyForConfig(configuration);
					return pb;
				} else {
					// copy the given object into a property bag
					var si = new PropertyBag(configuration, value.GetType());
					SaveStateHelper(si, value);
					return si;
				}
			}
			/// <summary>
			/// The requested type is ignored. The bag itself decides which instance it creates.
			/// </summary>
			public object Extract(object value, System.Type type)
			{ return ((PropertyBag)value).CreateObjectInstance(); }
			public bool AreEqual(object value1, object value2)
			{ return ((PropertyBag)value1).Compare((PropertyBag)value2); }
		}

		sealed class ArrayDefinition : IContainerDefinition
		{
			public bool CanStore(System.Type type)
			{ return type.IsArray; }
			public bool CanExtractFrom(System.Type type)
			{ return type.IsArray; }
			/// <summary>
			/// Rank 1 must use MakeArrayType() with no argument. MakeArrayType(1) creates the
			/// multidimensional rank-1 type T[*], which is not the same type as T[].
			/// </summary>
			public System.Type ConvertTypeForStorage(System.Type type)
			{
				int rank = type.GetArrayRank();
				if (rank == 1)
					return SupportedTypes.ConvertTypeForStorage(type.GetElementType()).MakeArrayType();
				return SupportedTypes.ConvertTypeForStorage(type.GetElementType()).MakeArrayType(rank);
			}
			public object Store(Configuration configuration, object value)
			{
				//Source and target arrays
				var source = (Array)value;
				var elementType = value.GetType().GetElementType();
				var targetType = SupportedTypes.ConvertTypeForStorage(elementType);
				// dims first gives the lengths of each dimension for CreateInstance. It is then
				// cleared to all zeros and reused as the index of the current element.
				var dims = Utility.GetDimensions(source);
				var target = Array.CreateInstance(targetType, dims);

				//We start by initializing the source array
				if (source.LongLength != 0) {        //If source array is empty we can do nothing
					Array.Clear(dims, 0, dims.Length);
					do {
						//Calculate the current element in the source array
						target.SetValue(StoreObject(configuration, source.GetValue(dims)), dims);
					} while (Utility.IncrementIndex(source, dims));
				}

				return target;
			}
			public object Extract(object value, System.Type targetType)
			{
				//Source and target arrays
				var source = (Array)value;
				var elementType = targetType.GetElementType();
				var dims = Utility.GetDimensions(source);
				var target = Array.CreateInstance(elementType, dims);

				//We start by initializing the target array
				Array.Clear(dims, 0, dims.Length);
				if (source.LongLength != 0) {        //If source array is empty we can do nothing
					do {
						//Calculate the current element in the source array
						var val = source.GetValue(dims);

						//Extract the value and store it
						target.SetValue(ExtractObject(val, elementType), dims);
					} while (Utility.IncrementIndex(source, dims));
				}

				return target;
			}
			public bool AreEqual(object value1, object value2)
			{
				//Source arrays
				var source0 = (Array)value1;
				var source1 = (Array)value2;

				//Dimension checks
				if (source0.LongLength != source1.LongLength)
					return false;
				if (source0.Rank != source1.Rank)
					return false;
				for (int i = 0; i < source0.Rank; ++i) {
					if (source0.GetLongLength(i) != source1.GetLongLength(i))
						return false;
				}

				//We start by testing the source array
				if (source0.LongLength != 0) {        //If source array is empty we can do nothing
					// Elements are visited starting at all zeros, in the same order as in Store.
					var dims = new long[source0.Rank];
					do {
						//Calculate the current element in the source array
						object val0 = source0.GetValue(dims);
						object val1 = source1.GetValue(dims);

						if (!ValuesEqual(val0, val1))
							return false;
					} while (Utility.IncrementIndex(source0, dims));
				}

				return true;
			}
		}

		sealed class GenericListDefinition : IContainerDefinition
		{
			public bool CanStore(System.Type type)
			{ return type.IsGenericType && (type.GetGenericTypeDefinition() == typeof(List<>)); }
			public bool CanExtractFrom(System.Type type)
			{ return type.IsGenericType && (type.GetGenericTypeDefinition() == typeof(List<>)); }
			public System.Type ConvertTypeForStorage(System.Type type)
			{ return typeof(List<>).MakeGenericType(SupportedTypes.ConvertTypeForStorage(type.GetGenericArguments()[0])); }
			/// <summary>
			/// Elements are converted one at a time into a List of the storage element type.
			/// Example: a List&lt;IPEndPoint&gt; with 2 entries becomes a new
			/// List&lt;IPEndPoint&gt; holding 2 clones.
			/// </summary>
			public object Store(Configuration configuration, object value)
			{
				//make a new list of the same type
				var elementType = value.GetType().GetGenericArguments()[0];

				var newList =
					(IList)
					typeof(List<>).MakeGenericType(SupportedTypes.ConvertTypeForStorage(elementType)).GetConstructor(Type.EmptyTypes).Invoke(
						null);

				//unfortunately IList<> is not included in the list of supported ICollection<> types, so we need to otpimize
				//the loop specifically for List<>
				foreach (var elem in (IEnumerable)value)
					newList.Add(StoreObject(configuration, elem));

				return newList;
			}
			public object Extract(object value, System.Type type)
			{
				//make a new list of the same type
				var elementType = type.GetGenericArguments()[0];

				// The target type needs a public parameterless constructor. The result is always a
				// new list.
				var newList = (IList)type.GetConstructor(Type.EmptyTypes).Invoke(null);

				//unfortunately IList<> is not included in the list of supported ICollection<> types, so we need to otpimize
				//the loop specifically for List<>
				foreach (var elem in (IEnumerable)value)
					newList.Add(ExtractObject(elem, elementType));

				return newList;
			}
			public bool AreEqual(object value1, object value2)
			{
				int count1 = ((ICollection)value1).Count;
				int count2 = ((ICollection)value2).Count;
				// With equal counts the two enumerators run out together, so the loop does not
				// stop early.
				if (count1 != count2)
					return false;

				IEnumerator enumer1 = ((IEnumerable)value1).GetEnumerator();
				IEnumerator enumer2 = ((IEnumerable)value2).GetEnumerator();
				enumer1.Reset();
				enumer2.Reset();
				while (enumer1.MoveNext() && enumer2.MoveNext()) {
					if (!ValuesEqual(enumer1.Current, enumer2.Current))
						return false;
				}

				return true;
			}
		}

		sealed class GenericLinkedListDefinition : IContainerDefinition
		{
			public bool CanStore(System.Type type)
			{ return type.IsGenericType && (type.GetGenericTypeDefinition() == typeof(LinkedList<>)); }
			public bool CanExtractFrom(System.Type type)
			{ return type.IsGenericType && (type.GetGenericTypeDefinition() == typeof(LinkedList<>)); }
			public System.Type ConvertTypeForStorage(System.Type type)
			{ return typeof(LinkedList<>).MakeGenericType(SupportedTypes.ConvertTypeForStorage(type.GetGenericArguments()[0])); }
			public object Store(Configuration configuration, object value)
			{
				//make a new linked list of the same type
				var elementType = SupportedTypes.ConvertTypeForStorage(value.GetType().GetGenericArguments()[0]);
				var linkedListType = typeof(LinkedList<>).MakeGenericType(elementType);
				var newLinkedList = linkedListType.GetConstructor(Type.EmptyTypes).Invoke(null);

				//fill it with objects from source enumeration
				var addMethod = linkedListType.GetMethod("AddLast", new[] { elementType });
				var addArgs = new object[] { null };
				foreach (var elem in (IEnumerable)value) {
					addArgs[0] = StoreObject(configuration, elem);
					addMethod.Invoke(newLinkedList, addArgs);
				}

				return newLinkedList;
			}
			public object Extract(object value, System.Type type)
			{
				//make a new linked list of the same type
				var elementType = type.GetGenericArguments()[0];
				var newLinkedList = type.GetConstructor(Type.EmptyTypes).Invoke(null);

				//fill it with objects from source enumeration
				var addMethod = type.GetMethod("AddLast", new[] { elementType });
				var addArgs = new object[] { null };
				foreach (var elem in (IEnumerable)value) {
					addArgs[0] = ExtractObject(elem, elementType);
					addMethod.Invoke(newLinkedList, addArgs);
				}

				return newLinkedList;
			}
			public bool AreEqual(object value1, object value2)
			{
				int count1 = ((ICollection)value1).Count;
				int count2 = ((ICollection)value2).Count;
				if (count1 != count2)
					return false;

				IEnumerator enumer1 = ((IEnumerable)value1).GetEnumerator();
				IEnumerator enumer2 = ((IEnumerable)value2).GetEnumerator();
				enumer1.Reset();
				enumer2.Reset();
				while (enumer1.MoveNext() && enumer2.MoveNext()) {
					if (!ValuesEqual(enumer1.Current, enumer2.Current))
						return false;
				}

				return true;
			}
		}

		sealed class GenericCollectionDefinition : IContainerDefinition
		{
			public bool CanStore(System.Type type)
			{
				return type.IsGenericType && (type.GetGenericTypeDefinition() == typeof(Collection<>));
			}

			public bool CanExtractFrom(System.Type type)
			{
				return type.IsGenericType && (type.GetGenericTypeDefinition() == typeof(Collection<>));
			}

			public System.Type ConvertTypeForStorage(System.Type type)
			{
				return typeof(Collection<>).MakeGenericType(SupportedTypes.ConvertTypeForStorage(type.GetGenericArguments()[0]));
			}

			public object Store(Configuration configuration, object value)
			{
				//make a new collection of the storage type
				var elementType = SupportedTypes.ConvertTypeForStorage(value.GetType().GetGenericArguments()[0]);
				var newCollectionType = typeof(Collection<>).MakeGenericType(elementType);
				var newCollection = newCollectionType.GetConstructor(Type.EmptyTypes).Invoke(null);

				//fill it with objects from source enumeration
				var addMethod = newCollectionType.GetMethod("Add", new[] { elementType });
				var addArgs = new object[] { null };
				foreach (var elem in (IEnumerable)value) {
					addArgs[0] = StoreObject(configuration, elem);
					addMethod.Invoke(newCollection, addArgs);
				}

				return newCollection;
			}

			public object Extract(object value, System.Type type)
			{
				//make a new collection of the same type
				var elementType = type.GetGenericArguments()[0];
				var newCollection = type.GetConstructor(Type.EmptyTypes).Invoke(null);

				//fill it with objects from source enumeration
				var addMethod = type.GetMethod("Add", new[] { elementType });
				var addArgs = new object[] { null };
				foreach (var elem in (IEnumerable)value) {
					addArgs[0] = ExtractObject(elem, elementType);
					addMethod.Invoke(newCollection, addArgs);
				}

				return newCollection;
			}

			public bool AreEqual(object value1, object value2)
			{
				int count1 = ((ICollection)value1).Count;
				int count2 = ((ICollection)value2).Count;
				if (count1 != count2)
					return false;

				IEnumerator enumer1 = ((IEnumerable)value1).GetEnumerator();
				IEnumerator enumer2 = ((IEnumerable)value2).GetEnumerator();
				enumer1.Reset();
				enumer2.Reset();
				while (enumer1.MoveNext() && enumer2.MoveNext()) {
					if (!ValuesEqual(enumer1.Current, enumer2.Current))
						return false;
				}

				return true;
			}
		}

		sealed class GenericKeyValuePairDefinition : IContainerDefinition
		{
			public bool CanStore(System.Type type)
			{ return type.IsGenericType && (type.GetGenericTypeDefinition() == typeof(KeyValuePair<,>)); }
			public bool CanExtractFrom(System.Type type)
			{ return type.IsGenericType && (type.GetGenericTypeDefinition() == typeof(KeyValuePair<,>)); }
			public System.Type ConvertTypeForStorage(System.Type type)
			{
				// Both the key and the value type are converted. Example: KeyValuePair<string,
				// Foo> maps to KeyValuePair<string, PropertyBag> when Foo is stored as a bag.
				var tArgs = type.GetGenericArguments();
				tArgs[0] = SupportedTypes.ConvertTypeForStorage(tArgs[0]);
				tArgs[1] = SupportedTypes.ConvertTypeForStorage(tArgs[1]);

				return typeof(KeyValuePair<,>).MakeGenericType(tArgs);
			}
			public object Store(Configuration configuration, object value)
			{
				var type = value.GetType();
				var keyPropertyInfo = type.GetProperty("Key");
				var valuePropertyInfo = type.GetProperty("Value");

				var tArgs = type.GetGenericArguments();
				tArgs[0] = SupportedTypes.ConvertTypeForStorage(tArgs[0]);
				tArgs[1] = SupportedTypes.ConvertTypeForStorage(tArgs[1]);

				var genericType = typeof(KeyValuePair<,>).MakeGenericType(tArgs);
				// The pair is rebuilt through its (key, value) constructor, because the Key and
				// Value properties are read-only.
				var convertedValue = genericType.GetConstructor(tArgs).Invoke(new object[] {
					StoreObject(configuration, keyPropertyInfo.GetValue(value, null)),
					StoreObject(configuration, valuePropertyInfo.GetValue(value, null)) });

				return convertedValue;
			}
			public object Extract(object value, System.Type type)
			{
				var tArgs = type.GetGenericArguments();

				//extract the value by using the ctor of the value type
				var ctor = type.GetConstructor(tArgs);

				// Key and Value are read through the stored pair's own type, which can differ from
				// the target type.
				var convertedType = value.GetType();

				var keyPropertyInfo = convertedType.GetProperty("Key");
				var valuePropertyInfo = convertedType.GetProperty("Value");
				var convertedValue = ctor.Invoke(new [] {
					ExtractObject(keyPropertyInfo.GetValue(value, null), tArgs[0]),
					ExtractObject(valuePropertyInfo.GetValue(value, null), tArgs[1]) });

				return convertedValue;
			}
			public bool AreEqual(object value1, object value2)
			{
				// Property info taken from value1 is also used on value2. ValuesEqual has already
				// made sure both have the same type.
				var converterType1 = value1.GetType();
				var keyPropertyInfo = converterType1.GetProperty("Key");
				var valuePropertyInfo = converterType1.GetProperty("Value");

				return ValuesEqual(keyPropertyInfo.GetValue(value1, null), keyPropertyInfo.GetValue(value2, null)) &&
					ValuesEqual(valuePropertyInfo.GetValue(value1, null), valuePropertyInfo.GetValue(value2, null));
			}
		}

		sealed class GenericDictionaryDefinition : IContainerDefinition
		{
			public bool CanStore(System.Type type)
			{ return type.IsGenericType && (type.GetGenericTypeDefinition() == typeof(Dictionary<,>)); }
			public bool CanExtractFrom(System.Type type)
			{ return type.IsGenericType && (type.GetGenericTypeDefinition() == typeof(Dictionary<,>)); }
			public System.Type ConvertTypeForStorage(System.Type type)
			{
				var tArgs = type.GetGenericArguments();
				tArgs[0] = SupportedTypes.ConvertTypeForStorage(tArgs[0]);
				tArgs[1] = SupportedTypes.ConvertTypeForStorage(tArgs[1]);

				return typeof(Dictionary<,>).MakeGenericType(tArgs);
			}
			public object Store(Configuration configuration, object value)
			{
				//We have to add from IDictionary because that is non-generic interface for all dictionaries
				var sourceDict = (IDictionary)value;
				//Extract a dictionary of the same type as the one we are passing in, using the keys in the source dictionary to get the value from the sub-dictionary
				var tArgs = value.GetType().GetGenericArguments();
				tArgs[0] = SupportedTypes.ConvertTypeForStorage(tArgs[0]);
				tArgs[1] = SupportedTypes.ConvertTypeForStorage(tArgs[1]);
				var targetDict =
					(IDictionary)
					typeof(Dictionary<,>).MakeGenericType(tArgs).GetConstructor(Type.EmptyTypes).Invoke(null);

				// Keys are converted too. If two different source keys convert to equal stored
				// keys, Add throws.
				foreach (object sourceKey in sourceDict.Keys)
					targetDict.Add(StoreObject(configuration, sourceKey), StoreObject(configuration, sourceDict[sourceKey]));

				return targetDict;
			}
			public object Extract(object value, System.Type type)
			{
				//We have to add from IDictionary because that is non-generic interface for all dictionaries
				var sourceDict = (IDictionary)value;
				//Extract a dictionary of the same type as the one we are passing in, using the keys in the source dictionary to get the value from the sub-dictionary
				var targetDict = (IDictionary)type.GetConstructor(Type.EmptyTypes).Invoke(null);
				var tArgs = type.GetGenericArguments();
				// The converted keys must still be distinct, otherwise Add throws
				// ArgumentException.
				foreach (object sourceKey in sourceDict.Keys)
					targetDict.Add(ExtractObject(sourceKey, tArgs[0]), ExtractObject(sourceDict[sourceKey], tArgs[1]));

				return targetDict;
			}
			public bool AreEqual(object value1, object value2)
			{
				var source0 = (IDictionary)value1;
				var source1 = (IDictionary)value2;

				if (source0.Count != source1.Count)
					return false;

				// Keys are looked up with the dictionaries' own comparer. The values are compared
				// with ValuesEqual.
				foreach (var key in source0.Keys) {
					if (!source1.Contains(key))
						return false;

					if (!ValuesEqual(source0[key], source1[key]))
						return false;
				}

				return true;
			}
		}

		/// <summary>
		/// Matches only the exact type T. Subclasses of T do not pass Valid.
		/// </summary>
		abstract class BaseMutableObject<T> : IMutableObjectDefinition where T : class
		{
			protected abstract T Clone(T obj);

			public virtual bool Valid(System.Type type)
			{ return type == typeof(T); }
			public object FixState(object obj)
			{ return Clone((T)obj); }
		}

		sealed class CloneableMutableObject<T> : IMutableObjectDefinition where T : class, ICloneable
		{
			public bool Valid(System.Type type)
			{ return type == typeof(T); }
			public object FixState(object obj)
			{ return ((T)obj).Clone(); }
		}

		/// <summary>
		/// The copy gets the same address and port. The IPAddress is shared, since IPAddress is in
		/// ImmutableTypes.
		/// </summary>
		sealed class IPEndPointDefinition : BaseMutableObject<IPEndPoint>
		{
			protected override IPEndPoint Clone(IPEndPoint obj)
			{ return new IPEndPoint(obj.Address, obj.Port); }
		}

		#endregion

		#region IContainerDefinition interface definition
		/// <summary>
		/// A container either accepts a type for both storing and extracting or for neither.
		/// ConvertTypeForStorage is expected to give the type that Store returns for that input.
		/// </summary>
		interface IContainerDefinition
		{
			bool CanStore(System.Type type);
			bool CanExtractFrom(System.Type type);
			System.Type ConvertTypeForStorage(System.Type type);
			object Store(Configuration configuration, object value);
			object Extract(object value, System.Type type);
			bool AreEqual(object value1, object value2);
		}
		interface IMutableObjectDefinition
		{
			bool Valid(System.Type type);
			object FixState(object obj);
		}
		#endregion
	}
}
