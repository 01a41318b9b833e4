using Dalledor;
using Dalledor.Events;
using System;

namespace CarControl.Events
{
	/// <summary>
	/// Occurs when a user has performed an action.
	/// </summary>
	public sealed class UserPerformedActionEvent : EventBase<UserPerformedActionEventArgs>
	{
	}

	/// <summary>
	/// Represents arguments for the <see cref="UserPerformedActionEvent"/>
	/// event.
	/// </summary>
	public sealed class UserPerformedActionEventArgs : EventArgs
	{
		/// <summary>
		/// Initializes a new instance of <see cref="UserPerformedActionEventArgs"/>.
		/// </summary>
		/// <param name="message">
		/// Non-null message key representing the action that was performed.
		/// </param>
		/// <param name="logId">
		/// Optional argument representing the log entry ID in a database.
		/// </param>
		public UserPerformedActionEventArgs(string message, long? logId = null)
		{
			// An empty message passes this check; only null is rejected.
			Verify.Argument.IsNotNull(message, nameof(message));
			Message = message;
			// A null LogId means the action has no matching database log entry.
			LogId = logId;
		}

		/// <summary>
		/// Message key identifying the action that the user has performed.
		/// </summary>
		[NotNull]
		public string Message { get; }

		/// <summary>
		/// Log entry database ID for the performed action.
		/// </summary>
		[CanBeNull]
		public long? LogId { get; }
	}
}
