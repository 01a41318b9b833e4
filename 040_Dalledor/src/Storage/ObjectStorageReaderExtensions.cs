using System.Linq.Expressions;
using System.Reflection;

namespace Dalledor.Storage
{
    /// <summary>
    /// Provides extension methods for <see cref="IObjectStorageReader" />.
    /// </summary>
    public static class ObjectStorageReaderExtensions
    {
        #region Utility

        /// <summary>
        /// Gets the name of the property from the specified lambda expression from.
        /// </summary>
        /// <param name="expression">The lambda expression.</param>
        /// <returns></returns>
        private static string GetPropertyName<T>(Expression<Func<T>> expression)
        {
            // The lambda body must be a bare member access such as () => Settings.Width; any other
            // body, such as a method call or a conversion, makes this cast throw
            // InvalidCastException rather than ArgumentException.
            return ((MemberExpression)expression.Body).Member.Name;
        }

        /// <summary>
        /// Gets instance from member expression.
        /// </summary>
        /// <param name="expression">The expression.</param>
        /// <returns></returns>
        private static object GetInstance(Expression expression)
        {
            // Only a one-level chain works: the member's owner must itself be a member read off a
            // constant closure object, as in () => this.Settings.Width where the captured this is
            // the constant. A deeper chain such as a.b.c fails this cast.
            var value = ((ConstantExpression)((MemberExpression)expression).Expression).Value;
            var member = ((MemberExpression)expression).Member;

            // The owner is read once, here, so the setter built from it writes into the instance
            // that existed when the expression was analysed, not into whatever the member holds
            // later.
            switch (member)
            {
                case PropertyInfo property:
                    return property.GetValue(value, null);

                case FieldInfo field:
                    return field.GetValue(value);

                default:
                    throw new ArgumentException("Unable to extract instance.", nameof(expression));
            }
        }

		/// <summary>
		/// Gets the setter (mutator) for the specified lambda expression.
		/// </summary>
		/// <param name="expression">The expression.</param>
		/// <returns></returns>
		private static Action<T> GetSetter<T>(Expression<Func<T>> expression)
		{
			// For () => obj.Width this takes obj.Width. Its Expression (obj) is what GetInstance
			// resolves to the target object.
			var member = (MemberExpression)expression.Body;
			var instance = GetInstance(member.Expression);

			switch (member.Member)
			{
				case PropertyInfo property:
					// A property without a setter still passes this point and fails only when the
					// returned delegate is invoked. The read from storage has already happened by
					// then.
					return value => property.SetValue(instance, value, null);

                case FieldInfo field:
                    // For a value-type instance, GetInstance returns a boxed copy, so the field
                    // write lands on that copy and the original struct keeps its old value.
                    return value => field.SetValue(instance, value);

				default:
					throw new ArgumentException("Unable to create setter.", nameof(expression));
			}
		}
		#endregion
		#region Methods

		/// <summary>
		/// Reads the property value from the <see cref="IObjectStorageReader" />.
        /// The name of the property is also the name of the storage object parameter.
		/// </summary>
		/// <typeparam name="T">The type of a property,</typeparam>
		/// <param name="reader">The reader.</param>
		/// <param name="property">The property (lambda expression).</param>
		/// <exception cref="ArgumentNullException"/>
		public static void ReadParameter<T>(this IObjectStorageReader reader, Expression<Func<T>> property)
		{
			Verify.Argument.IsNotNull(reader, nameof(reader));
			Verify.Argument.IsNotNull(property, nameof(property));

			var name = GetPropertyName<T>(property);
			// The setter is built before the read, so a malformed expression fails before the
			// reader is touched.
			var setter = GetSetter(property);

			// Whatever ReadParameter throws for a missing or unconvertible parameter propagates,
			// and the property is left unchanged.
			setter(reader.ReadParameter<T>(name));
		}

		/// <summary>
		/// Tries to read the property value from the <see cref="IObjectStorageReader" />.
		/// The name of the property is also the name of the storage object parameter.
		/// </summary>
		/// <typeparam name="T">The type of a property,</typeparam>
		/// <param name="reader">The reader.</param>
		/// <param name="property">The property (lambda expression).</param>
		/// <param name="defaultValue">The default value.</param>
		/// <exception cref="ArgumentNullException"/>
		public static void TryReadParameter<T>(this IObjectStorageReader reader, Expression<Func<T>> property, T defaultValue = default)
		{
			Verify.Argument.IsNotNull(reader, nameof(reader));
			Verify.Argument.IsNotNull(property, nameof(property));

			var name = GetPropertyName<T>(property);
			var setter = GetSetter(property);

			// The property is always assigned: it gets defaultValue when the parameter is absent,
			// so a current value is overwritten with default(T) unless the caller passes it as the
			// default.
			setter(reader.TryReadParameter<T>(name, defaultValue));
		}

		/// <summary>
		/// Reads the attribute value from the <see cref="IObjectStorageReader" />.
		/// The name of the property is also the name of the storage object attribute.
		/// </summary>
		/// <typeparam name="T">The type of a property,</typeparam>
		/// <param name="reader">The reader.</param>
		/// <param name="property">The property (lambda expression).</param>
		/// <exception cref="ArgumentNullException"/>
		public static void ReadAttribute<T>(this IObjectStorageReader reader, Expression<Func<T>> property)
		{
			Verify.Argument.IsNotNull(reader, nameof(reader));
			Verify.Argument.IsNotNull(property, nameof(property));

			var name = GetPropertyName<T>(property);
			var setter = GetSetter(property);

			setter(reader.ReadAttribute<T>(name));
		}
		/// <summary>
		/// Tries to read the attribute value from the <see cref="IObjectStorageReader" />.
		/// </summary>
		/// <typeparam name="T">The type of an attribute.</typeparam>
		/// <param name="reader">The reader.</param>
		/// <param name="name">The name of the attribute.</param>
		/// <param name="defaultValue">The default value.</param>
		/// <exception cref="ArgumentNullException"/>
		/// <exception cref="ArgumentOutOfRangeException"/>
		public static T TryReadAttribute<T>(this IObjectStorageReader reader, string name, T defaultValue = default)
		{
			// The default is returned only when the try-read reports failure. A stored value that
			// is present is returned as read.
			return reader.TryReadAttribute<T>(name, out var value) ? value : defaultValue;
		}

		/// <summary>
		/// Tries to read the attribute value from the <see cref="IObjectStorageReader" />.
		/// </summary>
		/// <typeparam name="T">The type of an attribute.</typeparam>
		/// <param name="reader">The reader.</param>
		/// <param name="name">The name of the attribute.</param>
		/// <param name="defaultValue">The default value or null if the default is the default value of a type.</param>
		/// <exception cref="ArgumentNullException"/>
		/// <exception cref="ArgumentOutOfRangeException"/>
		public static T TryReadAttribute<T>(this IObjectStorageReader reader, string name, Func<T> defaultValue)
		{
			// The factory runs only on a miss, so an expensive default is not built when the
			// attribute exists. A null factory yields default(T).
			return reader.TryReadAttribute<T>(name, out var value) ? value : defaultValue is null ? default : defaultValue();
		}

		/// <summary>
		/// Reads the parameter from the <see cref="IObjectStorageReader" />.
		/// </summary>
		/// <typeparam name="T">The type of a parameter.</typeparam>
		/// <param name="reader">The reader.</param>
		/// <param name="name">The name of the parameter.</param>
		/// <exception cref="ArgumentNullException"/>
		/// <exception cref="ArgumentOutOfRangeException"/>
		/// <exception cref="NotSupportedException"/>
		public static T ReadParameter<T>(this IObjectStorageReader reader, string name)
		{
			// Parameters keep their value in an attribute named "Value" unless another attribute
			// is given.
			return reader.ReadParameter<T>(name, Constants.DefaultAttributeName);
		}
		/// <summary>
		/// Tries to read the parameter from the <see cref="IObjectStorageReader" />.
		/// </summary>
		/// <typeparam name="T">The type of a parameter.</typeparam>
		/// <param name="reader">The reader.</param>
		/// <param name="name">The name of the parameter.</param>
		/// <param name="defaultValue">The default value.</param>
		/// <exception cref="ArgumentNullException"/>
		/// <exception cref="ArgumentOutOfRangeException"/>
		public static T TryReadParameter<T>(this IObjectStorageReader reader, string name, T defaultValue = default)
		{
			return reader.TryReadParameter<T>(name, Constants.DefaultAttributeName, out var value) ? value : defaultValue;
		}
		/// <summary>
		/// Tries to read the parameter from the <see cref="IObjectStorageReader" />.
		/// </summary>
		/// <typeparam name="T">The type of a parameter.</typeparam>
		/// <param name="reader">The reader.</param>
		/// <param name="name">The name of the parameter.</param>
		/// <param name="value">The value.</param>
		/// <exception cref="ArgumentNullException"/>
		/// <exception cref="ArgumentOutOfRangeException"/>
		public static bool TryReadParameter<T>(this IObjectStorageReader reader, string name, out T value)
		{
			return reader.TryReadParameter(name, Constants.DefaultAttributeName, out value);
		}
		/// <summary>
		/// Tries to read the parameter from the <see cref="IObjectStorageReader" />.
		/// </summary>
		/// <typeparam name="T">The type of a parameter.</typeparam>
		/// <param name="reader">The reader.</param>
		/// <param name="name">The name of the parameter.</param>
		/// <param name="defaultValue">The default value or null if the default is the default value of a type.</param>
		/// <exception cref="ArgumentNullException"/>
		/// <exception cref="ArgumentOutOfRangeException"/>
		public static T TryReadParameter<T>(this IObjectStorageReader reader, string name, Func<T> defaultValue)
		{
			// As with the attribute overload, a null factory gives default(T) instead of throwing.
			return reader.TryReadParameter<T>(name, Constants.DefaultAttributeName, out var value) ? value : defaultValue is null ? default : defaultValue();
		}

		/// <summary>
		/// Tries to read the parameter from the <see cref="IObjectStorageReader" />.
		/// </summary>
		/// <typeparam name="T">The type of a parameter.</typeparam>
		/// <param name="reader">The reader.</param>
		/// <param name="name">The name of the parameter.</param>
		/// <param name="attribute">The value attribute.</param>
		/// <param name="defaultValue">The default value.</param>
		/// <exception cref="ArgumentNullException"/>
		/// <exception cref="ArgumentOutOfRangeException"/>
		public static T TryReadParameter<T>(this IObjectStorageReader reader, string name, string attribute, T defaultValue = default)
		{
			return reader.TryReadParameter<T>(name, attribute, out var value) ? value : defaultValue;
		}
		/// <summary>
		/// Tries to read the parameter from the <see cref="IObjectStorageReader" />.
		/// </summary>
		/// <typeparam name="T">The type of a parameter.</typeparam>
		/// <param name="reader">The reader.</param>
		/// <param name="name">The name of the parameter.</param>
		/// <param name="attribute">The value attribute.</param>
		/// <param name="defaultValue">The default value or null if the default is the default value of a type.</param>
		/// <exception cref="ArgumentNullException"/>
		/// <exception cref="ArgumentOutOfRangeException"/>
		public static T TryReadParameter<T>(this IObjectStorageReader reader, string name, string attribute, Func<T> defaultValue)
		{
			return reader.TryReadParameter<T>(name, attribute, out var value) ? value : defaultValue is null ? default : defaultValue();
		}

		/// <summary>
		/// Tries to read the attribute value from the <see cref="IObjectStorageReader" />.
		/// </summary>
		/// <param name="reader">The reader.</param>
		/// <param name="type">The object type.</param>
		/// <param name="name">The name of the attribute.</param>
		/// <param name="defaultValue">The default value.</param>
		/// <exception cref="ArgumentNullException"/>
		/// <exception cref="ArgumentOutOfRangeException"/>
		public static object TryReadAttribute(this IObjectStorageReader reader, Type type, string name, object defaultValue = null)
		{
			return reader.TryReadAttribute(type, name, out var value) ? value : defaultValue;
		}
		/// <summary>
		/// Tries to read the attribute value from the <see cref="IObjectStorageReader" />.
		/// </summary>
		/// <param name="reader">The reader.</param>
		/// <param name="type">The object type.</param>
		/// <param name="name">The name of the attribute.</param>
		/// <param name="defaultValue">The default value or null if the default is the default value of a type.</param>
		/// <exception cref="ArgumentNullException"/>
		/// <exception cref="ArgumentOutOfRangeException"/>
		public static object TryReadAttribute(this IObjectStorageReader reader, Type type, string name, Func<object> defaultValue)
		{
			// The non-generic form falls back to null, not to a type default, so a missing
			// value-type attribute comes back as null.
			return reader.TryReadAttribute(type, name, out var value) ? value : defaultValue is null ? null : defaultValue();
		}

		/// <summary>
		/// Reads the parameter from the <see cref="IObjectStorageReader" />.
		/// The name of the parameter is a value attribute name.
		/// </summary>
		/// <param name="reader">The reader.</param>
		/// <param name="type">The object type.</param>
		/// <param name="name">The name of the parameter.</param>
		/// <exception cref="ArgumentNullException"/>
		/// <exception cref="ArgumentOutOfRangeException"/>
		/// <exception cref="NotSupportedException"/>
		public static object ReadParameter(this IObjectStorageReader reader, Type type, string name)
		{
			return reader.ReadParameter(type, name, Constants.DefaultAttributeName);
		}
		/// <summary>
		/// Tries to read the parameter from the <see cref="IObjectStorageReader" />.
		/// The name of the parameter is a value attribute name.
		/// </summary>
		/// <param name="reader">The reader.</param>
		/// <param name="type">The object type.</param>
		/// <param name="name">The name of the parameter.</param>
		/// <param name="defaultValue">The default value.</param>
		/// <exception cref="ArgumentNullException"/>
		/// <exception cref="ArgumentOutOfRangeException"/>
		public static object TryReadParameter(this IObjectStorageReader reader, Type type, string name, object defaultValue = null)
		{
			return reader.TryReadParameter(type, name, Constants.DefaultAttributeName, out var value) ? value : defaultValue;
		}
		/// <summary>
		/// Tries to read the parameter from the <see cref="IObjectStorageReader" />.
		/// The name of the parameter is a value attribute name.
		/// </summary>
		/// <param name="reader">The reader.</param>
		/// <param name="type">The object type.</param>
		/// <param name="name">The name of the parameter.</param>
		/// <param name="defaultValue">The default value or null if the default is the default value of a type.</param>
		/// <exception cref="ArgumentNullException"/>
		/// <exception cref="ArgumentOutOfRangeException"/>
		public static object TryReadParameter(this IObjectStorageReader reader, Type type, string name, Func<object> defaultValue)
		{
			return reader.TryReadParameter(type, name, Constants.DefaultAttributeName, out var value) ? value : defaultValue is null ? null : defaultValue();
		}

		/// <summary>
		/// Tries to read the parameter from the <see cref="IObjectStorageReader" />.
		/// </summary>
		/// <param name="reader">The reader.</param>
		/// <param name="type">The object type.</param>
		/// <param name="name">The name of the parameter.</param>
		/// <param name="attribute">The value attribute.</param>
		/// <param name="defaultValue">The default value.</param>
		/// <exception cref="ArgumentNullException"/>
		/// <exception cref="ArgumentOutOfRangeException"/>
		public static object TryReadParameter(this IObjectStorageReader reader, Type type, string name, string attribute, object defaultValue = null)
		{
			return reader.TryReadParameter(type, name, attribute, out var value) ? value : defaultValue;
		}
		/// <summary>
		/// Tries to read the parameter from the <see cref="IObjectStorageReader" />.
		/// </summary>
		/// <param name="reader">The reader.</param>
		/// <param name="type">The object type.</param>
		/// <param name="name">The name of the parameter.</param>
		/// <param name="attribute">The value attribute.</param>
		/// <param name="defaultValue">The default value or null if the default is the default value of a type.</param>
		/// <exception cref="ArgumentNullException"/>
		/// <exception cref="ArgumentOutOfRangeException"/>
		public static object TryReadParameter(this IObjectStorageReader reader, Type type, string name, string attribute, Func<object> defaultValue)
		{
			return reader.TryReadParameter(type, name, attribute, out var value) ? value : defaultValue is null ? null : defaultValue();
		}
		#endregion
	}
}
