using CarControl.DataStorage;
using Dalledor;
using Dalledor.Events;
using Dalledor.Verify;
using System;

namespace CarControl.Events
{
	/// <summary>
	/// Occurs when a user account was modified.
	/// </summary>
	public sealed class UserAccountModifiedEvent : EventBase<UserAccountModifiedEventArgs>
	{
	}

	/// <summary>
	/// Represents the event data sent to the subscribers of a user account modified event.
	/// </summary>
	public sealed class UserAccountModifiedEventArgs : EventArgs
	{
		/// <summary>
		/// Initializes a new instance of <see cref="UserAccountModifiedEventArgs"/>.
		/// </summary>
		/// <param name="editedBy">
		/// A non-null <see cref="IUser"/> that modified a user account.
		/// </param>
		public UserAccountModifiedEventArgs(IUser editedBy)
		{
			// Handlers may dereference EditedBy without checking for null.
			Argument.IsNotNull(editedBy, nameof(editedBy));
			EditedBy = editedBy;
		}

		/// <summary>
		/// <see cref="IUser"/> that changed a user account.
		/// </summary>
		public IUser EditedBy { get; }
	}
}
