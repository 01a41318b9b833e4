/*
 * Displays a scrolling list of log entries in a WinForms control, held in a fixed-size ring of
 * reusable LogItem objects. Event sources get a receiver from CreateReceiver and post events to
 * it. The receiver filters and queues them, then applies them on the captured synchronization
 * context, or at once when there is none. Applying reserves ring slots with BeginAddItems, fills
 * them through the item updater and commits them with EndAddItems, which advances the ring,
 * adjusts scrolling and invalidates the new rows. Item text is produced lazily by a formatter and
 * cached on the item. Painting merges same-coloured row backgrounds, then draws icons and coloured
 * substrings; mouse and keyboard handlers drive selection, tooltips, copying and the exception
 * dialog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Dalledor.Controls;
using Dalledor.Diagnostics;
using Dalledor.Framework;
using Dalledor.GdiPlus;
using Dalledor.Layout;
using Dalledor.Localization;
using Dalledor.Localization.WinForms;
using Dalledor.Verify;

namespace Dalledor.Diagnostics.Logs
{
	using Math = System.Math;
    /// <summary>
    /// Owner-drawn list control. The ring fields _items, _firstItem, _lastItem and _listLength are
    /// changed both by the receiver's update path and by RefetchAllItems, and both lock the
    /// receiver's SyncRoot when it is set.
    /// </summary>
    [System.Runtime.Versioning.SupportedOSPlatform("windows")]
    [Designer(typeof(Controls.Design.LogViewDesigner))]
    [DesignerCategory("")]
	public class LogView : UserControl
	{
		/// <summary>
		/// The part of a row that a point falls on, as reported by HitTest.
		/// </summary>
		private enum HitElement
		{
			Blank = 0,
			ItemIcon,
			TextArea,
			ExceptionIcon
		}

		/// <summary>
		/// Holds the logical row index, where 0 is the oldest entry and -1 means none, together
		/// with the part of the row that was hit.
		/// </summary>
		private readonly struct HitTestResult
		{
			public readonly int ItemId;
			public readonly HitElement Element;

			public HitTestResult(int id, HitElement el)
			{
				ItemId = id;
				Element = el;
			}
		}

		/// <summary>
		/// Non-generic view of a filter. Raising Updated makes the view discard its rows and
		/// refetch all events through the receiver.
		/// </summary>
		public interface ILogEventFilter
		{
			public event System.EventHandler Updated;

			public object FilterObject { get; }
		}

		/// <summary>
		/// Return true to keep the event. Every Post overload checks this before it queues an
		/// event.
		/// </summary>
		public interface ILogEventFilter<T> : ILogEventFilter
		{
			public bool Filter(T logEvent);
		}

		/// <summary>
		/// Fills a recycled LogItem from an event. It may preset text with LogItem.SetText, and the
		/// item is marked Ready only after this returns.
		/// </summary>
		public interface ILogItemUpdater<in T>
		{
			public void CopyEventData(T logEvent, LogItem item);
		}

		/// <summary>
		/// Handed to event sources. FetchRequested asks the source to post its events again.
		/// SyncRoot, when set, is locked while queued events are applied and while a refetch runs.
		/// </summary>
		public interface ILogEventReceiver<T> : ILogViewSink<T>
		{
			public event System.EventHandler FetchRequested;

			public event System.EventHandler Disposed;

			public object SyncRoot { get; set; }

			public void Post(RingBuffer<T> logEvents);

			public void Post(IEnumerable<T> logEvents);
		}

		/// <summary>
		/// The view's handle on the current receiver, used to refetch and to read the filter and
		/// the lock.
		/// </summary>
		private interface ILogEventReceiverInternal : IDisposable
		{
			public ILogEventFilter Filter { get; }

			public void Fetch();

			public object SyncRoot { get; }
		}

		/// <summary>
		/// Queues filtered events and applies them to the view in batches, on the synchronization
		/// context captured when the receiver was created.
		/// </summary>
		private sealed class LogEventsReceiver<T> : ILogEventReceiver<T>, ILogEventReceiverInternal
		{
			/// <summary>
			/// Pending events not yet copied into the ring. UpdateWithoutSync drains it and Fetch
			/// clears it.
			/// </summary>
			private readonly Queue<T> _events;
			/// <summary>
			/// Created once in the constructor and reused for every post to the context.
			/// </summary>
			private readonly SendOrPostCallback _callback;
			/// <summary>
			/// Null when the receiver was created on a thread without a context; Update then runs
			/// Callback synchronously on the posting thread.
			/// </summary>
			private readonly SynchronizationContext _synchronizationContext;

			public LogEventsReceiver(LogView logView, ILogItemUpdater<T> logItemUpdater, ILogEventFilter<T>? filter)
			{
				Argument.IsNotNull(logView, nameof(logView));
				Argument.IsNotNull(logItemUpdater, nameof(logItemUpdater));

				LogView = logView;
				LogItemUpdater = logItemUpdater;
				Filter = filter;

				_events = new Queue<T>();
				_callback = Callback;
				_synchronizationContext = SynchronizationContext.Current;
			}

			private LogView LogView { get; }

			public ILogItemUpdater<T> LogItemUpdater { get; }

			public ILogEventFilter<T>? Filter { get; }
			ILogEventFilter? ILogEventReceiverInternal.Filter => Filter;

			public event EventHandler? FetchRequested;

			public event EventHandler? Disposed;

			public object? SyncRoot { get; set; }

			/// <summary>
			/// Runs on the context thread. When the receiver or view is disposed, or updates are
			/// off, the queue is emptied, so UpdateWithoutSync finds nothing to do.
			/// </summary>
			private void Callback(object? state)
			{
				if (IsDisposed || LogView.IsDisposed || !LogView.EnableUpdates)
				{
					_events.Clear();
				}
				// The lock, if any, is taken after that check and held for the whole copy into the
				// ring.
				var syncRoot = SyncRoot;
				if (syncRoot is null)
				{
					UpdateWithoutSync();
					return;
				}

				lock (syncRoot)
				{
					UpdateWithoutSync();
				}
			}

			/// <summary>
			/// Copies queued events into the ring slots reserved by BeginAddItems. Example: with
			/// ItemLimit 1000 and 1200 queued events, the update covers 1000 slots. The 200 oldest
			/// queued events are dropped first and the rest are written in order.
			/// </summary>
			private void UpdateWithoutSync()
			{
				if (_events.Count == 0)
				{
					return;
				}

				var update = LogView.BeginAddItems(_events.Count);
				// A zero-length sequence means no slot was reserved, so the whole queue is
				// dropped.
				if (update.Count == 0)
				{
					_events.Clear();
					return;
				}

				try
				{
					var buffer = update.Buffer;
					var bufferLength = buffer.Length;
					var eventsToShow = update.Count;
					// Discards the oldest queued events until exactly update.Count remain.
					for (; _events.Count > eventsToShow; _ = _events.Dequeue()) ;
					var bufferIndex = update.Start;
					while (_events.Count != 0)
					{
						// A slot's LogItem is created the first time the ring reaches that slot
						// and is reused afterwards.
						ref var refItem = ref buffer[bufferIndex];
						var item = refItem ??= new LogItem();
						LogItemUpdater.CopyEventData(_events.Dequeue(), item);
						// Ready is set only after the updater succeeds, so painting and hit
						// testing skip a slot whose copy threw.
						item.Flags |= LogItemFlags.Ready;
						// Wraps past the end of the array, matching the ring layout that
						// EndAddItems assumes.
						bufferIndex = (bufferIndex + 1) % bufferLength;
					}
				}
				finally
				{
					// Commits the full reserved count even if the loop threw, so the ring indices
					// stay in step with the resets BeginAddItems already made.
					LogView.EndAddItems(update.Count);
				}
			}

			/// <summary>
			/// Posts Callback asynchronously to the captured context, or runs it at once on the
			/// posting thread when no context was captured.
			/// </summary>
			private void Update()
			{
				if (LogView.IsDisposed)
				{
					return;
				}

				if (_synchronizationContext is not null)
				{
					_synchronizationContext.Post(_callback, null);
				}
				else
				{
					Callback(null);
				}
			}

			/// <summary>
			/// Drops pending events and asks the source to post again. RefetchAllItems calls this
			/// after emptying the ring, so the reposted events fill it from the start.
			/// </summary>
			public void Fetch()
			{
				var syncRoot = SyncRoot;
				if (syncRoot is not null)
				{
					lock (syncRoot)
					{
						_events.Clear();
						FetchRequested?.Invoke(this, EventArgs.Empty);
					}
				}
				else
				{
					_events.Clear();
					FetchRequested?.Invoke(this, EventArgs.Empty);
				}
			}

			/// <summary>
			/// With no filter, every event is accepted.
			/// </summary>
			private bool ShouldAdd(T logEvent)
			{
				return Filter is null || Filter.Filter(logEvent);
			}

			/// <summary>
			/// Update is scheduled only when the queue goes from empty to non-empty. Many posts
			/// made before the callback runs are therefore applied in one batch.
			/// </summary>
			public void Post(T logEvent)
			{
				if (!LogView.EnableUpdates)
				{
					return;
				}

				if (ShouldAdd(logEvent))
				{
					_events.Enqueue(logEvent);
					if (_events.Count == 1)
					{
						Update();
					}
				}
			}

			public void Post(params T[] logEvents)
			{
				// A null array is ignored.
				if (!LogView.EnableUpdates || logEvents == null)
				{
					return;
				}

				var countBefore = _events.Count;
				foreach (var logEvent in logEvents)
				{
					if (ShouldAdd(logEvent))
					{
						_events.Enqueue(logEvent);
					}
				}
				// At most one callback is scheduled per batch, and only when this call made the
				// queue non-empty.
				if (countBefore == 0 && _events.Count != 0)
				{
					Update();
				}
			}

			/// <summary>
			/// Uses the same batching as the array overload; a null or empty ring buffer is
			/// ignored.
			/// </summary>
			public void Post(RingBuffer<T> logEvents)
			{
				if (!LogView.EnableUpdates)
				{
					return;
				}

				if (logEvents is not null && logEvents.Count != 0)
				{
					var countBefore = _events.Count;
					foreach (var logEvent in logEvents)
					{
						if (ShouldAdd(logEvent))
						{
							_events.Enqueue(logEvent);
						}
					}
					if (countBefore == 0 && _events.Count != 0)
					{
						Update();
					}
				}
			}

			/// <summary>
			/// Uses the same batching as the other overloads and enumerates the sequence once.
			/// </summary>
			public void Post(IEnumerable<T> logEvents)
			{
				if (!LogView.EnableUpdates)
				{
					return;
				}

				if (logEvents is not null)
				{
					var countBefore = _events.Count;
					foreach (var logEvent in logEvents)
					{
						if (ShouldAdd(logEvent))
						{
							_events.Enqueue(logEvent);
						}
					}
					if (countBefore == 0 && _events.Count != 0)
					{
						Update();
					}
				}
			}

			public bool IsDisposed { get; private set; }

			/// <summary>
			/// Raises Disposed once, before the flag is set; later calls do nothing. After
			/// disposal, Callback discards any queued events.
			/// </summary>
			public void Dispose()
			{
				if (!IsDisposed)
				{
					Disposed?.Invoke(this, System.EventArgs.Empty);
					IsDisposed = true;
				}
			}
		}

		/// <summary>
		/// Describes the reserved ring slots: Count slots starting at Start, wrapping modulo
		/// Buffer.Length.
		/// </summary>
		internal readonly struct UpdateSequence
		{
			public UpdateSequence(LogItem[] buffer, int start, int count)
			{
				Buffer = buffer;
				Start = start;
				Count = count;
			}

			public LogItem[] Buffer { get; }

			public int Start { get; }

			public int Count { get; }
		}

		/// <summary>
		/// Per-item state bits. Ready marks filled data; each of the other three marks that the
		/// matching text has been formatted or set and is cached.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		[Flags]
		internal enum LogItemFlags : byte
		{
			None = 0b_0000,
			Ready = 0b_0001,
			MessageTextCached = 0b_0010,
			DisplayedTextCached = 0b_0100,
			ToolTipTitleTextCached = 0b_1000
		}

		/// <summary>
		/// Selects which of the three cached texts SetText stores and the formatter produces.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public enum LogItemText
		{
			DisplayedText,
			MessageText,
			ToolTipTitleText
		}

		/// <summary>
		/// Text plus optional coloured ranges. PaintItemText skips any range that starts before the
		/// end of the previous one, so ranges must come in ascending Start order.
		/// </summary>
		public readonly struct LogItemString
		{
			public LogItemString(string? text, LogItemSubstring[]? substrings = null)
			{
				Text = text;
				Substrings = substrings;
			}

			public string? Text { get; }

			public LogItemSubstring[]? Substrings { get; }
		}

		/// <summary>
		/// A range of characters in LogItemString.Text. Class is turned into a colour through
		/// LogItemStyle; a null Class uses the style's text colour.
		/// </summary>
		public readonly struct LogItemSubstring
		{
			public readonly int Start;
			public readonly int Length;
			public readonly string? Class;

			public LogItemSubstring(int start, int length, string? @class = null)
			{
				Start = start;
				Length = length;
				Class = @class;
			}
		}

		/// <summary>
		/// Reusable row payload stored in the ring. When a slot is overwritten or cleared, its item
		/// is Reset rather than reallocated.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public sealed class LogItem
		{
			private LogItemString _displayedText;
			private LogItemString _messageText;
			private LogItemString _toolTipTitleText;

			public DateTimeOffset Timestamp { get; set; }

			public int Level { get; set; }

			public Exception? Exception { get; set; }

			public ToolTipIcon ToolTipIcon { get; set; }

			public object? Tag { get; set; }

			public ILogItemTextFormatter? TextFormatter { get; set; }

			/// <summary>
			/// Stores the text directly and marks it cached, so GetText returns it without calling
			/// the formatter. An unknown type value is ignored.
			/// </summary>
			public void SetText(LogItemString text, LogItemText type)
			{
				switch (type)
				{
					case LogItemText.DisplayedText:
						_displayedText = text;
						Flags |= LogItemFlags.DisplayedTextCached;
						break;
					case LogItemText.MessageText:
						_messageText = text;
						Flags |= LogItemFlags.MessageTextCached;
						break;
					case LogItemText.ToolTipTitleText:
						_toolTipTitleText = text;
						Flags |= LogItemFlags.ToolTipTitleTextCached;
						break;
				}
			}

			internal LogItemFlags Flags { get; set; } = LogItemFlags.None;

			[MethodImpl(MethodImplOptions.AggressiveInlining)]
			internal bool HasFlag(LogItemFlags flag) => (Flags & flag) == flag;

			internal bool IsReady => HasFlag(LogItemFlags.Ready);

			/// <summary>
			/// Lazy text lookup. It returns default while the item is not Ready or has no
			/// formatter, and caches nothing in that case. Otherwise it formats once and caches the
			/// result. A throwing formatter caches default, so the formatter is not called again
			/// until Reset.
			/// </summary>
			[MethodImpl(MethodImplOptions.AggressiveInlining)]
			private LogItemString GetText(ref LogItemString field, LogItemFlags cachedFlag, LogItemText text)
			{
				if (!HasFlag(LogItemFlags.Ready))
				{
					return default;
				}
				if (!HasFlag(cachedFlag))
				{
					var formatter = TextFormatter;
					if (formatter is null)
					{
						return default;
					}

					try
					{
						field = formatter.Format(this, text);
					}
					catch
					{
						field = default;
					}
					Flags |= cachedFlag;
				}
				return field;
			}

			[MethodImpl(MethodImplOptions.AggressiveInlining)]
			public LogItemString GetMessageText()
			{
				return GetText(ref _messageText, LogItemFlags.MessageTextCached, LogItemText.MessageText);
			}

			[MethodImpl(MethodImplOptions.AggressiveInlining)]
			public LogItemString GetDisplayedText()
			{
				return GetText(ref _displayedText, LogItemFlags.DisplayedTextCached, LogItemText.DisplayedText);
			}

			[MethodImpl(MethodImplOptions.AggressiveInlining)]
			public LogItemString GetToolTipTitleText()
			{
				return GetText(ref _toolTipTitleText, LogItemFlags.ToolTipTitleTextCached, LogItemText.ToolTipTitleText);
			}

			/// <summary>
			/// Clears the Ready and cache flags, so a recycled slot stays invisible until the
			/// updater refills it. Timestamp and Level are left as they are.
			/// </summary>
			internal void Reset()
			{
				Flags = LogItemFlags.None;
				Tag = null;
				Exception = null;
				TextFormatter = null;
				ToolTipIcon = ToolTipIcon.None;
				_displayedText = default;
				_messageText = default;
				_toolTipTitleText = default;
			}
		}

		/// <summary>
		/// Produces the requested text for an item. It is called at most once per text kind until
		/// the item is Reset.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public interface ILogItemTextFormatter
		{
			public LogItemString Format(LogItem item, LogItemText text);
		}

		/// <summary>
		/// Vertical scrolling state, kept as a mutable struct in the _scrollinfo field. Its methods
		/// change that field in place, so copying it to a local before calling them would lose the
		/// changes. Position, Target and Maximum are in pixels; MaxValue, SmallChange and
		/// LargeChange are in scroll bar units, and Multiplier converts units to pixels.
		/// </summary>
		private struct ScrollInfo
		{
			public IScrollBarProvider ScrollBarProvider;
			public Control Owner;
			public Orientation Orientation;

			public IScrollBar? ScrollBar;
			public long Maximum;
			public bool ShowScrollBar;
			public bool IsEnabled;
			public Rectangle ScrollBarBounds;

			public long Position;
			public long Target;
			public int Multiplier;
			public int MaxValue;

			public int SmallChange;
			public int LargeChange;
			public EventHandler? OnScrollValueChanged;

			/// <summary>
			/// Switching provider disposes the current bar; the next UpdateScrollBar creates a bar
			/// from the new provider.
			/// </summary>
			public void UpdateProvider(IScrollBarProvider scrollBarProvider)
			{
				if (ScrollBarProvider == scrollBarProvider)
				{
					return;
				}
				RemoveScrollBar();
				ScrollBarProvider = scrollBarProvider;
			}

			public void RemoveScrollBar()
			{
				if (ScrollBar is not null)
				{
					ScrollBar.ValueChanged -= OnScrollValueChanged;
					ScrollBar.Dispose();
					ScrollBar = null;
				}
			}

			/// <summary>
			/// Converts the pixel position to scroll bar units. Example: Position 85 with
			/// Multiplier 17 gives Value 5.
			/// </summary>
			public void UpdateScrollBarValue()
			{
				if ((ScrollBar is not null))
				{
					ScrollBar.Value = (int)(Position / Multiplier);
				}
			}

			/// <summary>
			/// Clamps Target into Position, creates the bar the first time one is needed, and
			/// pushes all range values to it. If the provider returns no bar, only Position is
			/// updated.
			/// </summary>
			public void UpdateScrollBar()
			{
				Position = ClampPosition(Target);
				if (ShowScrollBar)
				{
					if (ScrollBar is null)
					{
						var scrollBar = ScrollBarProvider?.CreateScrollBar(Orientation);
						if (scrollBar is null)
						{
							return;
						}
						scrollBar.Parent = Owner;
						scrollBar.ValueChanged += OnScrollValueChanged;
						ScrollBar = scrollBar;
					}
					ScrollBar.Bounds = ScrollBarBounds;
					ScrollBar.SmallChange = SmallChange;
					ScrollBar.LargeChange = LargeChange;
					ScrollBar.MaxValue = MaxValue;
					ScrollBar.Value = (int)(Position / Multiplier);
					ScrollBar.IsEnabled = IsEnabled;
					ScrollBar.IsVisible = true;
				}
				else if (ScrollBar is not null)
				{
					ScrollBar.IsVisible = false;
				}
			}

			/// <summary>
			/// Example: with Maximum 85, -10 gives 0, 40 stays 40 and 120 gives 85.
			/// </summary>
			public long ClampPosition(long position)
			{
				if (position <= 0)
				{
					return 0;
				}
				else if (position > Maximum)
				{
					return Maximum;
				}
				else
				{
					return position;
				}
			}
		}

		/// <summary>
		/// Scope used to localize the control and its context menu.
		/// </summary>
		private static LocalizationScope LocalizationScope { get; } = new LocalizationScope($"Dalledor.Diagnostics.Logs.LogView");

		/// <summary>
		/// Colours and icon for one row; the optional lookup maps substring class names to colours.
		/// </summary>
		public sealed class LogItemStyle
		{
			private readonly Func<string, Color>? _subsctringColorLookup;

			public LogItemStyle(Color back, Color text, IIconResource? icon = null, Func<string, Color>? substringColorLookup = null)
			{
				TextColor = text;
				BackColor = back;
				Icon = icon;
				_subsctringColorLookup = substringColorLookup;
			}

			/// <summary>
			/// Copies the base style's colours and icon but replaces the substring lookup.
			/// </summary>
			internal LogItemStyle(LogItemStyle @base, Func<string, Color>? substringColorLookup)
			{
				TextColor = @base.TextColor;
				BackColor = @base.BackColor;
				Icon = @base.Icon;
				_subsctringColorLookup = substringColorLookup;
			}

			public IIconResource? Icon { get; }

			public Color TextColor { get; }

			public Color BackColor { get; }

			/// <summary>
			/// Without a lookup, every class is drawn in TextColor.
			/// </summary>
			internal Color GetSubstringClassColor(string @class)
			{
				if (_subsctringColorLookup is null)
				{
					return TextColor;
				}
				return _subsctringColorLookup(@class);
			}
		}

		/// <summary>
		/// Chooses a style for each item; a null result falls back to the default window colours.
		/// </summary>
		public interface ILogItemStyleLookup
		{
			LogItemStyle GetStyle(LogItem item);
		}

		/// <summary>
		/// Fallback style used when no lookup is set or the lookup returns null.
		/// </summary>
		private static readonly LogItemStyle ITEM_DEFAULT_STYLE = new LogItemStyle(SystemColors.Window, SystemColors.WindowText);
        /// <summary>
        /// Keys for the handlers stored in the Component Events list.
        /// </summary>
        private static readonly object ExceptionIconClickEvent = new object();
        private static readonly object FilterChangedEvent = new object();

        /// <summary>
        /// The single active receiver; CreateReceiver disposes the previous one.
        /// </summary>
        private ILogEventReceiverInternal? _receiver;
		private const int DEFAULT_MAX_ITEMS = 1000;
		private const int ICON_SIZE = 16;
		private const TextFormatFlags TEXT_FORMAT_FLAGS =
				TextFormatFlags.NoPrefix
				| TextFormatFlags.NoPadding
				| TextFormatFlags.PreserveGraphicsClipping
				| TextFormatFlags.EndEllipsis
				| TextFormatFlags.VerticalCenter;
		private const int DEFAULT_ITEM_HEIGHT = 17;

		private ILogItemStyleLookup? _itemStyleLookup;
		private ILogEventFilter? _filter;
		/// <summary>
		/// Changed in place throughout the class; see ScrollInfo.
		/// </summary>
		private ScrollInfo _scrollinfo;

		/// <summary>
		/// Capacity of the ring. It equals _items.Length, except after ItemLimit has been set in
		/// design mode.
		/// </summary>
		private int _maxItems;
		private LogItem[] _items;
		private Rectangle _clientArea;
		private bool _integralScroll;
		private readonly ToolTip _exceptionTip;
		/// <summary>
		/// The item whose exception tooltip is showing, or null.
		/// </summary>
		private LogItem? _exceptionTipVisible;
		private bool _blockScrollRedraw;
		private bool _showToolTips;
		private bool _enableUpdates;

		/// <summary>
		/// Ring slot of the oldest entry. Logical index i maps to slot (_firstItem + i) %
		/// _maxItems.
		/// </summary>
		private int _firstItem;
		/// <summary>
		/// Ring slot that receives the next added entry.
		/// </summary>
		private int _lastItem;
		/// <summary>
		/// Number of entries shown, from 0 to _maxItems.
		/// </summary>
		private int _listLength;
		private readonly ToolTip _itemToolTip;
		private LogItem? _toolTippedItem;
		/// <summary>
		/// Size of the last item tooltip, recorded by OnToolTipPopup and used to move the tooltip
		/// above the row.
		/// </summary>
		private Size _toolTipSize;
		/// <summary>
		/// Unscaled height set through ItemHeight. _itemHeight holds the DPI-scaled pixel value,
		/// which SetScrollBar recomputes.
		/// </summary>
		private int _itemHeightBase;
		private int _itemHeight;
		private IScrollBarProvider _scrollBarProvider = Dalledor.Controls.ScrollBarProvider.System;
		/// <summary>
		/// Logical index of the selected row, or -1. EndAddItems shifts it down as old rows are
		/// overwritten, so it can go below zero once the selected row itself is overwritten.
		/// </summary>
		private int _selectedItemId = -1;
		/// <summary>
		/// The text reference whose measured size is in _cachedSize; it is compared by reference,
		/// not by content.
		/// </summary>
		private string? _cachedSizeItemText;
		private Size _cachedSize;

		/// <summary>
		/// Reserves slots for count new entries. The count is capped at the capacity, and the
		/// oldest entries that the new ones will overwrite are Reset first. Example: capacity 1000,
		/// 998 shown, 5 new. Only 2 slots are free, so the 3 oldest entries are reset, and the
		/// sequence starts at _lastItem.
		/// </summary>
		internal UpdateSequence BeginAddItems(int count)
		{
			if (count > _maxItems)
			{
				count = _maxItems;
			}
			if (count == 0)
			{
				return default;
			}

			var possible = Math.Min(_maxItems - _listLength, count);
			for (int i = 0, o = count - possible; i < o; i++)
			{
				_items[(_firstItem + i) % _items.Length]?.Reset();
			}
			return new UpdateSequence(_items, _lastItem, count);
		}

		/// <summary>
		/// Commits count entries written after BeginAddItems. It advances the ring, then either
		/// grows the list or drops the overwritten oldest rows. The view either stays pinned to the
		/// bottom or keeps showing the same rows.
		/// </summary>
		internal void EndAddItems(int count)
		{
			var added = Math.Min(_maxItems - _listLength, count);
			var overwritten = count - added;
			// Read before SetScrollBar changes Maximum, so a view that was at the bottom follows
			// the new entries.
			var atEnd = _scrollinfo.Position == _scrollinfo.Maximum;
			var oldPos = _scrollinfo.Position;
			_lastItem = (_lastItem + count) % _maxItems;
			if (overwritten > 0)
			{
				if (_selectedItemId >= 0)
				{
					_selectedItemId -= overwritten;
				}
				_firstItem = (_firstItem + overwritten) % _maxItems;
				// Only the first overflow changes the list length and therefore the scroll range;
				// after that the range stays the same.
				if (_listLength != _maxItems)
				{
					_listLength = _maxItems;
					_blockScrollRedraw = true;
					SetScrollBar();
					_blockScrollRedraw = false;
				}
			}
			else
			{
				_listLength += count;
				_blockScrollRedraw = true;
				SetScrollBar();
				_blockScrollRedraw = false;
			}

			if (overwritten > 0)
			{
				// A view at the bottom stays there. Otherwise it moves up by the dropped rows so
				// the same entries stay on screen. Example: 3 rows of 17 px dropped at Position
				// 200 gives 149.
				var pos = atEnd
						? _scrollinfo.Maximum
						: Math.Max(_scrollinfo.Position - _itemHeight * overwritten, 0);
				if (_scrollinfo.Position != pos)
				{
					_blockScrollRedraw = true;
					_scrollinfo.Position = pos;
					_scrollinfo.Target = pos;
					_scrollinfo.UpdateScrollBarValue();
					_blockScrollRedraw = false;
				}
				// Scrolls the existing pixels up by the rows dropped, less the distance the position
				// moved up, and ScrollY invalidates the strips it exposes.
				ScrollY((int)(oldPos - pos) - _itemHeight * overwritten);
			}
			else
			{
				// When the list only grew, the view follows the new entries only if it was already
				// at the bottom.
				if (atEnd)
				{
					SetScrollPos(_scrollinfo.Maximum);
					_scrollinfo.UpdateScrollBarValue();
				}
			}

			// Screen top of the first new row; only the part of the new rows inside the client
			// area is invalidated.
			var y = (int)((long)(_listLength - count) * _itemHeight - _scrollinfo.Position + _clientArea.Y);
			var x = _clientArea.X;
			var w = _clientArea.Width;
			var h = _itemHeight * count;
			var newArea = Rectangle.Intersect(_clientArea, new Rectangle(x, y, w, h));
			if (newArea.Height > 0 && newArea.Width > 0)
			{
				Invalidate(newArea);
			}
		}

		/// <summary>
		/// Creates the receiver that event sources post to, replacing any previous one. The view's
		/// Filter becomes the new receiver's filter, which raises FilterChanged.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public ILogEventReceiver<T> CreateReceiver<T>(
				ILogItemUpdater<T> itemUpdater,
				ILogEventFilter<T>? filter)
		{
			Argument.IsNotNull(itemUpdater, nameof(itemUpdater));
			State.IsNotDisposed(this, IsDisposed);
			if (_receiver is not null)
			{
				_receiver.Dispose();
				_receiver = null;
				Filter = null;
			}
			var receiver = new LogEventsReceiver<T>(this, itemUpdater, filter);
			_receiver = receiver;
			Filter = receiver.Filter;
			return receiver;
		}

		/// <summary>
		/// Raised by a left click on a row's exception icon. When any handler is attached, the
		/// built-in exception dialog is not shown.
		/// </summary>
		public event EventHandler<ExceptionIconClickEventArgs> ExceptionIconClick
		{
			add => Events.AddHandler(ExceptionIconClickEvent, value);
			remove => Events.RemoveHandler(ExceptionIconClickEvent, value);
		}

		public event EventHandler FilterChanged
		{
			add => Events.AddHandler(FilterChangedEvent, value);
			remove => Events.RemoveHandler(FilterChangedEvent, value);
		}
		protected virtual void OnFilterChanged(EventArgs e)
		{
			((EventHandler?)Events[FilterChangedEvent])?.Invoke(this, e);
		}

		/// <summary>
		/// Runs at the end of every LogView constructor. It can be replaced, or set to null, to
		/// change what new views attach to.
		/// </summary>
		public static Action<LogView> GlobalInitializer { get; set; }
			= (LogView logView) => logView.AttachToDalledorLogs(null, "[{0:dd.MM.yyyy HH:mm:ss.ff}] {1}", false);

		public LogView()
		{
			AutoScaleDimensions = new SizeF(96F, 96F);
			AutoScaleMode = AutoScaleMode.Dpi;
			SuspendLayout();
			this.Localize(LocalizationScope);
			Size = new Size(235, 142);
			Name = "LogView";
			BackColor = SystemColors.Window;
			CausesValidation = false;
			_itemHeightBase = DEFAULT_ITEM_HEIGHT;
			// Scaled height of one row; SetScrollBar applies the same formula again once a handle
			// exists.
			_itemHeight = Scale(_itemHeightBase - 1) + 1;
			_scrollinfo = new ScrollInfo
			{
				Owner = this,
				ScrollBarProvider = _scrollBarProvider,
				ShowScrollBar = true,
				Orientation = Orientation.Vertical,
				OnScrollValueChanged = OnScrollBarValueChanged
			};
			ResumeLayout(true);
			SetStyle(
					ControlStyles.ContainerControl
					| ControlStyles.ResizeRedraw
					| ControlStyles.SupportsTransparentBackColor,
					false);
			// The control paints every pixel itself, double buffered, which is why
			// OnPaintBackground is empty.
			SetStyle(ControlStyles.UserPaint
							| ControlStyles.Opaque
							| ControlStyles.ResizeRedraw
							| ControlStyles.Selectable
							| ControlStyles.AllPaintingInWmPaint
							| ControlStyles.OptimizedDoubleBuffer,
					true);

			_maxItems = DEFAULT_MAX_ITEMS;
			_items = new LogItem[_maxItems];
			_integralScroll = true;
			_enableUpdates = true;

			_showToolTips = true;
			// Exception tooltip, shown under the exception icon while the pointer is over it.
			_exceptionTip = new ToolTip
			{
				Active = true,
				AutoPopDelay = 0,		// off
				AutomaticDelay = 0,		// off
				InitialDelay = 0,		// off
				IsBalloon = false,
				ReshowDelay = 0,		// off
				ShowAlways = true,
				UseAnimation = false,
				UseFading = false,
				ToolTipIcon = ToolTipIcon.Error
			};

			_itemToolTip = new ToolTip
			{
				Active = true,
				AutoPopDelay = 0,		// off
				AutomaticDelay = 0,		// off
				InitialDelay = 0,		// off
				IsBalloon = false,
				ReshowDelay = 0,		// off
				ShowAlways = true,
				UseAnimation = false,
				UseFading = false
			};
			// Records the popup size so PaintToolTip can tell whether the tooltip would run off
			// the screen.
			_itemToolTip.Popup += OnToolTipPopup;
			// Item tooltips are shown for int.MaxValue milliseconds unless this property is
			// changed.
			ToolTipDuration = int.MaxValue;

			GlobalInitializer?.Invoke(this);
		}

		[Category("Appearance")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IScrollBarProvider ScrollBarProvider
		{
			get => _scrollBarProvider;
			// The new provider is stored even after disposal, but only a live control rebuilds its
			// scroll bar.
			set
			{
				if (_scrollBarProvider != value)
				{
					_scrollBarProvider = value;
					if (IsDisposed)
					{
						return;
					}
					_scrollinfo.UpdateProvider(value);
					SetScrollBar();
				}
			}
		}

		/// <summary>
		/// SetScrollBar does nothing before a handle exists, so the layout is first computed here.
		/// </summary>
		protected override void OnCreateControl()
		{
			SetScrollBar();
			base.OnCreateControl();
		}

		[DefaultValue(DEFAULT_ITEM_HEIGHT)]
		[Category("Appearance")]
		[Description("Высота элемента в списке.")]
		public int ItemHeight
		{
			get => _itemHeightBase;
			// Takes effect through SetScrollBar, which rescales the value into _itemHeight.
			set
			{
				Argument.IsPositive(value, nameof(value));
				if (_itemHeightBase != value)
				{
					_itemHeightBase = value;
					_blockScrollRedraw = true;
					SetScrollBar();
					_blockScrollRedraw = false;
					Invalidate(_clientArea);
				}
			}
		}

		[DefaultValue(DEFAULT_MAX_ITEMS)]
		[Category("Logging")]
		[Description("Ограничение на максимальное количество отображаемых событий в контроле.")]
		public int ItemLimit
		{
			get => _maxItems;

			// Resizes the ring and keeps the newest min(count, value) entries in order, starting
			// at slot 0. Example: capacity 10, oldest entry at slot 7, 10 entries, new limit 5.
			// Copying starts at slot (7 + 5) % 10 = 2, and the contiguous run 2..6 fills the new
			// array.
			set
			{
				if (value == _maxItems)
				{
					return;
				}
				Argument.IsPositive(value, nameof(value));
				if (DesignMode)
				{
					_maxItems = value;
					return;
				}
				var origLength = _listLength;
				var newItems = new LogItem[value];
				if (_listLength > 0)
				{
					var copyFrom = _firstItem;
					if (_listLength > value)
					{
						copyFrom = (copyFrom + (_listLength - value)) % _maxItems;
					}
					var copyLength = Math.Min(_listLength, _items.Length - copyFrom);
					if (copyLength >= value)
					{
						Array.Copy(_items, copyFrom, newItems, 0, value);
						_firstItem = 0;
						_lastItem = 0;
						_listLength = value;
					}
					else
					{
						// The kept entries wrap past the old array's end, so the run up to the end
						// is copied first and then the rest from slot 0. Example: growing from 10
						// to 20 with the oldest at slot 7 copies slots 7..9, then 0..6, giving 10
						// entries and _lastItem 10.
						Array.Copy(_items, copyFrom, newItems, 0, copyLength);
						var copyToBeCopied = _listLength - copyLength;
						var copyIsSpace = value - copyLength;
						var copyWritten = copyLength;
						copyLength = Math.Min(copyToBeCopied, copyIsSpace);
						Array.Copy(_items, 0, newItems, copyWritten, copyLength);
						_firstItem = 0;
						_listLength = (copyWritten + copyLength);
						_lastItem = _listLength % value;
					}
				}
				else
				{
					_firstItem = 0;
					_lastItem = 0;
				}
				_items = newItems;
				_maxItems = value;
				// Only a change in length clears the selection and moves the view to the bottom.
				if (origLength != _listLength)
				{
					SetScrollBar();
					_blockScrollRedraw = true;
					_selectedItemId = -1;
					_scrollinfo.Position = _scrollinfo.Maximum;
					_scrollinfo.UpdateScrollBarValue();
					_blockScrollRedraw = false;
					Invalidate(_clientArea);
				}
			}
		}

		[CanBeNull]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ILogItemStyleLookup? LogItemStyleLookup
		{
			get => _itemStyleLookup;
			// A non-empty list is repainted with the new styles.
			set
			{
				if (_itemStyleLookup != value)
				{
					_itemStyleLookup = value;
					if (_listLength != 0)
					{
						Invalidate();
					}
				}
			}
		}

		[CanBeNull]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ILogEventFilter? Filter
		{
			get => _filter;
			// Moves the Updated subscription to the new filter and raises FilterChanged. Only
			// CreateReceiver sets this property.
			private set
			{
				if (_filter != value)
				{
					if (_filter is not null)
					{
						_filter.Updated -= OnFilterUpdated;
					}
					_filter = value;
					if (_filter is not null)
					{
						_filter.Updated += OnFilterUpdated;
					}
					OnFilterChanged(EventArgs.Empty);
				}
			}
		}

		[DefaultValue(true)]
		[Category("Logging")]
		[Description("Запрет прокрутки на число пикселей, не кратное высоте строки.")]
		public bool IntegralScroll
		{
			get => _integralScroll;
			// Recomputes the range; SetScrollBar describes the two unit systems.
			set
			{
				if (_integralScroll == value)
				{
					return;
				}
				_integralScroll = value;
				SetScrollBar();
			}
		}

		[DefaultValue(true)]
		[Category("Logging")]
		[Description("Отображать всплывающие подсказки.")]
		public bool ShowToolTips
		{
			get => _showToolTips;
			set
			{
				if (_showToolTips != value)
				{
					if (!_showToolTips)
					{
						if (_toolTippedItem is not null)
						{
							_itemToolTip.Hide(this);
							_toolTippedItem = null;
						}
						if (_exceptionTipVisible is not null)
						{
							_exceptionTip.Hide(this);
							_exceptionTipVisible = null;
						}
					}
					_showToolTips = value;
				}
			}
		}

		[DefaultValue(int.MaxValue)]
		[Category("Logging")]
		[Description("Время отображения всплывающий подсказки, мс.")]
		public int ToolTipDuration { get; set; }

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool EnableUpdates
		{
			get => _enableUpdates;
			// While off, every Post discards its events and pending callbacks empty the queue.
			// Switching it on rebuilds the list by refetching from the source.
			set
			{
				if (_enableUpdates != value)
				{
					_enableUpdates = value;
					if (value)
					{
						RefetchAllItems();
					}
				}
			}
		}

		[DefaultValue(typeof(Color), nameof(SystemColors.Window))]
		public override Color BackColor
		{
			get => base.BackColor;
			set => base.BackColor = value;
		}

		/// <summary>
		/// A new menu is built for each right click; OnMouseDown arranges for it to be disposed
		/// after it closes.
		/// </summary>
		private ContextMenuStrip CreateContextMenu()
		{
			var menu = new ContextMenuStrip();
			var copyButton = new ToolStripMenuItem("%CopyToClipboard%", null, OnCopyToClipboardClick)
			{
				ShortcutKeys = Keys.Control | Keys.C
			};
			copyButton.BindIcon(LogViewIconSet.Default.Copy, ICON_SIZE);

			menu.Items.Add(copyButton);
			menu.Localize(LocalizationScope);
			return menu;
		}

		private void OnCopyToClipboardClick(object? sender, EventArgs e)
		{
			CopySelectedItemToClipboard();
		}

		/// <summary>
		/// Copies the displayed text of the selected row; clipboard errors are swallowed.
		/// </summary>
		private void CopySelectedItemToClipboard()
		{
			if (_selectedItemId < 0)
			{
				return;
			}
			try
			{
				var item = GetItemByIndex(_selectedItemId);
				if (item is not null && item.IsReady)
				{
					var text = item.GetDisplayedText().Text;
					if (text is not null && text.Length > 0)
					{
						Clipboard.SetText(text);
					}
				}
			}
			catch { }
		}

		/// <summary>
		/// Copies the rows from the one at the top edge up to, but not including, the one at the
		/// bottom edge, joined by line breaks; rows without text are skipped. Example: Position 34,
		/// height 100 and 17 px rows give rows 2 to 6.
		/// </summary>
		private void CopyVisibleItemsToClipboard()
		{
			var start = (int)(_scrollinfo.Position / _itemHeight);
			var end = (int)((_scrollinfo.Position + _clientArea.Height) / _itemHeight);
			System.Text.StringBuilder? builder = null;
			for (int i = start; i < _listLength && i < end; i++)
			{
				var item = GetItemByIndex(i);
				if (item is not null && item.IsReady)
				{
					var text = item.GetDisplayedText().Text;
					if (text is not null && text.Length > 0)
					{
						if (builder is not null)
						{
							_ = builder.AppendLine();
						}
						else
						{
							builder = new System.Text.StringBuilder();
						}
						_ = builder.Append(text);
					}
				}
			}
			if (builder is not null)
			{
				try
				{
					Clipboard.SetText(builder.ToString());
				}
				catch { }
			}
		}

		/// <summary>
		/// Measures the displayed text to decide whether a tooltip is needed. The result is cached
		/// for the last text reference, and the width includes one row height for the icon column.
		/// </summary>
		private Size GetItemSize(LogItem item)
		{
			var text = item.GetDisplayedText().Text;
			if (!ReferenceEquals(text, _cachedSizeItemText))
			{
				_cachedSize = TextRenderer.MeasureText(text, Font, Size.Empty,
						TextFormatFlags.NoPrefix
						| TextFormatFlags.NoPadding
						| TextFormatFlags.PreserveGraphicsClipping
						| TextFormatFlags.VerticalCenter);
				_cachedSize.Width += _itemHeight;
				_cachedSizeItemText = text;
			}
			return _cachedSize;
		}

		/// <summary>
		/// Resets every shown slot, empties the ring, hides the tooltips and clears the selection.
		/// The LogItem objects stay allocated for reuse.
		/// </summary>
		public void Clear()
		{
			State.IsNotDisposed(this, IsDisposed);
			if (_listLength == 0)
			{
				return;
			}
			for (int i = 0; i < _listLength; i++)
			{
				_items[(_firstItem + i) % _items.Length].Reset();
			}
			_listLength = 0;
			_lastItem = 0;
			_firstItem = 0;
			_cachedSizeItemText = null;
			if (_exceptionTipVisible is not null)
			{
				_exceptionTip.Hide(this);
				_exceptionTipVisible = null;
			}
			if (_toolTippedItem is not null)
			{
				_itemToolTip.Hide(this);
				_toolTippedItem = null;
			}
			_selectedItemId = -1;
			SetScrollBar();
			Invalidate();
		}

		/// <summary>
		/// Scrolls the pixels already drawn by dy, positive meaning down, and invalidates only the
		/// strips that open up. When nothing drawn would remain visible, or under mono (whose user32
		/// has no ScrollWindowEx), the whole area is repainted.
		/// </summary>
		private void ScrollY(int dy)
		{
			// There is nothing to move before a handle exists.
			if (dy == 0 || !IsHandleCreated)
			{
				return;
			}
			// Height actually covered by rows. If none of it would be inside the client area after
			// moving by dy, the whole area is repainted instead.
			var bottomEmptyZone = Math.Min(_listLength * _itemHeight, _clientArea.Height);
			var t = _clientArea.Y + dy;
			var b = t + bottomEmptyZone;
			if (b <= _clientArea.Y || t >= _clientArea.Bottom || Widgets.DpiSystemInformation.IsMono)
			{
				Invalidate(_clientArea);
				return;
			}
			var handle = Handle;
			if (handle == IntPtr.Zero)
			{
				return;
			}
			// Flushes pending painting first, so the pixels being moved are up to date.
			Update();
			// Only whole rows are moved: t is the offset of the first row boundary and b is the
			// bottom of the last full row. Example: 17 px rows, Position 40 and height 100 give
			// delta 6, t 11 and b 79.
			var delta = (int)(_scrollinfo.Position % _itemHeight);
			t = (_itemHeight - delta) % _itemHeight;
			b = ((_clientArea.Height / _itemHeight) * _itemHeight) - delta;
			var srcRect = new Native.RECT
			{
				Left = _clientArea.Left,
				Top = _clientArea.Top + t,
				Right = _clientArea.Right,
				Bottom = _clientArea.Top + b
			};
			var clipRect = srcRect;
			clipRect.Bottom = clipRect.Top + b;
			clipRect.Top += t;
			_ = Native.User32.ScrollWindowEx(handle, 0, dy, ref clipRect, ref srcRect, IntPtr.Zero, IntPtr.Zero, 0);
			// After the move, the copied band spans t..b shifted by dy; the strips above and below
			// it are invalidated.
			t += dy;
			b += dy;
			if (t > 0)
			{
				Invalidate(new Rectangle(
						_clientArea.X,
						_clientArea.Y,
						_clientArea.Width,
						t));
			}
			if (b < _clientArea.Height - 1)
			{
				Invalidate(new Rectangle(
						_clientArea.X,
						_clientArea.Y + b,
						_clientArea.Width,
						_clientArea.Height - b));
			}
		}

		/// <summary>
		/// Maps a logical index to its ring slot. A negative slot gives null, and a slot never
		/// filled is also null.
		/// </summary>
		private LogItem? GetItemByIndex(int index)
		{
			var i = (_firstItem + index) % _maxItems;
			if (i >= 0)
			{
				return _items[i];
			}
			return null;
		}

		private void OnFilterUpdated(object? sender, EventArgs e)
		{
			RefetchAllItems();
		}

		/// <summary>
		/// Empties the ring without resetting its items, has the receiver refetch under its lock,
		/// then recomputes the range and moves the view to the bottom. The reposted events arrive
		/// through Post.
		/// </summary>
		private void RefetchAllItems()
		{
			_selectedItemId = -1;
			if (_receiver is not null)
			{
				var syncRoot = _receiver.SyncRoot;
				if (syncRoot is not null)
				{
					lock (syncRoot)
					{
						_lastItem = 0;
						_firstItem = 0;
						_listLength = 0;
						_receiver.Fetch();
					}
				}
				else
				{
					_lastItem = 0;
					_firstItem = 0;
					_listLength = 0;
					_receiver.Fetch();
				}
			}
			_blockScrollRedraw = true;
			SetScrollBar();
			_scrollinfo.Position = _scrollinfo.Maximum;
			_scrollinfo.UpdateScrollBarValue();
			_blockScrollRedraw = false;
			Invalidate(_clientArea);
		}

		/// <summary>
		/// Row top relative to the client area's origin, before _clientArea.Y is added.
		/// </summary>
		private int GetItemY(int itemId)
		{
			return (int)((itemId * _itemHeight) - _scrollinfo.Position);
		}

		private int Scale(int value)
		{
			return DpiUtility.Scale(value, DeviceDpi);
		}

		/// <summary>
		/// Hides Control.DeviceDpi with the value ExceptionForm.DeviceDpiOf reports; Scale and
		/// GetValue use it.
		/// </summary>
		private new int DeviceDpi => ExceptionForm.DeviceDpiOf(this);

		/// <summary>
		/// Example: 17 px rows, Position 34 and y 20 give row 3. An x inside the scaled icon width
		/// plus 2 hits the icon. The same width at the right edge hits the exception icon, but only
		/// for items that have an exception. Rows that are not Ready count as blank.
		/// </summary>
		private HitTestResult HitTest(int x, int y)
		{
			int itemId = (int)((y - _clientArea.Y + _scrollinfo.Position) / _itemHeight);
			if (itemId >= 0 && itemId < _listLength)
			{
				LogItem? item = GetItemByIndex(itemId);
				if (item is not null && item.IsReady)
				{
					int scaledIconSize = Scale(ICON_SIZE);
					if (x < scaledIconSize + 2)
					{
						return new HitTestResult(itemId, HitElement.ItemIcon);
					}
					if (x > _clientArea.Right - (scaledIconSize + 2) && item.Exception is not null)
					{
						return new HitTestResult(itemId, HitElement.ExceptionIcon);
					}
					return new HitTestResult(itemId, HitElement.TextArea);
				}
			}
			return new HitTestResult(-1, HitElement.Blank);
		}

		/// <summary>
		/// Scrolls only as far as needed: a row above the view goes to the top, a row below it goes
		/// to the bottom. Example: 17 px rows, height 100, row 10 ends at 187. The position becomes
		/// 87, rounded up to 102 in integral mode.
		/// </summary>
		private void EnsureVisible(int itemIndex)
		{
			if (itemIndex < 0)
			{
				return;
			}
			var top = (long)itemIndex * _itemHeight;
			if (top < _scrollinfo.Position)
			{
				SetScrollPos(top);
				_scrollinfo.UpdateScrollBarValue();
				return;
			}
			top += _itemHeight;
			if (top >= _scrollinfo.Position + _clientArea.Height)
			{
				var position = top - _clientArea.Height;
				if (IntegralScroll)
				{
					position = ((position + _itemHeight - 1) / _itemHeight) * _itemHeight;
				}
				SetScrollPos(position);
				_scrollinfo.UpdateScrollBarValue();
			}
		}

		private LogItemStyle GetItemStyle(LogItem item)
		{
			return LogItemStyleLookup?.GetStyle(item) ?? ITEM_DEFAULT_STYLE;
		}

		/// <summary>
		/// Draws the style icon in the left column, the exception icon in the right column when
		/// there is one, and the text between them with 4 scaled pixels of padding. A drawing error
		/// in one part does not stop the others.
		/// </summary>
		private void PaintItemForeground(int itemIndex, Graphics gx, int y)
		{
			LogItem? item = GetItemByIndex(itemIndex);
			if (item == null || !item.IsReady)
			{
				return;
			}
			LogItemStyle itemStyle = GetItemStyle(item);
			int iconSize = Scale(ICON_SIZE);
			// Centres the icon vertically; when the row is exactly the icon's height, the icon is
			// moved 1 pixel in from the left edge.
			int iconOffset = (_itemHeight - iconSize) >> 1;
			var bitmap = itemStyle.Icon?.GetIcon(iconSize);
			if (bitmap is not null)
			{
				try
				{
					int iconX = ((iconOffset == 0) ? 1 : iconOffset);
					gx.DrawImage(bitmap, new Rectangle(iconX, y + iconOffset, iconSize, iconSize));
				}
				catch
				{
				}
			}
			int textWidth = _clientArea.Width - _itemHeight;
			if (item.Exception is not null)
			{
				textWidth -= _itemHeight;
				try
				{
					var exceptionIcon = LogViewIconSet.Default.Exception?.GetIcon(iconSize);
					if (exceptionIcon is not null)
					{
						gx.DrawImage(exceptionIcon, 
							new Rectangle(_clientArea.Width - _itemHeight, y + iconOffset, iconSize, iconSize));
					}
				}
				catch
				{
				}
			}
			int padding = Scale(4);
			Rectangle bounds = new Rectangle(_itemHeight + padding, y, textWidth - padding * 2, _itemHeight);
			if (bounds.Width > 0)
			{
				try
				{
					PaintItemText(gx, item, itemStyle, bounds, _selectedItemId == itemIndex);
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Draws one run, then measures it without padding and moves bounds right past it, so the
		/// next run starts where this one ended.
		/// </summary>
		private void PaintItemTextSubstring(Graphics graphics, ReadOnlySpan<char> text, Color textColor, Color backColor, ref Rectangle bounds)
		{
			TextRenderer.DrawText(graphics, text.ToString(), Font, bounds, textColor, backColor,
					TEXT_FORMAT_FLAGS
					| TextFormatFlags.SingleLine);

			var textSize = TextRenderer.MeasureText(graphics, text.ToString(), Font, new Size(Math.Max(100, bounds.Width * 2), 32767),
					TextFormatFlags.NoPadding
					| TextFormatFlags.PreserveGraphicsClipping
					| TextFormatFlags.NoPrefix
					| TextFormatFlags.VerticalCenter
					| TextFormatFlags.SingleLine);

			bounds.X += textSize.Width;
			bounds.Width -= textSize.Width;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private static ReadOnlySpan<char> GetSubstring(string text, int start, int length)
		{
			return text.AsSpan(start, length);
		}

		/// <summary>
		/// Selected rows draw the whole text in highlight colours; other rows draw their substring
		/// ranges as coloured runs.
		/// </summary>
		private void PaintItemText(Graphics graphics, LogItem item, LogItemStyle style, Rectangle bounds, bool selected)
		{
			var text = item.GetDisplayedText();
			if (text.Text is null || text.Text.Length <= 0)
			{
				return;
			}

			Color textColor;
			Color backColor;

			if (!selected)
			{
				textColor = style.TextColor;
				backColor = style.BackColor;
			}
			else
			{
				textColor = SystemColors.HighlightText;
				backColor = SystemColors.Highlight;
			}

			if (!selected)
			{
				var substrings = text.Substrings;
				if (substrings is not null && substrings.Length != 0)
				{
					// lastDrawn..upto is the pending run in currentColor. Touching ranges of the
					// same colour extend it, and gaps between ranges use the default text colour.
					// Example: text "abcdef" with one range 0..2 whose class colour is red. The
					// first step flushes an empty run; after the loop, 0..2 is drawn red and 2..6
					// in the default colour.
					int lastDrawn = 0;
					int upto = substrings[0].Start;
					var currentColor = textColor;
					foreach (var substring in substrings)
					{
						if (substring.Length <= 0)
						{
							continue;
						}
						// Overlapping, empty and out-of-range ranges are skipped.
						if (substring.Start < upto)
						{
							continue;
						}
						if (substring.Start + substring.Length > text.Text.Length)
						{
							continue;
						}
						var substringColor = substring.Class is not null
								? style.GetSubstringClassColor(substring.Class)
								: textColor;
						// The range directly follows the pending run.
						if (substring.Start == upto)
						{
							if (currentColor == substringColor)
							{
								upto += substring.Length;
							}
							else
							{
								PaintItemTextSubstring(graphics, GetSubstring(text.Text, lastDrawn, upto - lastDrawn), currentColor, backColor, ref bounds);
								currentColor = substringColor;
								lastDrawn = substring.Start;
								upto = lastDrawn + substring.Length;
							}
						}
						else
						{
							// A gap lies between the pending run and this range. When the pending
							// run uses the default colour, the gap is simply added to it.
							if (currentColor == textColor)
							{
								if (substringColor == textColor)
								{
									upto = substring.Start + substring.Length;
								}
								else
								{
									PaintItemTextSubstring(graphics, GetSubstring(text.Text, lastDrawn, substring.Start - lastDrawn), currentColor, backColor, ref bounds);
									currentColor = substringColor;
									lastDrawn = substring.Start;
									upto = lastDrawn + substring.Length;
								}
							}
							else
							{
								PaintItemTextSubstring(graphics, GetSubstring(text.Text, lastDrawn, upto - lastDrawn), currentColor, backColor, ref bounds);
								if (substringColor != textColor)
								{
									PaintItemTextSubstring(graphics, GetSubstring(text.Text, upto, substring.Start - upto), textColor, backColor, ref bounds);
									lastDrawn = substring.Start;
									upto = lastDrawn + substring.Length;
								}
								else
								{
									lastDrawn = upto;
									upto = substring.Start + substring.Length;
								}
								currentColor = substringColor;
							}
						}
					}
					// Flushes what is left. When a coloured run ends before the text does, the
					// tail is drawn separately in the default colour.
					if (lastDrawn < text.Text.Length)
					{
						if (upto < text.Text.Length - 1 && currentColor != textColor)
						{
							if (upto > lastDrawn)
							{
								PaintItemTextSubstring(graphics, GetSubstring(text.Text, lastDrawn, upto - lastDrawn), currentColor, backColor, ref bounds);
								if (bounds.Width < 1)
								{
									return;
								}
							}
							PaintItemTextSubstring(graphics, GetSubstring(text.Text, upto, text.Text.Length - upto), textColor, backColor, ref bounds);
						}
						else
						{
							PaintItemTextSubstring(graphics, GetSubstring(text.Text, lastDrawn, text.Text.Length - lastDrawn), currentColor, backColor, ref bounds);
						}
					}
					return;
				}
			}
			// Single call used for selected rows and for text without ranges.
			TextRenderer.DrawText(graphics, text.Text, Font, bounds, textColor, backColor, TEXT_FORMAT_FLAGS | TextFormatFlags.SingleLine);
		}

		private void OnToolTipPopup(object? sender, PopupEventArgs e)
		{
			_toolTipSize = e.ToolTipSize;
		}

		private static int Positive(int value)
		{
			return (value <= 0) ? 1 : value;
		}

		private static int NonNegative(int value)
		{
			return (value < 0) ? 0 : value;
		}

		private static long NonNegative(long value)
		{
			return (value < 0) ? 0 : value;
		}

		/// <summary>
		/// Resolves a DPI-dependent value at the control's DPI; null gives 0.
		/// </summary>
		private int GetValue(IScalable<int>? value)
		{
			if (value is null)
			{
				return 0;
			}
			var dpi = DeviceDpi;
			return value.GetValue(dpi);
		}

		/// <summary>
		/// Recomputes the client area (minus the scroll bar width), the scaled row height and the
		/// scroll range, then pushes them to the bar. Does nothing before the handle exists.
		/// </summary>
		private void SetScrollBar()
		{
			if (!IsHandleCreated)
			{
				return;
			}
			var scrollBarWidth = NonNegative(GetValue(_scrollinfo.ScrollBarProvider?.VerticalScrollBarWidth));
			_clientArea = base.ClientRectangle;
			_clientArea.Width -= scrollBarWidth;
			_itemHeight = Scale(_itemHeightBase - 1) + 1;
			var visibleArea = _clientArea.Height;
			var listHeight = (long)_itemHeight * _listLength;
			var scrollBarBounds = base.ClientRectangle;
			scrollBarBounds.X = scrollBarBounds.Right - scrollBarWidth;
			scrollBarBounds.Width = scrollBarWidth;
			_scrollinfo.ScrollBarBounds = scrollBarBounds;
			_scrollinfo.ShowScrollBar = scrollBarWidth > 0;
			// The list fits, so scrolling is disabled, and Target 0 makes UpdateScrollBar move
			// Position to the top.
			if (visibleArea >= listHeight)
			{
				_scrollinfo.Target = 0L;
				_scrollinfo.Multiplier = 1;
				_scrollinfo.SmallChange = 1;
				_scrollinfo.LargeChange = 1;
				_scrollinfo.MaxValue = 1;
				_scrollinfo.Maximum = 0L;
				_scrollinfo.IsEnabled = false;
				_scrollinfo.UpdateScrollBar();
				return;
			}
			_scrollinfo.IsEnabled = true;
			// Integral mode counts scroll units in whole rows and rounds the range up. Example: 10
			// rows of 17 px in a 100 px area overflow by 70 px, giving MaxValue 5, Maximum 85 and
			// LargeChange 5. Without it, units are pixels and MaxValue is 70.
			if (IntegralScroll)
			{
				var maxValue = (int)((listHeight - visibleArea + _itemHeight - 1) / _itemHeight);
				_scrollinfo.Multiplier = _itemHeight;
				_scrollinfo.SmallChange = 1;
				_scrollinfo.LargeChange = Positive(visibleArea / _itemHeight);
				_scrollinfo.MaxValue = maxValue;
				_scrollinfo.Maximum = (long)maxValue * _itemHeight;
			}
			else
			{
				_scrollinfo.Multiplier = 1;
				_scrollinfo.SmallChange = _itemHeight;
				_scrollinfo.LargeChange = visibleArea;
				_scrollinfo.MaxValue = (int)(listHeight - visibleArea);
				_scrollinfo.Maximum = listHeight - visibleArea;
			}
			_scrollinfo.UpdateScrollBar();
		}

		/// <summary>
		/// Bounds in control coordinates. The long arithmetic keeps index times height from
		/// overflowing before Position is subtracted.
		/// </summary>
		private Rectangle GetItemBounds(int itemIndex)
		{
			return new Rectangle(_clientArea.X,
					(int)((((long)itemIndex * _itemHeight) - _scrollinfo.Position) + _clientArea.Y),
					_clientArea.Width,
					_itemHeight);
		}

		/// <summary>
		/// True when any part of the row lies within the client area's height.
		/// </summary>
		private bool IsVisible(int itemId)
		{
			var p = (itemId * _itemHeight) - _scrollinfo.Position;
			return p < _clientArea.Height && (p + _itemHeight > 0);
		}

		private void OnScrollBarValueChanged(object? sender, EventArgs e)
		{
			if (sender is not IScrollBar scrollBar)
			{
				return;
			}
			// Scroll bar units times Multiplier give pixels.
			var sp = (long)scrollBar.Value * _scrollinfo.Multiplier;
			SetScrollPos(sp);
		}

		/// <summary>
		/// Clamps the value, moves the drawn pixels by the difference and stores the new position.
		/// A positive dy means the view moved up and the content shifts down. While
		/// _blockScrollRedraw is set, the caller handles repainting, so no pixels are moved here.
		/// </summary>
		private void SetScrollPos(long val)
		{
			val = _scrollinfo.ClampPosition(val);
			var dy = _scrollinfo.Position - val;
			if (dy != 0)
			{
				if (!_blockScrollRedraw)
				{
					if (dy < _clientArea.Height)
					{
						ScrollY((int)dy);
					}
					else
					{
						Invalidate();
					}
				}
				_scrollinfo.Target = val;
				_scrollinfo.Position = val;
			}
		}

		/// <summary>
		/// Raises ExceptionIconClick if anyone is listening. Otherwise it opens an exception dialog
		/// styled from the item's ToolTipIcon, with the message text and the exception message
		/// joined by a line break when both exist.
		/// </summary>
		private void HandleExceptionIconClick(LogItem item)
		{
			static string? GetMessage(LogItem logItem)
			{
				var plain = logItem.GetMessageText();
				if (logItem.Exception is null)
				{
					return plain.Text ?? string.Empty;
				}
				var exceptionMessage = logItem.Exception.Message;
				var plainText = plain.Text ?? string.Empty;
				if (!string.IsNullOrWhiteSpace(plainText))
				{
					if (!string.IsNullOrWhiteSpace(exceptionMessage))
					{
						return plainText + Environment.NewLine + exceptionMessage;
					}
					return plainText;
				}
				return exceptionMessage;
			}

			var handler = (EventHandler<ExceptionIconClickEventArgs>?)Events[ExceptionIconClickEvent];
			if (handler is not null)
			{
				handler(this, new ExceptionIconClickEventArgs(item));
				return;
			}

			var exceptionForm = new ExceptionForm(string.Empty, GetMessage(item), item.Exception!)
			{
				ShowInnerExceptions = true,
				DateTime = item.Timestamp.DateTime,
				Style = item.ToolTipIcon switch 
				{ 
					ToolTipIcon.Warning => ExceptionFormStyle.Warning, 
					ToolTipIcon.Error => ExceptionFormStyle.Error, 
					_ => ExceptionFormStyle.Information
				}
			};
			exceptionForm.Show((IWin32Window?)TopLevelControl);
		}

		/// <summary>
		/// Marks the navigation keys and Ctrl+C as input keys, so they reach OnKeyDown instead of
		/// being used for focus navigation.
		/// </summary>
		protected override void OnPreviewKeyDown(PreviewKeyDownEventArgs e)
		{
			switch (e.KeyCode)
			{
				case Keys.PageUp:
				case Keys.PageDown:
				case Keys.Home:
				case Keys.End:
				case Keys.Down:
				case Keys.Up:
					e.IsInputKey = true;
					break;
				case Keys.Left:
				case Keys.Right:
					e.IsInputKey = true;
					break;
				case Keys.C:
					if (e.Control)
					{
						e.IsInputKey = true;
					}
					break;
			}
			base.OnPreviewKeyDown(e);
		}

		/// <summary>
		/// Navigation keys select and reveal a row. Ctrl+Shift+C copies the visible rows and Ctrl+C
		/// copies the selected one.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				case Keys.PageUp:
				case Keys.PageDown:
				case Keys.Home:
				case Keys.End:
				case Keys.Down:
				case Keys.Up:
					{
						var index = ProcessNavigationKey(e.KeyCode);
						if (index >= 0)
						{
							SelectItemByIndex(index, true);
						}
						e.Handled = true;
					}
					break;
				case Keys.Left:
				case Keys.Right:
					e.Handled = true;
					break;
				case Keys.C:
					if (e.Control && e.Shift)
					{
						CopyVisibleItemsToClipboard();
						e.Handled = true;
					}
					else if (e.Control)
					{
						CopySelectedItemToClipboard();
						e.Handled = true;
					}
					break;
			}
			base.OnKeyDown(e);
		}

		/// <summary>
		/// Returns the logical index to select, or -1 for an empty list or any other key. PageUp
		/// first selects the top visible row and moves a page only when that row is already
		/// selected; PageDown does the same with the bottom row. Up with no selection goes to the
		/// last row, Down to the first.
		/// </summary>
		private int ProcessNavigationKey(Keys key)
		{
			if (_listLength <= 0)
			{
				return -1;
			}
			switch (key)
			{
				case Keys.Home:
					return 0;
				case Keys.End:
					return _listLength - 1;
				case Keys.PageUp:
					{
						var pos = (int)(_scrollinfo.Position / _itemHeight);
						if (pos == _selectedItemId)
						{
							pos -= _clientArea.Height / _itemHeight;
						}
						return Math.Max(pos, 0);
					}
				case Keys.PageDown:
					{
						var pos = (int)(((_scrollinfo.Position + _clientArea.Height - _itemHeight + 1) / _itemHeight));
						if (pos == _selectedItemId)
						{
							pos += _clientArea.Height / _itemHeight;
						}
						return Math.Min(pos, _listLength - 1);
					}
				case Keys.Up:
					return Math.Max(_selectedItemId < 0 ? _listLength - 1 : _selectedItemId - 1, 0);
				case Keys.Down:
					return Math.Min(_selectedItemId < 0 ? 0 : _selectedItemId + 1, _listLength - 1);
			}
			return -1;
		}

		/// <summary>
		/// Reveals the row if asked, then repaints only the old and new selected rows; -1 clears
		/// the selection.
		/// </summary>
		private void SelectItemByIndex(int index, bool ensureVisible)
		{
			if (index >= 0 & ensureVisible)
			{
				EnsureVisible(index);
			}
			if (_selectedItemId == index)
			{
				return;
			}
			if (_selectedItemId >= 0)
			{
				var oldArea = Rectangle.Intersect(_clientArea, GetItemBounds(_selectedItemId));
				if (oldArea.Height > 0 && oldArea.Width > 0)
				{
					Invalidate(oldArea);
				}
			}
			_selectedItemId = index;
			if (_selectedItemId >= 0)
			{
				var newArea = Rectangle.Intersect(_clientArea, GetItemBounds(_selectedItemId));
				if (newArea.Height > 0 && newArea.Width > 0)
				{
					Invalidate(newArea);
				}
			}
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			if (_exceptionTipVisible is not null)
			{
				_exceptionTip.Hide(this);
				_exceptionTipVisible = null;
			}
			if (_toolTippedItem is not null)
			{
				_toolTippedItem = null;
				_itemToolTip.Hide(this);
			}
			base.OnMouseLeave(e);
		}

		/// <summary>
		/// Over an exception icon, shows the exception tooltip; over a row's icon or text, shows
		/// the text tooltip. Each hides the other, and nothing happens while tooltips are off.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			if (!_showToolTips)
			{
				return;
			}
			var hit = HitTest(e.X, e.Y);
			if (hit.Element == HitElement.ExceptionIcon)
			{
				if (_toolTippedItem is not null)
				{
                    _itemToolTip.Hide(this);
					_toolTippedItem = null;
				}
				var item = GetItemByIndex(hit.ItemId);
				// The tooltip is shown once per item, so moving within the same icon does not show
				// it again.
				if (!ReferenceEquals(_exceptionTipVisible, item) && item?.Exception is not null)
				{
                    var itemBounds = GetItemBounds(hit.ItemId);
					_exceptionTip.ToolTipTitle = item.Exception.GetType().Name;
					_exceptionTip.Show(item.Exception.Message, this, itemBounds.Right, itemBounds.Bottom);
					_exceptionTipVisible = item;
				}
			}
			else
			{
				if (_exceptionTipVisible is not null)
				{
					_exceptionTip.Hide(this);
					_exceptionTipVisible = null;
				}
				if (hit.Element == HitElement.ItemIcon || hit.Element == HitElement.TextArea)
				{
					var item = GetItemByIndex(hit.ItemId);
					if (item is not null)
                    {
                        PaintToolTip(hit, item);
					}
				}
				else if (_toolTippedItem is not null)
				{
                    _itemToolTip.Hide(this);
                    _toolTippedItem = null;
				}
			}
			base.OnMouseMove(e);
		}

        /// <summary>
        /// A text tooltip appears only when the measured text is wider than the client area or
        /// taller than a row. It is shown 5 pixels below the row, and shown again above the row
        /// when its recorded height would pass the bottom of the screen's working area.
        /// </summary>
        private void PaintToolTip(HitTestResult hit, LogItem item)
        {
            var itemSize = GetItemSize(item);
            if (itemSize.Width > _clientArea.Width || itemSize.Height > _itemHeight)
            {
                if (!ReferenceEquals(item, _toolTippedItem))
                {
                    var messageText = item.GetMessageText();
                    _itemToolTip.ToolTipIcon = item.ToolTipIcon;
                    _itemToolTip.ToolTipTitle = item.GetToolTipTitleText().Text;

                    int x = 5;
                    int y = GetItemY(hit.ItemId) + _itemHeight + 5;
                    _itemToolTip.Show(messageText.Text, this, x, y, ToolTipDuration);

                    // Возможно подсказка выходит за рамки экрана — покажем её сверху
                    var screen = Screen.FromControl(this);
                    var controlPos = PointToScreen(new Point());
                    if(controlPos.Y + y + _toolTipSize.Height > screen.WorkingArea.Bottom)
                    {
                        y = GetItemY(hit.ItemId) - 5 - _toolTipSize.Height;
                        _itemToolTip.Show(messageText.Text, this, x, y, ToolTipDuration);
                    }
                    _toolTippedItem = item;
                }
            }
            else if (_toolTippedItem is not null)
            {
                _toolTippedItem = null;
                _itemToolTip.Hide(this);
            }
        }

        /// <summary>
        /// Left and right clicks select the hit row, or clear the selection on blank space. A left
        /// click on an exception icon opens the exception, and a right click shows the context
        /// menu.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
		{
			var hit = HitTest(e.X, e.Y);
			var button = e.Button;
			if (button == MouseButtons.Left || button == MouseButtons.Right)
			{
				SelectItemByIndex(hit.ItemId, true);
			}
			base.OnMouseDown(e);
			Focus();
			if (hit.Element == HitElement.ExceptionIcon && e.Button == MouseButtons.Left)
			{
				LogItem? item = GetItemByIndex(hit.ItemId);
				if (item is not null)
				{
					HandleExceptionIconClick(item);
				}
			}
			if (e.Button == MouseButtons.Right)
			{
				var menu = CreateContextMenu();
				try
				{
					// The menu disposes itself on application idle after it closes. If showing it
					// fails, it is disposed here and the error is rethrown.
					menu.Closed += (s, _) =>
					{
						if (s is IDisposable disposable)
						{
							DisposableExtensions.DisposeOnApplicationIdle(disposable);
						}
					};
					// Copy is enabled only while a row is selected.
					menu.Items[0].Enabled = _selectedItemId != -1;
					menu.Show(this, e.X, e.Y);
				}
				catch
				{
					menu.Dispose();
					throw;
				}
			}
		}

		/// <summary>
		/// Keeps the view pinned to the bottom when it was there, and pulls it back when the new
		/// range ends above the current position.
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			var wasFullyScrolled = _scrollinfo.Position >= _scrollinfo.Maximum;
			SetScrollBar();
			if (wasFullyScrolled || _scrollinfo.Position > _scrollinfo.Maximum)
			{
				_scrollinfo.Position = _scrollinfo.Maximum;
				var scrollBarControl = _scrollinfo.ScrollBar?.Control;
				if (scrollBarControl is not null && scrollBarControl.IsHandleCreated)
				{
					_blockScrollRedraw = true;
					_scrollinfo.UpdateScrollBarValue();
					_blockScrollRedraw = false;
				}
			}
		}

		/// <summary>
		/// One-shot handler: it unsubscribes itself and refreshes the layout only if the created
		/// handle belongs to the current scroll bar.
		/// </summary>
		private void OnScrollbarHandleCreated(object? sender, EventArgs e)
		{
			if (sender is not Control scrollBar)
			{
				return;
			}
			scrollBar.HandleCreated -= OnScrollbarHandleCreated;
			if (!ReferenceEquals(scrollBar, _scrollinfo.ScrollBar?.Control))
			{
				return;
			}
			SetScrollBar();
		}

		/// <summary>
		/// Converts wheel motion to rows. A setting of -1 means page scrolling: one client height
		/// of rows per notch, at least one row. Example: 3 lines, Delta 120 and a scroll delta of
		/// 120 give -3 rows, moving Position up by three rows.
		/// </summary>
		protected override void OnMouseWheel(MouseEventArgs e)
		{
			var lines = SystemInformation.MouseWheelScrollLines;
			if (lines == -1)
			{
				lines = -Math.Sign(e.Delta) * (_clientArea.Height / _itemHeight);
				if (lines == 0)
				{
					lines = -Math.Sign(e.Delta);
				}
			}
			else
			{
				lines *= -e.Delta;
				lines /= SystemInformation.MouseWheelScrollDelta;
			}
			var position = _scrollinfo.Position + (lines * _itemHeight);
			if (position < 0)
			{
				position = 0;
			}
			else if (position > _scrollinfo.Maximum)
			{
				position = _scrollinfo.Maximum;
			}
			SetScrollPos(position);
			_scrollinfo.UpdateScrollBarValue();
			base.OnMouseWheel(e);
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			// Всю ориуску фона делаем сами в OnPaint()
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// Backgrounds are painted first, then icons and text over them.
			PaintBackground(e);
			PaintItems(e);
		}

		/// <summary>
		/// Consecutive rows with the same background colour are merged into one fill, and
		/// everything is clipped to the paint rectangle. Fills go through GdiFill, which takes and
		/// releases the HDC for each (and fills through GDI+ under mono, whose gdi32 lacks them).
		/// </summary>
		private void PaintBackground(PaintEventArgs e)
		{
			// Despite its name, this is the clip's bottom edge; rows are painted while their top
			// is not below it.
			var right = e.ClipRectangle.Bottom;
			// First row whose area meets the top of the clip; y is that row's top in control
			// coordinates.
			var firstItem = (int)((_scrollinfo.Position + e.ClipRectangle.Y - _clientArea.Y) / _itemHeight);
			int y = (int)(((long)firstItem * _itemHeight) - _scrollinfo.Position + _clientArea.Y);
			int index = firstItem;
			int top = y;
			if (firstItem >= _listLength)
			{
				// Список событий не заполнен
				e.Graphics.GdiFill(BackColor, e.ClipRectangle);
				return;
			}

			// A color of an item background displayed now
			Color currentColor = BackColor;

			// The two markers bound the pending block of one colour, which starts at the first
			// row. int.MinValue marks that no row has been passed yet.
			int filledRectTop = int.MinValue;

			int lastUnpaintedBlockTop = top;

			while (top <= right && index < _listLength)
			{
				// New item item background color
				Color itemColor;
				if (index == _selectedItemId)
				{
					itemColor = SystemColors.Highlight;
				}
				else
				{
					LogItem? item = GetItemByIndex(index);
					LogItemStyle? style = (item is not null && item.IsReady) ? GetItemStyle(item) : null;
					itemColor = style is not null ? style.BackColor : BackColor;
				}
				// A colour change flushes the block gathered so far and starts a new block at this
				// row. Example: for rows coloured A, A, B, rows 0 and 1 are filled in one call
				// when row 2 is reached.
				if (itemColor != currentColor)
				{
					if (filledRectTop > lastUnpaintedBlockTop)
					{
						FillClip(e.Graphics, new Rectangle(_clientArea.X, lastUnpaintedBlockTop, _clientArea.Width, filledRectTop - lastUnpaintedBlockTop), e.ClipRectangle, currentColor);
					}
					lastUnpaintedBlockTop = top;
					currentColor = itemColor;
				}
				filledRectTop = top + _itemHeight;
				top = filledRectTop;
				index++;
			}

			// Paint last item:
			if (filledRectTop > lastUnpaintedBlockTop)
			{
				FillClip(e.Graphics, new Rectangle(_clientArea.X, lastUnpaintedBlockTop, _clientArea.Width, filledRectTop - lastUnpaintedBlockTop), e.ClipRectangle, currentColor);
			}

			// Paint gap below last item:
			top = (int)((long)_listLength * _itemHeight - _scrollinfo.Position + _clientArea.Y);
			// Space below the last row, if it is on screen, gets the control's BackColor.
			if (top < _clientArea.Height)
			{
				FillClip(e.Graphics, new Rectangle(_clientArea.X, top, _clientArea.Width, _clientArea.Height - top), e.ClipRectangle, BackColor);
			}
		}

        /// <summary>
        /// Fills only the part of bounds inside the clip; empty intersections are skipped.
        /// </summary>
        private static void FillClip(Graphics graphics, Rectangle bounds, Rectangle clip, Color color)
		{
			bounds.Intersect(clip);
			if (bounds.Width > 0 && bounds.Height > 0)
			{
				graphics.GdiFill(color, bounds);
			}
		}

		/// <summary>
		/// Uses the same first-row calculation as PaintBackground and draws each row's foreground
		/// over the background.
		/// </summary>
		private void PaintItems(PaintEventArgs e)
		{
			var right = e.ClipRectangle.Bottom;
			var firstItem = (int)((_scrollinfo.Position + e.ClipRectangle.Y - _clientArea.Y) / _itemHeight);
			int y = (int)(((long)firstItem * _itemHeight) - _scrollinfo.Position + _clientArea.Y);
			int index = firstItem;
			int top = y;
			while (top <= right && index < _listLength)
			{
				PaintItemForeground(index++, e.Graphics, top);
				top += _itemHeight;
			}
		}

		/// <summary>
		/// A DPI change alters the scaled row height and scroll bar width, so the layout is
		/// recomputed and everything is repainted.
		/// </summary>
		protected override void OnDpiChangedAfterParent(EventArgs e)
		{
			SetScrollBar();
			Invalidate();
			base.OnDpiChangedAfterParent(e);
		}

		/// <summary>
		/// Child controls, including the scroll bar, are not scaled by autoscaling; their sizes
		/// come from SetScrollBar.
		/// </summary>
		protected override bool ScaleChildren => false;

		/// <summary>
		/// Disposing the receiver raises its Disposed event and makes its later callbacks drop
		/// events. Removing the filter subscription stops the filter's event from holding a
		/// reference to the view.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				_receiver?.Dispose();
				if (_filter is not null)
				{
					_filter.Updated -= OnFilterUpdated;
				}
			}
			base.Dispose(disposing);
		}
	}
}
