/*
 * Answers each request from a connection by waiting for a broadcast matrix pack, then replying
 * with an answer built from the request bytes and the latest pack. SendAnswer hands every outgoing
 * pack to each connection's Sync, which stores it and signals a per-stream auto-reset event.
 * ConnectionAdded must run before a connection's first request.
 */
namespace Dalledor.Video.MultiStream
{
	using System;
	using System.Collections.Generic;
	using System.Threading;
	using System.Linq;
	using Network.AsyncSocket;

	[Obsolete]
	public class MultiStreamVideoServerOld : AsyncNetServer<MatrixPack>
	{
		private readonly Dictionary<ISocketConnection, Sync> _connectionEvents = new Dictionary<ISocketConnection, Sync>();

		public MultiStreamVideoServerOld(IPackSerializer<MatrixPack> serializer) : base(serializer)
		{
		}

		protected override void SendAnswer(MatrixPack matrixPack)
		{
			var pack = (MultiStreamMatrixPack)matrixPack;

			lock (_connectionEvents)
			{
				foreach (var c in _connectionEvents.Values)
				{
					c.Set(pack);
				}
			}
		}

		protected override void ReceiveRequest(ISocketConnection connection, byte[] bytes)
		{
			Sync sync;
			lock (_connectionEvents)
			{
				// Throws KeyNotFoundException if ConnectionAdded never registered this connection.
				sync = _connectionEvents[connection];
			}

			// Returns -1 at once until some pack has been set; otherwise consumes one stream's
			// signal.
			sync.Wait();

			var pack = sync.Pack;

			// Null before any broadcast reaches this connection, so no reply is sent.
			if (pack == null)
			{
				return;
			}

			var answer = _serializer.CreateAnswer(bytes, pack);

			Send(connection, answer);
		}

		protected override void ConnectionAdded(ISocketConnection connection)
		{
			lock (_connectionEvents)
			{
				_connectionEvents.Add(connection, new Sync());
			}
		}

		private sealed class Sync
		{
			private readonly Dictionary<int, EventWaitHandle> _events = new Dictionary<int, EventWaitHandle>();
			private readonly EventWaitHandle _event = new AutoResetEvent(false);
			private MultiStreamMatrixPack _pack;

			public void Set(MultiStreamMatrixPack pack)
			{
				_pack = pack;

				EventWaitHandle handle;

				lock (_events)
				{
					// Each stream id gets its own auto-reset event on its first pack.
					if (!_events.TryGetValue(pack.StreamId, out handle))
					{
						handle = new AutoResetEvent(false);
						_events.Add(pack.StreamId, handle);
					}
				}

				handle.Set();
				_event.Set();
			}

			public int Wait()
			{
				EventWaitHandle[] events;
				lock (_events)
				{
					events = _events.Values.ToArray();
				}

				if (events.Length == 0)
				{
					return -1;
				}

				var index = WaitHandle.WaitAny(events);
				var handle = events[index];
				int id;
				lock (_events)
				{
					// Maps the signalled handle back to its stream id by reverse lookup.
					id = _events.First(pair => pair.Value == handle).Key;
				}

				return id;
			}

			public MultiStreamMatrixPack Pack
			{
				get
				{
					return _pack;
				}
			}
		}
	}
}
