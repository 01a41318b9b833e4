/*
 * Base class for log sinks. DoAppend takes a per-instance lock, ignores events after disposal,
 * runs the filter chain, lets the subclass refuse through PreAppendCheck, and only then calls the
 * abstract Append. Filters form a singly linked list in the order they were added. Dispose runs
 * OnClose once under the same lock, so closing never overlaps an append.
 */
using System;

namespace Dalledor.Diagnostics.Logs;

public abstract class Appender : IAppender
{
	public void DoAppend(LogEvent logEvent)
	{
		lock (this._sync)
		{
			if (IsDisposed)
			{
				return;
			}

			// Filtering happens before PreAppendCheck, so denied events never trigger the resource
			// setup that subclasses such as FileAppender do there.
			if (FilterEvent(logEvent))
			{
				if (!PreAppendCheck())
				{
					return;
				}

				Append(logEvent);
			}
		}
	}

	protected Appender([NotNull] string name = "")
	{
		this.Name = name;
	}

	~Appender()
	{
		// The finalizer passes false, so OnClose, which touches other objects, does not run from
		// the finalizer thread.
		Dispose(false);
	}

	protected virtual void Dispose(bool disposing)
	{
		if (disposing)
		{
			OnClose();
		}
	}

	public bool IsDisposed { get; private set; }

	public void Dispose()
	{
		// The unlocked check is a quick exit. The check is repeated inside the lock so two
		// concurrent calls cannot both run Dispose(true).
		if (IsDisposed)
		{
			return;
		}

		lock (_sync)
		{
			if (!IsDisposed)
			{
				Dispose(true);

				IsDisposed = true;
				GC.SuppressFinalize(this);
			}
		}
	}

	#region [.properties.]
	[NotNull]
	public string Name { get; }

	public ILayout? Layout { get; set; }
	#endregion

	#region [.virtuals.]
	/// <summary>
	/// Возможно переопределение перед добавлением лога.
	/// </summary>
	protected virtual bool PreAppendCheck() => true;

	protected virtual void OnClose()
	{
	}

	protected virtual string RenderLoggingEvent(LogEvent logEvent)
	{
		// _render is one shared buffer. It is reset before each render so earlier text is not
		// included, and sharing it depends on DoAppend's lock serializing calls.
		_render.Reset();
		RenderLoggingEvent(_render, logEvent);
		return _render.ToString();
	}

	private void RenderLoggingEvent(RenderStringWriter render, LogEvent logEvent)
	{
		// Throws if Layout is null, so subclasses that render must set a layout first.
		Verify.State.IsTrue(Layout != null, "Layout is not set");

		Layout.Format(render, logEvent);
	}
	#endregion

	#region [.public.]
	public virtual void AddFilter(IFilter filter)
	{
		Verify.Argument.IsNotNull(filter, nameof(filter));

		// New filters go at the tail, which keeps evaluation in the order of AddFilter calls.
		if (_firstFilter == null)
		{
			_firstFilter = _lastFilter = filter;
		}
		else
		{
			_lastFilter.Next = filter;
			_lastFilter = filter;
		}
	}

	public virtual void AddFilter(Func<LogEvent, FilterResult> func) => AddFilter(new ActionFilter(func));

	public virtual void ClearFilters()
	{
		// Only the head and tail are dropped. The Next links inside the old filters remain as they
		// were.
		_firstFilter = _lastFilter = null;
	}

	protected virtual bool FilterEvent(LogEvent logEvent)
	{
		// The first non-Neutral answer decides. For example, a chain answering Neutral, Deny,
		// Allow rejects at the second filter, and an empty or all-Neutral chain accepts.
		for (var filter = this._firstFilter; filter != null; filter = filter.Next)
		{
			switch (filter.Filter(logEvent))
			{
				case FilterResult.Neutral:
					continue;

				case FilterResult.Deny:
					return false;

				case FilterResult.Allow:
					return true;

				default:
					throw new InvalidOperationException("IFilter error.");
			}
		}

		return true;
	}

	public override string ToString() => Name;
	#endregion

	protected abstract void Append(LogEvent logEvent);

	#region [Private]
	private readonly object _sync = new();
	private readonly RenderStringWriter _render = new();
	private IFilter? _firstFilter;
	private IFilter? _lastFilter;
	#endregion
}
