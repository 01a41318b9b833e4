/*
 * Batches events in a CyclicBuffer and hands them to SendBuffer oldest first. A batch is sent when
 * the buffer overflows or when Flush runs, which disposal triggers through OnClose. A buffer size
 * of 1 or less keeps no buffer and sends each event alone.
 */
using System;
using Dalledor.Diagnostics;

namespace Dalledor.Diagnostics.Logs
{
	public abstract class BufferingAppender : Appender
	{
		#region [.properties.]

		public int BufferSize { get; set; }

		#endregion .properties

		private readonly CyclicBuffer<LogEvent> _buffer;
		
		protected BufferingAppender(int bufferSize)
			: base(string.Empty)
		{
			BufferSize = bufferSize;
			// The buffer is sized once here. Later changes to BufferSize do not resize it.
			_buffer = bufferSize > 1 ? new CyclicBuffer<LogEvent>(BufferSize) : null;
		}

		public virtual void Flush()
		{
			if (_buffer != null)
			{
				SendFromBuffer(null, _buffer);
			}
		}

		protected override void Append(LogEvent logEvent)
		{
			if (_buffer == null)
			{
				SendBuffer(new[] {logEvent});
				return;
			}

			// When the buffer is full, Enqueue evicts the oldest event, and that event is sent
			// together with everything still buffered. For example, with size 3 holding A, B, C,
			// appending D sends A, B, C, D.
			var overflow = _buffer.Enqueue(logEvent);
			if (overflow != null)
			{
				SendFromBuffer(overflow, _buffer);
			}
		}

		protected override void OnClose()
		{
			// Flush here means events still buffered are sent when the appender is disposed.
			this.Flush();
		}

		private void SendFromBuffer(LogEvent discard, CyclicBuffer<LogEvent> buffer)
		{
			Verify.Argument.IsNotNull(buffer, "buffer");

			LogEvent[] events = buffer.DequeueAll();
			if (discard == null)
			{
				SendBuffer(events);
			}
			else
			{
				if (events.Length == 0)
				{
					SendBuffer(new[] {discard});
				}
				else
				{
					var newEvents = new LogEvent[events.Length + 1];
					newEvents[0] = discard;
					Array.Copy(events, 0, newEvents, 1, events.Length);
					SendBuffer(newEvents);
				}
			}
		}

		protected abstract void SendBuffer(LogEvent[] events);
	}
}
