/*
 * Keeps a two-way connection to a named pipe and reconnects on its own. Enabling starts a timer
 * that tries to connect right away and then once a second. A successful connect wraps the pipe in
 * a StreamAsyncClient and stops the timer. When that client is disposed, its Disposed event
 * restarts the timer. The IsEnabled setter, the timer tick, client disposal and Dispose all run
 * under SyncRoot, so _client and State change together, while TrySend reads _client without the
 * lock.
 */
using System;
using System.IO.Pipes;
using System.Security.Principal;
using System.Threading;

namespace Dalledor.Protocols
{
	/// <summary>
	/// Клиент именованного канала, основанный на асинхронных потоках.
	/// </summary>
	public class NamedPipeClient : IDisposable
	{
		public NamedPipeClient(IProtocol protocol, string pipeName, string serverName = ".")
		{
			Verify.Argument.IsNotNull(protocol, nameof(protocol));
			Verify.Argument.IsNotNull(pipeName, nameof(pipeName));
			Verify.Argument.IsNotNull(serverName, nameof(serverName));
			Protocol = protocol;
			PipeName = pipeName;
			ServerName = serverName;
			// Created with no due time, so the timer stays idle until IsEnabled is set to true.
			_connectTimer = new Timer(OnTimerTick);
		}
		/// <summary>
		/// Пытается отправить данные по каналу.
		/// </summary>
		/// <param name="data">Данные</param>
		/// <returns>В случае успеха - true, иначе - false.</returns>
		public bool TrySend<T>(T data)
		{
			// Copied to a local so that a concurrent disable or Dispose nulling _client cannot
			// cause a null dereference. An exception from Send, for example on a client that was
			// just disposed, turns into false.
			var client = _client;
			if (client != null)
				try
				{
					client.Send(data);
					return true;
				}
				catch { }
			return false;
		}
		public NamedPipeClientState State
		{
			get { return _state; }
			// Raises StateChanged only on a real change. Every caller shown holds SyncRoot, so
			// handlers run inside the lock, possibly on a timer thread.
			private set
			{
				if (_state != value)
				{
					_state = value;
					OnStateChanged(EventArgs.Empty);
				}
			}
		}
		public bool IsEnabled
		{
			get { return _isEnabled; }
			set
			{
				// The unlocked check skips the lock for no-op assignments. The repeated check
				// under the lock settles races between two threads toggling at once.
				if (_isEnabled != value)
				{
					lock (SyncRoot)
					{
						if (_isEnabled != value)
						{
							// Dispose clears _isEnabled, so after disposal setting false is a
							// no-op and only setting true reaches this check.
							Verify.State.IsNotDisposed(this, IsDisposed);

							_isEnabled = value;
							if (value)
							{
								// A zero due time makes the first connect attempt right away on a
								// thread-pool thread, then every ReconnectInterval until a connect
								// succeeds.
								_connectTimer.Change(TimeSpan.Zero, ReconnectInterval);
								State = NamedPipeClientState.Connecting;
							}
							else
							{
								var client = _client;
								_client = null;
								client?.Dispose();
								_connectTimer.Change(Timeout.Infinite, Timeout.Infinite);
								State = NamedPipeClientState.Disconnected;
							}
						}
					}
				}
			}
		}
		public IProtocol Protocol { get; }
		private string PipeName { get; }
		private string ServerName { get; }
		public event EventHandler StateChanged;
		private void OnTimerTick(object state)
		{
			lock (SyncRoot)
			{
				// A tick already queued can still arrive after a disable or Dispose, so it is
				// dropped here.
				if (IsDisposed || !IsEnabled)
					return;
				var pipe = TryConnect();
				if (pipe != null)
				{
					var client = new StreamAsyncClient(pipe, Protocol, 8192, 8192);
					// Subscribed before Start. If Start throws, the handler is removed and both
					// client and pipe are disposed, and the timer keeps running so the next tick
					// retries.
					client.Disposed += OnClientDisposed;
					try
					{
						client.Start();
					}
					catch
					{
						client.Disposed -= OnClientDisposed;
						client.Dispose();
						pipe.Dispose();
						return;
					}
					_client = client;
					// Polling stops once connected. OnClientDisposed re-arms the timer when this
					// client goes away.
					_connectTimer.Change(Timeout.Infinite, Timeout.Infinite);
					State = NamedPipeClientState.Connected;
				}
			}
		}
		private NamedPipeClientStream TryConnect()
		{
			var pipe = CreateNamedPipeClientStream();
			try
			{
				// A zero timeout makes one attempt without waiting. If no server is listening the
				// call throws, the pipe is disposed and null is returned, leaving the retry to the
				// timer.
				pipe.Connect(0);
			}
			catch
			{
				pipe.Dispose();
				return null;
			}
			return pipe;
		}
		private void OnClientDisposed(object sender, EventArgs e)
		{
			((StreamAsyncClient)sender).Disposed -= OnClientDisposed;
			// Only the current client resets state. A client already replaced, or cleared by a
			// disable or Dispose, is ignored, and the check is repeated under the lock.
			if (ReferenceEquals(_client, sender))
				lock (SyncRoot)
					if (ReferenceEquals(_client, sender))
					{
						_client = null;
						State = NamedPipeClientState.Disconnected;
						if (IsDisposed || !IsEnabled)
							return;
						// Subscribers see Disconnected and then Connecting. The first reconnect
						// attempt waits one ReconnectInterval rather than starting at once.
						_connectTimer.Change(ReconnectInterval, ReconnectInterval);
						State = NamedPipeClientState.Connecting;
					}
		}
		private void OnStateChanged(EventArgs e)
		{
			StateChanged?.Invoke(this, e);
		}
		public bool IsDisposed { get; private set; }
		public void Dispose()
		{
			if (!IsDisposed)
				lock (SyncRoot)
					if (!IsDisposed)
					{
						// _isEnabled is set directly rather than through IsEnabled, so the timer
						// is disposed without being stopped first. State is changed only when a
						// client existed.
						_isEnabled = false;
						IsDisposed = true;
						_connectTimer.Dispose();
						var client = _client;
						_client = null;
						if (client != null)
						{
							client.Dispose();
							State = NamedPipeClientState.Disconnected;
						}
					}
		}
		private object SyncRoot { get; } = new object();
		private NamedPipeClientStream CreateNamedPipeClientStream()
		{
			// With serverName "." the pipe is on the local machine. Asynchronous allows the
			// overlapped I/O the stream client uses.
			return new NamedPipeClientStream(ServerName, PipeName, PipeDirection.InOut, PipeOptions.WriteThrough | PipeOptions.Asynchronous, TokenImpersonationLevel.None);
		}
		private bool _isEnabled;
		private readonly Timer _connectTimer;
		private StreamAsyncClient _client;
		private NamedPipeClientState _state;
		private static readonly TimeSpan ReconnectInterval = TimeSpan.FromSeconds(1);
	}
}
