/*
 * Keeps recent log events in a fixed-size ring buffer that a log view reads back through FillList,
 * newest first. Append and FillList share the buffer under SyncRoot, and RecordAdded tells
 * listeners about each new event.
 */
namespace Dalledor.Diagnostics.Logs
{
    using System;

    public sealed class LogViewAppender : Appender
    {
        /// <summary>
        /// Ring buffer. It is null when the capacity given is zero or less, which turns off storage
        /// but not RecordAdded.
        /// </summary>
        private readonly LogEvent[] _eventLog;
        private int _pos;
        private int _count;
        internal object SyncRoot { get; } = new object();

        internal event EventHandler<LoggingEventArgs> RecordAdded;

        public LogViewAppender()
            : this("<default>") {
            // empty
        }

        public LogViewAppender(string name)
            : this(100, name) {
            // empty
        }

        public LogViewAppender(int maxLogSize, string name)
            : base(name)
        {
            if (maxLogSize > 0)
                _eventLog = new LogEvent[maxLogSize];
        }

        public bool HasStorage => _eventLog != null;

        /// <summary>
        /// Copies matching events backward from the newest one, filling list from its last slot
        /// downward. It returns the index of the first filled slot: 0 when list is full, or
        /// list.Length when nothing matched or there is no storage. With capacity 3 after A, B, C,
        /// D, the buffer is [D, B, C] with _pos 1, so a 5-slot list gets B, C, D in slots 2 to 4
        /// and 2 is returned.
        /// </summary>
        internal int FillList(LogEvent[] list, Predicate<LogEvent> filter)
        {
            lock (SyncRoot)
            {
                if (_eventLog != null)
                {
                    var k = list.Length - 1;
                    var i = _pos - 1;

                    if (i < 0)
                        i = _count - 1;

                    for (int j = 0; j < _count; j++)
                    {
                        var evt = _eventLog[i];

                        if (filter(evt))
                        {
                            list[k--] = evt;

                            if (k < 0)
                                return 0;
                        }

                        i--;

                        if (i < 0) 
                            i = _count - 1;
                    }

                    return k + 1;
                }

                return list.Length;
            }
        }

        protected override void Append(LogEvent logEvent)
        {
            lock (SyncRoot)
            {
                if (_eventLog != null)
                {
                    _eventLog[_pos] = logEvent;
                    // Wraps to slot 0 after the last slot, so the oldest event is overwritten.
                    // _count stops at the capacity.
                    _pos = (_pos + 1) % _eventLog.Length;
                    _count++;
                    if (_count > _eventLog.Length)
                        _count = _eventLog.Length;
                }
                RecordAdded?.Invoke(this, new LoggingEventArgs(logEvent));
            }
        }

        public override string ToString() => Name;
    }
}
