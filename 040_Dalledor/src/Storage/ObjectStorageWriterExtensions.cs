using System.Linq.Expressions;

namespace Dalledor.Storage
{
    /// <summary>
    /// Provides extension methods for <see cref="IObjectStorageWriter" />.
    /// </summary>
    public static class ObjectStorageWriterExtensions
    {
        #region Extensions

        /// <summary>
        /// Writes the specified collection to as a child object to the underlying storage.
        /// </summary>
        /// <typeparam name="T">A type of item of the collection.</typeparam>
        /// <param name="writer">The writer.</param>
        /// <param name="name">The name of the child object.</param>
        /// <param name="collection">The collection.</param>
        public static void WriteCollection<T>(this IObjectStorageWriter writer, string name, IEnumerable<T> collection)
        {
            Verify.Argument.IsNotNull(writer, nameof(writer));
            Verify.Argument.IsNeitherNullNorWhitespace(name, nameof(name));
            Verify.Argument.IsNotNull(collection, nameof(collection));

            // Each item is written under its item type's short name, so a List<int> becomes
            // repeated "Int32" parameters inside the child object.
            var itemName = typeof(T).Name;
            // A child object must be paired with EndChildObject on the same parent. If an item
            // write throws, the child is never ended.
            var child = writer.BeginChildObject(name);

            foreach (var item in collection)
            {
                // The items form a sequence of parameters that all share the same name, so they
                // are read back by position, not by distinct keys.
                child.WriteParameter(itemName, item);
            }

            writer.EndChildObject(child);
        }
        /// <summary>
        /// Writes the specified collection to as a child object to the underlying storage.
        /// </summary>
        /// <typeparam name="T">A type of item of the collection.</typeparam>
        /// <param name="writer">The writer.</param>
        /// <param name="name">The name of the child object.</param>
        /// <param name="itemName">The name of items.</param>
        /// <param name="collection">The collection.</param>
        /// <param name="write">The action to write an item of the collection.</param>
        public static void WriteCollection<T>(this IObjectStorageWriter writer, string name, string itemName, IEnumerable<T> collection, Action<IObjectStorageWriter, T> write)
        {
            Verify.Argument.IsNotNull(writer, nameof(writer));
            Verify.Argument.IsNeitherNullNorWhitespace(name, nameof(name));
            // This checks name a second time under itemName's label, so a null or blank itemName
            // passes and reaches BeginChildObject unchecked.
            Verify.Argument.IsNeitherNullNorWhitespace(name, nameof(itemName));
            Verify.Argument.IsNotNull(collection, nameof(collection));
            Verify.Argument.IsNotNull(write, nameof(write));

            var child = writer.BeginChildObject(name);

            foreach (var item in collection)
            {
                // Each item gets its own child object so that the write callback can add several
                // parameters or attributes per item without collisions.
                var itemChild = child.BeginChildObject(itemName);
                write(itemChild, item);
                // Children are ended in reverse order of opening: the item child first, then the
                // collection child, keeping the nesting intact.
                child.EndChildObject(itemChild);
            }

            writer.EndChildObject(child);
        }
        /// <summary>
        /// Writes the specified collection to as a child object to the underlying storage.
        /// </summary>
        /// <typeparam name="T">A type of item of the collection.</typeparam>
        /// <param name="writer">The writer.</param>
        /// <param name="name">The name of the child object.</param>
        /// <param name="getItemName">The function to retreive items' name.</param>
        /// <param name="collection">The collection.</param>
        /// <param name="write">The action to write an item of the collection.</param>
        public static void WriteCollection<T>(this IObjectStorageWriter writer, string name, Func<T, string> getItemName, IEnumerable<T> collection, Action<IObjectStorageWriter, T> write)
        {
            Verify.Argument.IsNotNull(writer, nameof(writer));
            Verify.Argument.IsNeitherNullNorWhitespace(name, nameof(name));
            Verify.Argument.IsNotNull(getItemName, nameof(getItemName));
            Verify.Argument.IsNotNull(collection, nameof(collection));
            Verify.Argument.IsNotNull(write, nameof(write));

            var child = writer.BeginChildObject(name);

            foreach (var item in collection)
            {
                // The item name is computed per item, so elements of mixed kinds can be
                // distinguished by name when read back.
                var itemName = getItemName(item);
                var itemChild = child.BeginChildObject(itemName);
                write(itemChild, item);
                child.EndChildObject(itemChild);
            }

            writer.EndChildObject(child);
        }
        #endregion

        #region Utility

        /// <summary>
        /// Gets the name of the property from the specified lambda expression from.
        /// </summary>
        /// <param name="expression">The lambda expression.</param>
        /// <returns></returns>
        private static string GetPropertyName<T>(Expression<Func<T>> expression)
        {
            return ((MemberExpression)expression.Body).Member.Name;
        }
        #endregion
        #region Methods

        /// <summary>
        /// Writes the parameter to the <see cref="IObjectStorageWriter" />.
		/// The name of the property is also the name of the storage object parameter.
        /// </summary>
        /// <typeparam name="T">The type of a property.</typeparam>
        /// <param name="writer">The writer.</param>
        /// <param name="property">The property (lambda expression).</param>
        /// <exception cref="ArgumentNullException"/>
        public static void WriteParameter<T>(this IObjectStorageWriter writer, Expression<Func<T>> property)
        {
            Verify.Argument.IsNotNull(writer, nameof(writer));
            Verify.Argument.IsNotNull(property, nameof(property));

            var name = GetPropertyName(property);
            // The expression is compiled on every call, which costs time on each write. The name
            // and the value come from the same member.
            var value = property.Compile().Invoke();

            writer.WriteParameter(name, value);
        }
		/// <summary>
		/// Writes the parameter to the <see cref="IObjectStorageWriter" />.
		/// The name of the property is also the name of the storage object parameter.
		/// </summary>
		/// <typeparam name="T">The type of a property.</typeparam>
		/// <param name="writer">The writer.</param>
		/// <param name="property">The property (lambda expression).</param>
		/// <exception cref="ArgumentNullException"/>
		public static void WriteParameter<T>(this IObjectStorageWriter writer, Expression<Func<T?>> property) where T : struct
		{
			Verify.Argument.IsNotNull(writer, nameof(writer));
			Verify.Argument.IsNotNull(property, nameof(property));

			var name = GetPropertyName(property);
			var value = property.Compile().Invoke();

			// The explicit <T> routes the nullable value to the writer overload for Nullable<T>
			// rather than the general one.
			writer.WriteParameter<T>(name, value);
		}

		/// <summary>
		/// Writes the attribute to the <see cref="IObjectStorageWriter" />.
		/// The name of the property is also the name of the storage object attribute.
		/// </summary>
		/// <typeparam name="T">The type of a property.</typeparam>
		/// <param name="writer">The writer.</param>
		/// <param name="property">The property (lambda expression).</param>
		/// <exception cref="ArgumentNullException"/>
		public static void WriteAttribute<T>(this IObjectStorageWriter writer, Expression<Func<T>> property)
		{
			Verify.Argument.IsNotNull(writer, nameof(writer));
			Verify.Argument.IsNotNull(property, nameof(property));

			var name = GetPropertyName(property);
			var value = property.Compile().Invoke();

			writer.WriteAttribute(name, value);
		}
		/// <summary>
		/// Writes the attribute to the <see cref="IObjectStorageWriter" />.
		/// The name of the property is also the name of the storage object attribute.
		/// </summary>
		/// <typeparam name="T">The type of a property.</typeparam>
		/// <param name="writer">The writer.</param>
		/// <param name="property">The property (lambda expression).</param>
		/// <exception cref="ArgumentNullException"/>
		public static void WriteAttribute<T>(this IObjectStorageWriter writer, Expression<Func<T?>> property) where T : struct
		{
			Verify.Argument.IsNotNull(writer, nameof(writer));
			Verify.Argument.IsNotNull(property, nameof(property));

			var name = GetPropertyName(property);
			var value = property.Compile().Invoke();

			writer.WriteAttribute<T>(name, value);
		}
		#endregion
	}
}
