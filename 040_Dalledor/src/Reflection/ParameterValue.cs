/*
 * Creates values that can fill a method or constructor parameter. A value is matched by type and,
 * when set, by parameter name or position. It fits a parameter only if the parameter type accepts
 * the value's recorded type and every constraint given agrees. A value with neither a name nor an
 * ordinal fits any parameter of a compatible type.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;
using System.Reflection;

namespace Dalledor.Reflection
{
    public static class ParameterValue
	{
		private sealed class ParameterValueImpl : IParameterValue
		{
			public ParameterValueImpl(string parameterName, int? ordinal, object value, Type valueType = null)
			{
				ParameterName = parameterName;
				Ordinal = ordinal;
				Value = value;
                // Without an explicit type, the runtime type is used and a null value counts as
                // object. For example, Create("x", null) fits only parameters of type object.
                ValueType = valueType ?? value?.GetType() ?? typeof(object);
			}

			public string ParameterName { get; }

			public Type ValueType { get; }

			public object Value { get; }

			public int? Ordinal { get; }

			public bool TryGetValueFor(ParameterInfo parameterInfo, [NotNullWhen(returnValue: true)] out object? value)
			{
				if (parameterInfo == null)
				{
					value = null;
					return false;
				}
				// The check is against the recorded type, not the value itself, so a value
				// recorded as object fits only object parameters even when its runtime type would
				// fit.
				if (!parameterInfo.ParameterType.IsAssignableFrom(ValueType))
				{
					value = null;
					return false;
				}
				// The name and position checks each apply only when that constraint was given; a
				// value with both must satisfy both.
				if (ParameterName != null)
				{
					if (parameterInfo.Name != ParameterName)
					{
						value = null;
						return false;
					}
				}
				if (Ordinal.HasValue)
				{
					if (parameterInfo.Position != Ordinal.Value)
					{
						value = null;
						return false;
					}
				}
				value = Value;
				return true;
			}
		}

		public static IParameterValue Create<T>(string parameterName, T value)
		{
			// The generic overloads record the static type T. For example, Create<object>("text")
			// fits only object parameters, while the object overload with "text" records string.
			return new ParameterValueImpl(parameterName, default, value, typeof(T));
		}

		public static IParameterValue Create<T>(int ordinal, T value)
		{
			return new ParameterValueImpl(null, ordinal, value, typeof(T));
		}

		public static IParameterValue Create<T>(T value)
		{
			return new ParameterValueImpl(null, default, value, typeof(T));
		}

		public static IParameterValue Create(string parameterName, object value)
		{
			return new ParameterValueImpl(parameterName, default, value);
		}

		public static IParameterValue Create(int ordinal, object value)
		{
			return new ParameterValueImpl(null, ordinal, value);
		}

		public static IParameterValue Create(object value)
		{
			return new ParameterValueImpl(null, default, value);
		}
	}
}
