/*
 * Turns enum values into display strings, including combinations of flags. Each enum type gets one
 * descriptor, which is built on first use and kept in a shared concurrent cache. The descriptor
 * reads every public member once and maps its underlying value to a localized string, a
 * display-name attribute or the member name, and then answers lookups. The generic entry point
 * also splits an unnamed value into its set bits and joins their names. The object entry point
 * returns only exact matches.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using Dalledor;
using Dalledor.Localization;



namespace CarControl.Localization
{
	public static class EnumFlagLocalization
	{
		private static readonly ConcurrentDictionary<Type, IEnumTypeDescriptor> _descriptors = new ConcurrentDictionary<Type, IEnumTypeDescriptor>();


		public static IStringSource GetDisplayName<T> (T value, string delimiter = ", ")
			where T : Enum
		{
			// Both entry points store an EnumTypeDescriptor<T> under typeof(T), so this cast holds
			// whichever one filled the cache first.
			return ((EnumTypeDescriptor<T>) _descriptors.GetOrAdd(
				typeof(T),
				type =>
				{
					return new EnumTypeDescriptor<T>();
				})).GetDisplayName(value, delimiter);
		}

		public static IStringSource GetDisplayName (object value, string delimiter = ", ")
		{
			Verify.Argument.IsNotNull(value, nameof(value));

			var valueType = value.GetType();

			Verify.Argument.IsTrue(valueType.IsEnum, nameof(value), "Must be enum value.");

			var descriptor = _descriptors.GetOrAdd(
				valueType,
				type =>
				{
					// Builds the closed generic descriptor at run time, because here the enum type
					// is only known from the value.
					return (IEnumTypeDescriptor) Activator.CreateInstance(typeof(EnumTypeDescriptor<>).MakeGenericType(valueType));
				});

			return descriptor.GetDisplayName(value, delimiter);
		}


		private class EnumTypeDescriptor<T>
				: IEnumTypeDescriptor
			where T : Enum
		{
			private readonly Dictionary<object, IStringSource> _displayNames;


			public EnumTypeDescriptor ()
			{
				_displayNames = new Dictionary<object, IStringSource>();

				EnumType = typeof(T);

				Verify.State.IsTrue(EnumType.IsEnum, "Must specify enum type.");

				var scopeAttribute = EnumType.GetCustomAttribute<LocalizationScopeAttribute>();

				// A scope attribute on the enum makes every member localized, and display-name
				// attributes are then ignored.
				if (scopeAttribute != null)
				{
					LocalizationScope = new LocalizationScope(scopeAttribute.LocalizationScope);
				}

				var fields = EnumType.GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);

				foreach (var field in fields)
				{
					var value = (T) field.GetValue(null);

					// Simple convert for IConvertible
					var key = Convert.ChangeType(value, value.GetTypeCode());

					if (LocalizationScope != null)
					{
						var stringIdAttribute = field.GetCustomAttribute<StringIdAttribute>();

						var stringId = stringIdAttribute?.StringId ?? field.Name;

						_displayNames[key] = new LocalizedString(LocalizationScope + stringId);

						continue;
					}

					var displayNameAttribute = field.GetCustomAttribute<System.ComponentModel.DisplayNameAttribute>();

					if (displayNameAttribute != null)
					{
						_displayNames[key] = new ConstantString(displayNameAttribute.DisplayName);

						continue;
					}

					// Members that share a value write to the same key, so only one name is kept
					// for that value.
					_displayNames[key] = new ConstantString(value.ToString());
				}
			}


			public Type EnumType { get; }

			public LocalizationScope LocalizationScope { get; }


			public IStringSource GetDisplayName (T value, string delimiter = ", ")
			{
				IStringSource displayName;

				// Simple convert for IConvertible
				var key = Convert.ChangeType(value, value.GetTypeCode());

				_displayNames.TryGetValue(key, out displayName);

				// Example: with A = 1 and B = 4, the value 5 has no entry, so bits 0 and 2 are
				// looked up and joined into "A, B". Bits without a non-blank name are skipped, and
				// if none match the result is empty.
				if (displayName == null)
				{
					var names = string.Empty;
					// Each set bit is boxed back as the enum's underlying type, so it matches the
					// stored keys for every width and sign.
					var typeCode = value.GetTypeCode();
					// Signed values are reinterpreted as 64-bit patterns. A negative value
					// sign-extends, but the range below scans only the underlying type's width, so
					// the extra high bits are ignored.
					var bits = typeCode == TypeCode.UInt64 ? Convert.ToUInt64(key) : unchecked((ulong) Convert.ToInt64(key));
					var flagValues = Enumerable.Range(0, System.Runtime.InteropServices.Marshal.SizeOf(Enum.GetUnderlyingType(EnumType)) * 8)
						.Where(b => (bits & (1UL << b)) != 0)
						.Select(b => Convert.ChangeType(Enum.ToObject(EnumType, 1UL << b), typeCode))
						.ToArray();

					for (var i = 0; i < flagValues.Length; i++)
					{
						IStringSource flagDisplayName;

						// The lookup key is boxed as the enum's underlying type, like the stored
						// keys.
						_displayNames.TryGetValue(flagValues[i], out flagDisplayName);

						if (flagDisplayName != null && !string.IsNullOrWhiteSpace(flagDisplayName.ToString()))
						{
							if (!string.IsNullOrWhiteSpace(names))
							{
								names += delimiter;
							}
							names += flagDisplayName;
						}
					}

					displayName = new ConstantString(names);
				}

				return displayName;
			}

			IStringSource IEnumTypeDescriptor.GetDisplayName (object value, string delimiter)
			{
				IStringSource displayName;

				var enumValue = (T) value;

				// Simple convert for IConvertible
				var key = Convert.ChangeType(enumValue, enumValue.GetTypeCode());

				// This is an exact lookup only, so an undefined combination gives null here rather
				// than joined flag names.
				_displayNames.TryGetValue(key, out displayName);

				return displayName;
			}
		}
		private interface IEnumTypeDescriptor
		{
			IStringSource GetDisplayName (object value, string delimiter);
		}
	}
}
