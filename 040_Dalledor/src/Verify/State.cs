using System;

namespace Dalledor.Verify
{
	/// <summary>
	/// Checks of the state of an object before it does what it was asked to. A failed check throws
	/// <see cref="InvalidOperationException"/>, or <see cref="ObjectDisposedException"/> for an object
	/// used after it was disposed.
	/// </summary>
	public static class State
	{
		/// <summary>
		/// Checks that a condition on the state of the object holds.
		/// </summary>
		/// <param name="condition">The condition that the state must satisfy.</param>
		/// <param name="message">The text of the exception thrown when the condition fails.</param>
		/// <exception cref="InvalidOperationException"><paramref name="condition"/> is <see langword="false"/>.</exception>
		[AssertionMethod]
		public static void IsTrue(
			[AssertionCondition(AssertionConditionType.IS_TRUE)] bool condition,
			string message)
		{
			if(!condition)
			{
				throw new InvalidOperationException(message);
			}
		}

		/// <summary>
		/// Checks that a condition on the state of the object does not hold.
		/// </summary>
		/// <param name="condition">The condition that the state must not satisfy.</param>
		/// <param name="message">The text of the exception thrown when the condition holds.</param>
		/// <exception cref="InvalidOperationException"><paramref name="condition"/> is <see langword="true"/>.</exception>
		[AssertionMethod]
		public static void IsFalse(
			[AssertionCondition(AssertionConditionType.IS_FALSE)] bool condition,
			string message)
		{
			if(condition)
			{
				throw new InvalidOperationException(message);
			}
		}

		/// <summary>
		/// Checks that an object has not been disposed.
		/// </summary>
		/// <param name="instance">The object whose state is checked, usually <see langword="this"/>
		/// or an object it works through; its type names the object in the exception.</param>
		/// <param name="isDisposed">Whether <paramref name="instance"/> has been disposed.</param>
		/// <param name="message">The text of the exception, or <see langword="null"/> for the standard text.</param>
		/// <exception cref="ObjectDisposedException"><paramref name="isDisposed"/> is <see langword="true"/>.</exception>
		[AssertionMethod]
		public static void IsNotDisposed(
			[NoEnumeration] object instance,
			[AssertionCondition(AssertionConditionType.IS_FALSE)] bool isDisposed,
			string message = null)
		{
			if(isDisposed)
			{
				string objectName = instance?.GetType().FullName;
				throw message == null
					? new ObjectDisposedException(objectName)
					: new ObjectDisposedException(objectName, message);
			}
		}
	}
}
