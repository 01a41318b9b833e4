/*
 * Keeps each event's message in a list, for inspection in memory.
 */
using System.Collections.Generic;
using System.Linq;

namespace Dalledor.Diagnostics.Logs
{
	public sealed class MemoryAppender : Appender
	{
		protected override void Append(LogEvent logEvent)
		{
			// Only Message is kept; timestamp, level and exception are dropped, and no Layout is
			// needed.
			_events.Add(logEvent.Message);
		}

		#region [.properties.]

		public object[] Events
		{
			get
			{
				// ToArray returns a copy, so later appends do not change an array already handed
				// out.
				return _events.ToArray();
			}
		}

		#endregion .properties

		#region [.methods.]

		public void Clear()
		{
			_events.Clear();
		}

		public override string ToString()
		{
			return $@"MemoryAppender [cnt={_events.Count}]";
		}

		#endregion .methods

		#region [.fields.]
		private readonly List<object> _events = new List<object>();
		#endregion .fields
		
		public MemoryAppender()
			: base(string.Empty)
		{
		}
	}
}
