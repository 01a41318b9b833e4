using System;
using System.Threading;
using Dalledor;

namespace Recar2.Protection
{
	/// <summary>
	/// Polls an IDongleChecker on a background thread and reports each change of the dongle's
	/// presence: DongleRemoved when it disappears, DongleInserted when it comes back.
	/// </summary>
	internal sealed class DongleCheckerThread : IDisposable
	{
		public event EventHandler? DongleInserted;
		public event EventHandler? DongleRemoved;

		private readonly IDongleChecker _checker;
		private readonly TimeSpan _interval;
		private readonly ManualResetEvent _stop = new ManualResetEvent(false);
		private readonly Thread _thread;
		private bool _isPresent;
		private bool _isDisposed;

		public DongleCheckerThread(IDongleChecker checker, TimeSpan interval)
		{
			Verify.Argument.IsNotNull(checker, nameof(checker));
			_checker = checker;
			_interval = interval;
			_isPresent = checker.IsPresent;
			_thread = new Thread(Run) { Name = "Dongle checker", IsBackground = true };
			_thread.Start();
		}

		private void Run()
		{
			while(!_stop.WaitOne(_interval))
			{
				var isPresent = _checker.IsPresent;
				if(isPresent == _isPresent)
					continue;
				_isPresent = isPresent;
				(isPresent ? DongleInserted : DongleRemoved)?.Invoke(this, EventArgs.Empty);
			}
		}

		public void Dispose()
		{
			if(_isDisposed)
				return;
			_isDisposed = true;
			_stop.Set();
			_thread.Join();
			_stop.Dispose();
		}
	}
}
