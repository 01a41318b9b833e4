using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;

namespace Dalledor.Verify
{
	/// <summary>
	/// Checks of the arguments passed to a method. Each check returns normally when the argument is
	/// acceptable and otherwise throws the exception the caller documents: <see cref="ArgumentNullException"/>
	/// for a missing value, <see cref="ArgumentOutOfRangeException"/> for a value out of its range and
	/// <see cref="ArgumentException"/> for any other invalid value.
	/// </summary>
	/// <remarks>
	/// Where the parameter name is left out, the compiler passes the text of the checked expression
	/// in its place, so a call like <c>Argument.IsNotNull(source)</c> still names <c>source</c>.
	/// The class is partial: parts that own a specific kind of argument (a stencil, an image matrix)
	/// add their checks beside their types.
	/// </remarks>
	public static partial class Argument
	{
		#region Null and empty values

		/// <summary>
		/// Checks that <paramref name="value"/> is not <see langword="null"/>.
		/// </summary>
		/// <typeparam name="T">The declared type of the argument.</typeparam>
		/// <param name="value">The argument to check.</param>
		/// <param name="paramName">The name of the checked parameter.</param>
		/// <exception cref="ArgumentNullException"><paramref name="value"/> is <see langword="null"/>.</exception>
		[AssertionMethod]
		public static void IsNotNull<T>(
			[AssertionCondition(AssertionConditionType.IS_NOT_NULL), NoEnumeration] T value,
			[InvokerParameterName, CallerArgumentExpression("value")] string paramName = null)
		{
			if(value == null)
			{
				throw new ArgumentNullException(paramName);
			}
		}

		/// <summary>
		/// Checks that the unmanaged pointer <paramref name="value"/> is not <see langword="null"/>.
		/// </summary>
		/// <param name="value">The pointer to check; any pointer type converts to it.</param>
		/// <param name="paramName">The name of the checked parameter.</param>
		/// <exception cref="ArgumentNullException"><paramref name="value"/> is <see langword="null"/>.</exception>
		[AssertionMethod]
		public static unsafe void IsNotNull(
			void* value,
			[InvokerParameterName, CallerArgumentExpression("value")] string paramName = null)
		{
			if(value == null)
			{
				throw new ArgumentNullException(paramName);
			}
		}

		/// <summary>
		/// Checks that <paramref name="value"/> is neither <see langword="null"/> nor the empty string.
		/// </summary>
		/// <param name="value">The argument to check.</param>
		/// <param name="paramName">The name of the checked parameter.</param>
		/// <exception cref="ArgumentNullException"><paramref name="value"/> is <see langword="null"/>.</exception>
		/// <exception cref="ArgumentException"><paramref name="value"/> is the empty string.</exception>
		[AssertionMethod]
		public static void IsNeitherNullNorEmpty(
			[AssertionCondition(AssertionConditionType.IS_NOT_NULL)] string value,
			[InvokerParameterName, CallerArgumentExpression("value")] string paramName = null)
		{
			if(value == null)
			{
				throw new ArgumentNullException(paramName);
			}
			if(value.Length == 0)
			{
				throw new ArgumentException("Value cannot be an empty string.", paramName);
			}
		}

		/// <summary>
		/// Checks that <paramref name="value"/> is neither <see langword="null"/>, nor the empty string,
		/// nor made of white-space characters only.
		/// </summary>
		/// <param name="value">The argument to check.</param>
		/// <param name="paramName">The name of the checked parameter.</param>
		/// <exception cref="ArgumentNullException"><paramref name="value"/> is <see langword="null"/>.</exception>
		/// <exception cref="ArgumentException"><paramref name="value"/> is empty or white space.</exception>
		[AssertionMethod]
		public static void IsNeitherNullNorWhitespace(
			[AssertionCondition(AssertionConditionType.IS_NOT_NULL)] string value,
			[InvokerParameterName, CallerArgumentExpression("value")] string paramName = null)
		{
			if(value == null)
			{
				throw new ArgumentNullException(paramName);
			}
			if(string.IsNullOrWhiteSpace(value))
			{
				throw new ArgumentException("Value cannot be empty or consist of white-space characters only.", paramName);
			}
		}

		/// <summary>
		/// Checks that the collection <paramref name="items"/> is given and holds no
		/// <see langword="null"/> item.
		/// </summary>
		/// <typeparam name="T">The type of the items.</typeparam>
		/// <param name="items">The argument to check.</param>
		/// <param name="paramName">The name of the checked parameter.</param>
		/// <exception cref="ArgumentNullException"><paramref name="items"/> is <see langword="null"/>.</exception>
		/// <exception cref="ArgumentException">An item of <paramref name="items"/> is <see langword="null"/>.</exception>
		[AssertionMethod]
		public static void HasNoNullItems<T>(
			[AssertionCondition(AssertionConditionType.IS_NOT_NULL)] IEnumerable<T> items,
			[InvokerParameterName, CallerArgumentExpression("items")] string paramName = null)
		{
			if(items == null)
			{
				throw new ArgumentNullException(paramName);
			}
			int index = 0;
			foreach(T item in items)
			{
				if(item == null)
				{
					throw new ArgumentException(
						string.Format(CultureInfo.InvariantCulture, "The collection cannot contain null items (item {0} is null).", index),
						paramName);
				}
				++index;
			}
		}

		/// <summary>
		/// Checks that <paramref name="value"/> is not the default value of its type
		/// (<see langword="null"/> for a reference, all-zero fields for a structure).
		/// </summary>
		/// <typeparam name="T">The declared type of the argument.</typeparam>
		/// <param name="value">The argument to check.</param>
		/// <param name="paramName">The name of the checked parameter.</param>
		/// <exception cref="ArgumentException"><paramref name="value"/> equals <c>default(T)</c>.</exception>
		[AssertionMethod]
		public static void IsNotDefault<T>(
			T value,
			[InvokerParameterName, CallerArgumentExpression("value")] string paramName = null)
		{
			if(EqualityComparer<T>.Default.Equals(value, default(T)))
			{
				throw new ArgumentException("Value cannot be the default value of its type.", paramName);
			}
		}

		#endregion

		#region Conditions

		/// <summary>
		/// Checks that a condition on an argument holds.
		/// </summary>
		/// <param name="condition">The condition that the argument must satisfy.</param>
		/// <param name="paramName">The name of the checked parameter.</param>
		/// <param name="message">The text of the exception thrown when the condition fails.</param>
		/// <exception cref="ArgumentException"><paramref name="condition"/> is <see langword="false"/>.</exception>
		[AssertionMethod]
		public static void IsTrue(
			[AssertionCondition(AssertionConditionType.IS_TRUE)] bool condition,
			[InvokerParameterName] string paramName,
			string message = null)
		{
			if(!condition)
			{
				throw new ArgumentException(message ?? "Invalid argument value.", paramName);
			}
		}

		/// <summary>
		/// Checks that a condition on an argument does not hold.
		/// </summary>
		/// <param name="condition">The condition that the argument must not satisfy.</param>
		/// <param name="paramName">The name of the checked parameter.</param>
		/// <param name="message">The text of the exception thrown when the condition holds.</param>
		/// <exception cref="ArgumentException"><paramref name="condition"/> is <see langword="true"/>.</exception>
		[AssertionMethod]
		public static void IsFalse(
			[AssertionCondition(AssertionConditionType.IS_FALSE)] bool condition,
			[InvokerParameterName] string paramName,
			string message = null)
		{
			if(condition)
			{
				throw new ArgumentException(message ?? "Invalid argument value.", paramName);
			}
		}

		#endregion

		#region Ranges

		/// <summary>
		/// Checks that an argument is in its range, the caller stating the range as a condition.
		/// </summary>
		/// <param name="condition">Whether the argument is in its range.</param>
		/// <param name="paramName">The name of the checked parameter.</param>
		/// <param name="message">The text of the exception thrown when the argument is out of range.</param>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="condition"/> is <see langword="false"/>.</exception>
		[AssertionMethod]
		public static void IsInRange(
			[AssertionCondition(AssertionConditionType.IS_TRUE)] bool condition,
			[InvokerParameterName] string paramName,
			string message = null)
		{
			if(!condition)
			{
				throw new ArgumentOutOfRangeException(paramName, message ?? "Value is out of the allowed range.");
			}
		}

		/// <summary>
		/// Checks that <paramref name="value"/> lies between <paramref name="min"/> and
		/// <paramref name="max"/>, both bounds included.
		/// </summary>
		/// <typeparam name="T">The type of the argument and of its bounds.</typeparam>
		/// <param name="min">The smallest allowed value.</param>
		/// <param name="value">The argument to check.</param>
		/// <param name="max">The largest allowed value.</param>
		/// <param name="paramName">The name of the checked parameter.</param>
		/// <exception cref="ArgumentOutOfRangeException">
		/// <paramref name="value"/> is less than <paramref name="min"/> or greater than <paramref name="max"/>.
		/// </exception>
		[AssertionMethod]
		public static void IsInRange<T>(
			T min,
			T value,
			T max,
			[InvokerParameterName, CallerArgumentExpression("value")] string paramName = null)
			where T : IComparable<T>
		{
			if(value.CompareTo(min) < 0 || value.CompareTo(max) > 0)
			{
				throw new ArgumentOutOfRangeException(paramName, value,
					string.Format(CultureInfo.InvariantCulture, "Value must be in the range [{0}; {1}].", min, max));
			}
		}

		/// <summary>
		/// Checks that <paramref name="index"/> is a valid index into a collection of
		/// <paramref name="count"/> items, that is, from 0 up to <paramref name="count"/> - 1.
		/// </summary>
		/// <param name="count">The number of items in the collection.</param>
		/// <param name="index">The index to check.</param>
		/// <param name="paramName">The name of the checked parameter.</param>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="index"/> is outside the collection.</exception>
		[AssertionMethod]
		public static void IsValidIndex(
			int count,
			int index,
			[InvokerParameterName, CallerArgumentExpression("index")] string paramName = null)
		{
			if(index < 0 || index >= count)
			{
				throw new ArgumentOutOfRangeException(paramName, index,
					string.Format(CultureInfo.InvariantCulture, "Index must be in the range [0; {0}).", count));
			}
		}

		/// <summary>
		/// Checks that <paramref name="value"/> is not less than zero (the default value of its type).
		/// </summary>
		/// <typeparam name="T">A numeric or otherwise comparable value type, such as <see cref="int"/>,
		/// <see cref="double"/> or <see cref="TimeSpan"/>.</typeparam>
		/// <param name="value">The argument to check.</param>
		/// <param name="paramName">The name of the checked parameter.</param>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="value"/> is negative (or NaN).</exception>
		[AssertionMethod]
		public static void IsNotNegative<T>(
			T value,
			[InvokerParameterName, CallerArgumentExpression("value")] string paramName = null)
			where T : struct, IComparable<T>
		{
			if(value.CompareTo(default(T)) < 0)
			{
				throw new ArgumentOutOfRangeException(paramName, value, "Value cannot be negative.");
			}
		}

		/// <summary>
		/// Checks that <paramref name="value"/> is greater than zero (the default value of its type).
		/// </summary>
		/// <typeparam name="T">A numeric or otherwise comparable value type, such as <see cref="int"/>,
		/// <see cref="double"/> or <see cref="TimeSpan"/>.</typeparam>
		/// <param name="value">The argument to check.</param>
		/// <param name="paramName">The name of the checked parameter.</param>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="value"/> is zero, negative (or NaN).</exception>
		[AssertionMethod]
		public static void IsPositive<T>(
			T value,
			[InvokerParameterName, CallerArgumentExpression("value")] string paramName = null)
			where T : struct, IComparable<T>
		{
			if(value.CompareTo(default(T)) <= 0)
			{
				throw new ArgumentOutOfRangeException(paramName, value, "Value must be positive.");
			}
		}

		#endregion

		#region Equality

		/// <summary>
		/// Checks that <paramref name="value"/> equals <paramref name="expected"/>.
		/// </summary>
		/// <typeparam name="T">The type of the compared values.</typeparam>
		/// <param name="expected">The only allowed value.</param>
		/// <param name="value">The value to check (the argument or one of its properties).</param>
		/// <param name="paramName">The name of the checked parameter.</param>
		/// <exception cref="ArgumentException"><paramref name="value"/> differs from <paramref name="expected"/>.</exception>
		[AssertionMethod]
		public static void IsEqualTo<T>(
			T expected,
			T value,
			[InvokerParameterName, CallerArgumentExpression("value")] string paramName = null)
		{
			if(!EqualityComparer<T>.Default.Equals(expected, value))
			{
				throw new ArgumentException(
					string.Format(CultureInfo.InvariantCulture, "Value '{0}' is not the expected '{1}'.", value, expected),
					paramName);
			}
		}

		/// <summary>
		/// Checks that <paramref name="value"/> differs from <paramref name="unexpected"/>.
		/// </summary>
		/// <typeparam name="T">The type of the compared values.</typeparam>
		/// <param name="unexpected">The value that is not allowed.</param>
		/// <param name="value">The value to check (the argument or one of its properties).</param>
		/// <param name="paramName">The name of the checked parameter.</param>
		/// <param name="message">The text of the exception thrown when the values are equal.</param>
		/// <exception cref="ArgumentException"><paramref name="value"/> equals <paramref name="unexpected"/>.</exception>
		[AssertionMethod]
		public static void IsNotEqualTo<T>(
			T unexpected,
			T value,
			[InvokerParameterName] string paramName,
			string message = null)
		{
			if(EqualityComparer<T>.Default.Equals(unexpected, value))
			{
				throw new ArgumentException(
					message ?? string.Format(CultureInfo.InvariantCulture, "Value cannot be '{0}'.", unexpected),
					paramName);
			}
		}

		#endregion

		#region Types

		/// <summary>
		/// Checks that <paramref name="value"/> is an instance of <typeparamref name="T"/> or of a type
		/// derived from it.
		/// </summary>
		/// <typeparam name="T">The required type.</typeparam>
		/// <param name="value">The argument to check.</param>
		/// <param name="paramName">The name of the checked parameter.</param>
		/// <exception cref="ArgumentNullException"><paramref name="value"/> is <see langword="null"/>.</exception>
		/// <exception cref="ArgumentException"><paramref name="value"/> is not a <typeparamref name="T"/>.</exception>
		[AssertionMethod]
		public static void IsOfType<T>(
			[AssertionCondition(AssertionConditionType.IS_NOT_NULL), NoEnumeration] object value,
			[InvokerParameterName, CallerArgumentExpression("value")] string paramName = null)
		{
			IsOfType(value, typeof(T), paramName);
		}

		/// <summary>
		/// Checks that <paramref name="value"/> is an instance of <paramref name="type"/> or of a type
		/// derived from it.
		/// </summary>
		/// <param name="value">The argument to check.</param>
		/// <param name="type">The required type.</param>
		/// <param name="paramName">The name of the checked parameter.</param>
		/// <exception cref="ArgumentNullException"><paramref name="value"/> or <paramref name="type"/> is <see langword="null"/>.</exception>
		/// <exception cref="ArgumentException"><paramref name="value"/> is not of <paramref name="type"/>.</exception>
		[AssertionMethod]
		public static void IsOfType(
			[AssertionCondition(AssertionConditionType.IS_NOT_NULL), NoEnumeration] object value,
			Type type,
			[InvokerParameterName, CallerArgumentExpression("value")] string paramName = null)
		{
			if(type == null)
			{
				throw new ArgumentNullException(nameof(type));
			}
			if(value == null)
			{
				throw new ArgumentNullException(paramName);
			}
			if(!type.IsInstanceOfType(value))
			{
				throw new ArgumentException(
					string.Format(CultureInfo.InvariantCulture, "Value of type '{0}' is not a '{1}'.", value.GetType().FullName, type.FullName),
					paramName);
			}
		}

		/// <summary>
		/// Checks that the run-time type of <paramref name="value"/> is exactly <typeparamref name="T"/>,
		/// not a type derived from it.
		/// </summary>
		/// <typeparam name="T">The required type.</typeparam>
		/// <param name="value">The argument to check.</param>
		/// <param name="paramName">The name of the checked parameter.</param>
		/// <exception cref="ArgumentNullException"><paramref name="value"/> is <see langword="null"/>.</exception>
		/// <exception cref="ArgumentException">The type of <paramref name="value"/> is not <typeparamref name="T"/>.</exception>
		[AssertionMethod]
		public static void IsOfExactType<T>(
			[AssertionCondition(AssertionConditionType.IS_NOT_NULL), NoEnumeration] object value,
			[InvokerParameterName, CallerArgumentExpression("value")] string paramName = null)
		{
			if(value == null)
			{
				throw new ArgumentNullException(paramName);
			}
			if(value.GetType() != typeof(T))
			{
				throw new ArgumentException(
					string.Format(CultureInfo.InvariantCulture, "Value of type '{0}' is not exactly a '{1}'.", value.GetType().FullName, typeof(T).FullName),
					paramName);
			}
		}

		#endregion
	}
}
