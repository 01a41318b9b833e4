using System;
using System.Threading;
using Dalledor.FFmpeg.Common;

namespace Dalledor.FFmpeg
{
	/// <summary>
	/// Represents a <see cref="CancellationToken"/> ready to use with <see cref="InterruptCallback"/>.
	/// </summary>
	internal sealed class CancellationTokenCallback : DisposableBase
	{
		#region Fields
		private readonly CancellationToken _cancellationToken;
		private readonly EventHandler<System.ComponentModel.CancelEventArgs> _handler;
		#endregion

		#region Constructors
		public CancellationTokenCallback(InterruptCallback interrupt, CancellationToken cancellationToken)
		{
			Interrupt = interrupt;
			_cancellationToken = cancellationToken;

			// Tokens that can never be cancelled do not subscribe, which leaves _handler null;
			// Dispose relies on that null.
			if (_cancellationToken.CanBeCanceled)
			{ 
				_handler = OnCancel;
				interrupt.Cancel += _handler;
			}
		}
		#endregion
		#region OnCancel

		private void OnCancel(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Native work is interrupted only once cancellation has been requested. WasTriggered
			// records this so the caller can throw afterwards.
			if (_cancellationToken.IsCancellationRequested)
			{
				WasTriggered = true;
				e.Cancel = true;
			}
		}
		#endregion

		#region ThrowIfTriggered
		/// <summary>
		/// Checks, whether the <see cref="OperationCanceledException"/> should be thrown and does it, if required.
		/// </summary>
		public void ThrowIfTriggered()
		{
			// Call this after the native call returns, to turn the interrupt into an
			// OperationCanceledException carrying the token.
			if (WasTriggered)
				throw new OperationCanceledException(_cancellationToken);
		}
		#endregion

		#region Interrupt
		/// <summary>
		/// Gets <see cref="InterruptCallback"/> instance to which this instance is attached.
		/// </summary>
		private InterruptCallback Interrupt { get; }
		#endregion
		#region WasTriggered

		/// <summary>
		/// Gets whether the operation was cancelled.
		/// </summary>
		public Boolean WasTriggered { get; private set; }
		#endregion
		#region Dispose

		protected override void Dispose(bool disposing)
		{
			// Unsubscribes so the interrupt callback no longer holds a reference to this instance;
			// nothing is done on the finalizer path.
			if (disposing && _handler is object)
				Interrupt.Cancel -= _handler;
		}
		#endregion
	}
}
