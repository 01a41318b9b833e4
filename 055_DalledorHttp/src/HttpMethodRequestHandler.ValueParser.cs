/*
 * Turns a string-valued expression, usually a query string or header lookup, into an expression of
 * the parameter's type that falls back to a default when the text does not parse. ValueParsers
 * lists one parser per supported type, and the query string resolver tries them in order, taking
 * the first non-null result. ValueParserWithNullableSupport lets each struct parser also serve T?
 * by wrapping the parsed value and defaulting to null. Parsing runs inside the compiled expression
 * at request time; only method lookups and default values are fixed when a parser is built.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Dalledor.Framework;
using System.Linq.Expressions;
using System.Globalization;

namespace Dalledor.Http
{
	public partial class HttpMethodRequestHandler
	{
		private interface IValueParser
		{
			Expression TryParse(Type type, Expression @string, Expression defaultValue);
		}

		/// <summary>
		/// Built once and shared; each parser accepts a distinct type, so order only decides how
		/// many are tried before the match.
		/// </summary>
		private static IReadOnlyList<IValueParser> ValueParsers { get; } = new IValueParser[]
		{
			new StringParser(),
			new NumericParser<byte>(),
			new NumericParser<sbyte>(),
			new NumericParser<short>(),
			new NumericParser<ushort>(),
			new NumericParser<int>(),
			new NumericParser<uint>(),
			new NumericParser<long>(),
			new NumericParser<ulong>(),
			new NumericParser<float>(),
			new NumericParser<double>(),
			new NumericParser<decimal>(),
			new DateTimeParser(),
			new TimeSpanParser(),
			new GuidParser(),
			new BoolParser()
		};

		/// <summary>
		/// Subclasses supply ParseCore; resultConverter is null for T and MakeNullable for T?, and
		/// it wraps the parsed value but not the default.
		/// </summary>
		private abstract class ValueParserWithNullableSupport<T> : IValueParser where T : struct
		{
			protected abstract Expression ParseCore(Expression @string, Converter<Expression, Expression> resultConverter, Expression defaultValue);

			/// <summary>
			/// Finds the Nullable&lt;T&gt;(T) constructor and builds new T?(value), because the
			/// parsed branch and a T? default must share one type in the conditional.
			/// </summary>
			private static Expression MakeNullable(Expression value)
			{
				ConstructorInfo nullableConstructor = null;
				foreach (var constructor in typeof(T?).GetConstructors(BindingFlags.Instance | BindingFlags.Public))
				{
					var parameters = constructor.GetParameters();
					if ((parameters == null) || (parameters.Length != 1) || (parameters[0].ParameterType != typeof(T)))
						continue;

					nullableConstructor = constructor;
					break;
				}
				return Expression.New(nullableConstructor, value);
			}

			/// <summary>
			/// Used for T? when the resolver gives no default, so a missing or unparseable value
			/// yields null rather than default(T).
			/// </summary>
			public virtual Expression DefaultNullableValue { get; } = Expression.Constant (null, typeof (T?));

			/// <summary>
			/// E.g. for int?, "?n=5" gives new int?(5) and "?n=x" gives null; for int, "?n=x" gives
			/// the supplied default or 0. Any other type returns null so the next parser is tried.
			/// </summary>
			public Expression TryParse(Type type, Expression @string, Expression defaultValue)
			{
				Verify.Argument.IsNotNull(type, nameof(type));
				Verify.Argument.IsNotNull(@string, nameof(@string));

				if (type == typeof(T?))
				{
					return ParseCore(@string, MakeNullable, defaultValue ?? DefaultNullableValue);
				}

				if (type == typeof(T))
				{
					return ParseCore(@string, null, defaultValue);
				}

				return null;
			}
		}

		#region NumericParser

		private class NumericParser<T> : ValueParserWithNullableSupport<T> where T : struct
		{
			/// <summary>
			/// Finds TryParse(string, NumberStyles, IFormatProvider, out T); returns null when the
			/// type has no such overload.
			/// </summary>
			protected virtual MethodInfo GetParseMethod(Type type)
			{
				foreach (var method in type.GetMethods(BindingFlags.Static | BindingFlags.Public))
				{
					if (method?.Name != "TryParse")
						continue;

					var parameters = method.GetParameters();
					if ((parameters == null) || (parameters.Length != 4))
						continue;

					if (parameters[0].ParameterType != typeof(string))
						continue;

					if (parameters[1].ParameterType != typeof(NumberStyles))
						continue;

					if (parameters[2].ParameterType != typeof(IFormatProvider))
						continue;

					if (!parameters[3].IsOut || !parameters[3].ParameterType.IsByRef || !parameters[3].ParameterType.HasElementType || (parameters[3].ParameterType.GetElementType() != type))
						continue;

					return method;
				}
				return null;
			}

			/// <summary>
			/// Invariant culture, so "1.5" parses the same on every machine, while "1,5" fails and
			/// yields the default.
			/// </summary>
			protected virtual IFormatProvider FormatProvider { get; } = CultureInfo.InvariantCulture;

			protected virtual Expression GetDefaultValue(Type type)
			{
				// Boxed default of the struct, e.g. 0 for int and 0m for decimal.
				return Expression.Constant(Activator.CreateInstance(type));
			}

			public NumericParser()
			{
				Type = typeof(T);
				ParseMethod = GetParseMethod(Type);
				// Float allows a decimal point and an exponent, e.g. "2.5e3" for double; Integer
				// allows only surrounding whitespace and a sign, so "10.0" fails for int and
				// yields the default.
				NumberStyles = ((Type == typeof(double)) || (Type == typeof(float)) || (Type == typeof(decimal))) ? NumberStyles.Float : NumberStyles.Integer;
				DefaultValue = GetDefaultValue(Type);
			}

			public Type Type { get; }

			public Expression DefaultValue { get; }

			protected virtual MethodInfo ParseMethod { get; }

			protected virtual NumberStyles NumberStyles { get; }

			/// <summary>
			/// Builds { T v; TryParse(s, styles, provider, out v) ? v : default }, with the block
			/// variable passed as the out argument. A null string makes TryParse return false, so a
			/// missing key also gives the default.
			/// </summary>
			protected override Expression ParseCore(Expression @string, Converter<Expression, Expression> resultConverter, Expression defaultValue)
			{
				var valueParameter = Expression.Variable(typeof(T));
				var parseCall = Expression.Call(null, ParseMethod, new[] { @string, Expression.Constant(NumberStyles), Expression.Constant(FormatProvider), valueParameter });
				return Expression.Block(new[] { valueParameter },
					Expression.Condition(parseCall,
						resultConverter != null ? resultConverter(valueParameter) : (Expression)valueParameter,
						defaultValue ?? DefaultValue
					)
				);
			}
		}

		#endregion

		#region StringParser

		/// <summary>
		/// Passes the text through unchanged, including the empty string; only null is replaced.
		/// </summary>
		private class StringParser : IValueParser
		{
			public Expression DefaultValue { get; } = Expression.Constant(null, typeof(string));

			public Expression TryParse(Type type, Expression @string, Expression defaultValue)
			{
				Verify.Argument.IsNotNull(type, nameof(type));
				Verify.Argument.IsNotNull(@string, nameof(@string));

				if (type != typeof(string))
					return null;

				// Null, e.g. from an absent query key, becomes the supplied default or a null
				// string.
				return Expression.Condition(Expression.ReferenceEqual(@string, Expression.Constant(null, typeof(string))),
					defaultValue ?? DefaultValue,
					@string
				);
			}
		}

		#endregion

		#region DateTimeParser

		private class DateTimeParser : ValueParserWithNullableSupport<DateTime>
		{
			private static IFormatProvider FormatProvider { get; } = CultureInfo.InvariantCulture;

			/// <summary>
			/// Looked up once, when the static properties of this class are initialized.
			/// </summary>
			private static MethodInfo ParseMethod { get; } = GetParseMethod();

			/// <summary>
			/// Finds TryParse(string, IFormatProvider, DateTimeStyles, out DateTime).
			/// </summary>
			private static MethodInfo GetParseMethod()
			{
				var param = typeof(DateTime);

				foreach (var method in param.GetMethods(BindingFlags.Static | BindingFlags.Public))
				{
					if (method?.Name != "TryParse")
						continue;

					var parameters = method.GetParameters();
					if ((parameters == null) || (parameters.Length != 4))
						continue;

					if (parameters[0].ParameterType != typeof(string))
						continue;

					if (parameters[1].ParameterType != typeof(IFormatProvider))
						continue;

					if (parameters[2].ParameterType != typeof(DateTimeStyles))
						continue;

					if (!parameters[3].IsOut || !parameters[3].ParameterType.IsByRef || !parameters[3].ParameterType.HasElementType || (parameters[3].ParameterType.GetElementType() != param))
						continue;

					return method;
				}
				return null;
			}

			public Expression DefaultValue => Expression.Constant(default(DateTime));

			protected override Expression ParseCore(Expression @string, Converter<Expression, Expression> resultConverter, Expression defaultValue)
			{
				var valueParameter = Expression.Variable(typeof(DateTime));
				// Reads the text with invariant culture formats and no style flags, so the parsed
				// value is not adjusted to universal time.
				var parseCall = Expression.Call(null, ParseMethod, new[] { @string, Expression.Constant(FormatProvider), Expression.Constant(DateTimeStyles.None), valueParameter });
				return Expression.Block(new[] { valueParameter },
					Expression.Condition(parseCall,
						resultConverter != null ? resultConverter(valueParameter) : (Expression)valueParameter,
						defaultValue ?? DefaultValue
					)
				);
			}
		}

		#endregion

		#region TimeSpanParser

		private class TimeSpanParser : ValueParserWithNullableSupport<TimeSpan>
		{
			private static IFormatProvider FormatProvider { get; } = CultureInfo.InvariantCulture;

			private static MethodInfo ParseMethod { get; } = GetParseMethod();

			/// <summary>
			/// Finds the three-argument TryParse(string, IFormatProvider, out TimeSpan).
			/// </summary>
			private static MethodInfo GetParseMethod()
			{
				var param = typeof(TimeSpan);

				foreach (var method in param.GetMethods(BindingFlags.Static | BindingFlags.Public))
				{
					if (method?.Name != "TryParse")
						continue;

					var parameters = method.GetParameters();
					if ((parameters == null) || (parameters.Length != 3))
						continue;

					if (parameters[0].ParameterType != typeof(string))
						continue;

					if (parameters[1].ParameterType != typeof(IFormatProvider))
						continue;

					if (!parameters[2].IsOut || !parameters[2].ParameterType.IsByRef || !parameters[2].ParameterType.HasElementType || (parameters[2].ParameterType.GetElementType() != param))
						continue;

					return method;
				}
				return null;
			}

			public static Expression DefaultValue => Expression.Constant(default(TimeSpan));

			protected override Expression ParseCore(Expression @string, Converter<Expression, Expression> resultConverter, Expression defaultValue)
			{
				var valueParameter = Expression.Variable(typeof(TimeSpan));
				// E.g. "01:30:00" parses to ninety minutes, while a bare "90" parses as ninety
				// days because a plain number is read as days.
				var parseCall = Expression.Call(null, ParseMethod, new[] { @string, Expression.Constant(FormatProvider), valueParameter });
				return Expression.Block(new[] { valueParameter },
					Expression.Condition(parseCall,
						resultConverter != null ? resultConverter(valueParameter) : (Expression)valueParameter,
						defaultValue ?? DefaultValue
					)
				);
			}
		}

		#endregion

		#region GuidParser

		private class GuidParser : ValueParserWithNullableSupport<Guid>
		{
			private static IFormatProvider FormatProvider { get; } = CultureInfo.InvariantCulture;

			private static MethodInfo ParseMethod { get; } = GetParseMethod();

			private static MethodInfo GetParseMethod()
			{
				// The (string, out Guid) overload; mono's Guid also has a span overload.
				return typeof(Guid).GetMethod("TryParse", BindingFlags.Static | BindingFlags.Public, null, new[] { typeof(string), typeof(Guid).MakeByRefType() }, null);
			}

			public static Expression DefaultValue => Expression.Constant(default(Guid));

			/// <summary>
			/// Any text Guid.TryParse rejects gives the default, default(Guid) for Guid and null
			/// for Guid?.
			/// </summary>
			protected override Expression ParseCore(Expression @string, Converter<Expression, Expression> resultConverter, Expression defaultValue)
			{
				var valueParameter = Expression.Variable(typeof(Guid));
				var parseCall = Expression.Call(null, ParseMethod, new[] { @string, valueParameter });
				return Expression.Block(new[] { valueParameter },
					Expression.Condition(parseCall,
						resultConverter != null ? resultConverter(valueParameter) : (Expression)valueParameter,
						defaultValue ?? DefaultValue
					)
				);
			}
		}

		#endregion

		#region BoolParser

		/// <summary>
		/// Recognizes the listed true and false words and digits case-insensitively after trimming;
		/// any other text gives the default, which is false for bool and null for bool?.
		/// </summary>
		private class BoolParser : ValueParserWithNullableSupport<bool>
		{
			private static readonly MethodInfo StringTrimMethod = typeof (string).GetMethod("Trim", Type.EmptyTypes);
			/// <summary>
			/// The Contains calls run on the static sets embedded as constants, so their
			/// case-insensitive comparer applies at request time.
			/// </summary>
			private static readonly MethodInfo HashSetContainsMethod = typeof (HashSet<string>).GetMethod("Contains", new [] {typeof(string)});

			private static readonly HashSet<string> _trueValues = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
			{
				"1", "true", "t"
			};

			private static readonly HashSet<string> _falseValues = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
			{
				"0", "false", "f"
			};

			protected override Expression ParseCore(Expression @string, Converter<Expression, Expression> resultConverter, Expression defaultValue)
			{
				// Trim runs inside the compiled expression, so " TRUE " maps to true; it is
				// evaluated once per set lookup, so up to twice per value.
				var trimCall = Expression.Call(@string, StringTrimMethod);
				var trueValue = resultConverter != null ? resultConverter(Expression.Constant(true)) : Expression.Constant(true);
				var falseValue = resultConverter != null ? resultConverter(Expression.Constant(false)) : Expression.Constant(false);
				var mapToValueExpression =
					Expression.Condition(Expression.Call(Expression.Constant(_trueValues), HashSetContainsMethod, trimCall),
						trueValue,
						Expression.Condition(Expression.Call(Expression.Constant(_falseValues), HashSetContainsMethod, trimCall),
							falseValue,
							defaultValue ?? Expression.Constant(false)
						)
					);
				// The null check wraps the whole mapping so Trim is never called on a null string.
				return Expression.Condition(Expression.ReferenceEqual(@string, Expression.Constant(null, typeof(string))),
					defaultValue ?? Expression.Constant(false),
					mapToValueExpression);
			}
		}

		#endregion
	}
}
