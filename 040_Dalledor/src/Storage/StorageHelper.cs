namespace Dalledor.Storage
{
	/// <summary>
	/// Represents a storage helper.
	/// </summary>
	internal static class StorageHelper
	{
		public static bool IsNullable(Type type)
		{
			// The IsValueType check excludes reference types before the generic definition is
			// compared. For example, int? matches and List<int> does not.
			return type.IsValueType && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>);
		}
		/// <summary>
		/// Loads a custom type of the specified type from <see cref="IObjectStorageReader"/>.
		/// </summary>
		public static object LoadCustomObject(Type type, IObjectStorageReader reader)
		{
			// A stored Value of "Null" marks an object that was saved as null, so no constructor
			// is called for it.
			if(reader.TryReadAttribute<string>("Value", (string)null) == "Null")
			{
				return null;
			}

			// Custom types must expose a public constructor that takes an IObjectStorageReader. A
			// type without one fails here with ArgumentException.
			var ctor = type.GetConstructor(new[] { typeof(IObjectStorageReader) }) ?? throw new ArgumentException("Unable to find constructor.", nameof(type));

			return ctor.Invoke(new object[] { reader });
		}
		/// <summary>
		/// Loads a custom type of the specified type parameter from <see cref="IObjectStorageReader"/>.
		/// </summary>
		public static T LoadCustomObject<T>(IObjectStorageReader reader)
		{
			return (T)LoadCustomObject(typeof(T), reader);
		}
	}
}
