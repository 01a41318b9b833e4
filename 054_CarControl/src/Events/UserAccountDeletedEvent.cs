using CarControl.DataStorage;
using Dalledor;
using Dalledor.Events;
using Dalledor.Verify;
using System;

namespace CarControl.Events
{
	/// <summary>
	/// Occurs when a user account was deleted.
	/// </summary>
	public sealed class UserAccountDeletedEvent : EventBase<UserAccountDeletedEventArgs>
	{
	}

	/// <summary>
	/// Represents the event data sent to the subscribers of a user account deleted event.
	/// </summary>
	public sealed class UserAccountDeletedEventArgs : EventArgs
	{
		/// <summary>
		/// Initializes a new instance of <see cref="UserAccountDeletedEventArgs"/>.
		/// </summary>
		/// <param name="deletedBy">
		/// A non-null <see cref="IUser"/> that deleted a user account.
		/// </param>
		public UserAccountDeletedEventArgs(IUser deletedBy)
		{
			// Handlers may dereference DeletedBy without checking for null.
			Argument.IsNotNull(deletedBy, nameof(deletedBy));
			DeletedBy = deletedBy;
		}

		/// <summary>
		/// <see cref="IUser"/> that deleted a user account.
		/// </summary>
		public IUser DeletedBy { get; }
	}
}
