using CarControl.DataStorage;
using Dalledor;
using Dalledor.Events;
using Dalledor.Verify;
using System;

namespace CarControl.Events
{
	/// <summary>
	/// Occurs when a user account was created.
	/// </summary>
	public sealed class UserAccountCreatedEvent : EventBase<UserAccountCreatedEventArgs>
	{
	}

	/// <summary>
	/// Represents the event data sent to the subscribers of a user account created event.
	/// </summary>
	public sealed class UserAccountCreatedEventArgs : EventArgs
	{
		/// <summary>
		/// Initializes a new instance of <see cref="UserAccountCreatedEventArgs"/>.
		/// </summary>
		/// <param name="createdBy">
		/// A non-null <see cref="IUser"/> that created a user account.
		/// </param>
		public UserAccountCreatedEventArgs(IUser createdBy)
		{
			// Handlers may dereference CreatedBy without checking for null.
			Argument.IsNotNull(createdBy, nameof(createdBy));
			CreatedBy = createdBy;
		}

		/// <summary>
		/// <see cref="IUser"/> that created a new user.
		/// </summary>
		public IUser CreatedBy { get; }
	}
}
