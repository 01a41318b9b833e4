using System;

namespace Dalledor.Systems.Config
{
	/// <summary>
	/// A named, typed value of a <see cref="Section"/> or a <see cref="PropertyBag"/>. The value is
	/// kept in the form the configuration stores (see <see cref="SupportedTypes.StoreObject"/>).
	/// </summary>
	public sealed class Parameter
	{
		private readonly Configuration _configuration;

		/// <summary>
		/// Occurs when <see cref="Value"/> is changed through one of the SetValue methods.
		/// </summary>
		public event EventHandler ValueChanged;

		/// <summary>
		/// Initializes a parameter, converting <paramref name="value"/> to its stored form.
		/// </summary>
		public Parameter(Configuration configuration, string name, Type type, object value)
			: this(configuration, name, type, value, true)
		{
		}

		/// <summary>
		/// Initializes a parameter.
		/// </summary>
		/// <param name="configuration">The owning configuration.</param>
		/// <param name="name">The parameter name.</param>
		/// <param name="type">The declared type of the value.</param>
		/// <param name="value">The value.</param>
		/// <param name="storeValue">
		/// True to convert <paramref name="value"/> to its stored form; false when it is already in
		/// that form (as read back from a storage).
		/// </param>
		public Parameter(Configuration configuration, string name, Type type, object value, bool storeValue)
		{
			Verify.Argument.IsNotNull(configuration, "configuration");
			Verify.Argument.IsNotNull(name, "name");

			_configuration = configuration;
			Name = name;
			Type = type;
			Value = storeValue ? SupportedTypes.StoreObject(configuration, value) : value;
		}

		/// <summary>Gets the parameter name.</summary>
		public string Name { get; }

		/// <summary>Gets the declared type of the value.</summary>
		public Type Type { get; private set; }

		/// <summary>Gets the stored value.</summary>
		public object Value { get; private set; }

		/// <summary>Gets or sets whether the value changed since it was last saved.</summary>
		public bool Modified { get; set; }

		/// <summary>Gets whether the stored value is a <see cref="PropertyBag"/>.</summary>
		public bool ContainsPropertyBag => Value is PropertyBag;

		/// <summary>
		/// Sets a new value of the specified type. <see cref="Modified"/> is set only when the
		/// stored value really changes.
		/// </summary>
		public void SetValue(Type type, object value)
		{
			SetStoredValue(type, SupportedTypes.StoreObject(_configuration, value));
		}

		/// <summary>
		/// Sets a new value, typed by the value itself (or the current type for null).
		/// </summary>
		public void SetValue(object value)
		{
			SetValue(Utility.GetType(Type, value), value);
		}

		/// <summary>
		/// Copies the type and the stored value of another parameter.
		/// </summary>
		public void SetValue(Parameter parameter)
		{
			Verify.Argument.IsNotNull(parameter, "parameter");

			SetStoredValue(parameter.Type, parameter.Value);
		}

		private void SetStoredValue(Type type, object storedValue)
		{
			if (type == Type && SupportedTypes.ValuesEqual(Value, storedValue))
			{
				return;
			}

			Type = type;
			Value = storedValue;
			Modified = true;
			ValueChanged?.Invoke(this, EventArgs.Empty);
		}

		/// <inheritdoc />
		public override string ToString() => Name;
	}
}
