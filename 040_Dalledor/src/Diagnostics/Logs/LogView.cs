/*
 * Shows log events from a LogViewAppender as a custom-painted list of fixed-height rows, each
 * colored and given an icon by its level. Events are held in a ring buffer of ItemLimit slots. The
 * constructor, SetAppender and DoFilterAll fill it from the appender through the filter chain, and
 * OnRecordAdded passes each new record to the UI thread, where AppendSync adds it and drops the
 * oldest when the buffer is full. The view position is a pixel offset that SetScrollPos moves,
 * shifting already painted pixels with ScrollWindowEx, while OnPaint draws only the rows inside
 * the clip rectangle. Mouse and key handlers hit-test rows for selection, tooltips, the context
 * menu and exception-icon clicks.
 */
#region USING DIRECTIVES

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Design;
using System.Diagnostics;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Dalledor.Controls.Design;
using Dalledor.Localization;
using Dalledor.Localization.WinForms;
using Dalledor.Properties;
using Native;
using Dalledor.Diagnostics.Logs;

#endregion

namespace Dalledor.Diagnostics.Logs
{
    /// <summary>
    /// Control that displays log events as a scrollable list.
    /// </summary>
    [Designer(typeof(LogViewDesigner))]
    public sealed class LogView : UserControl
    {
        #region STATIC FIELDS

        /// <summary>
        /// Key for the ExceptionIconClick handler in the control's Events list; only the object's
        /// identity is used.
        /// </summary>
        static readonly object ExceptionIconClickEvent = new object();

		/// <summary>
		/// Scope passed to Localize for both the control and its context menu.
		/// </summary>
		static LocalizationScope LocalizationScope
		{
			get;
		} = new LocalizationScope("Dalledor.Diagnostics.Logs.LogView");

        private static readonly Icon ICON_FATAL = Resources.fatal;

        /// <summary>
        /// Each level icon is also turned into a 16x16 bitmap, taken at that size from the icon,
        /// for the left column of its rows.
        /// </summary>
        private static readonly Bitmap ICON_FATAL_16 = new Icon(ICON_FATAL, 16, 16).ToBitmap();

        private static readonly Icon ICON_ERROR = Resources.error;

        private static readonly Bitmap ICON_ERROR_16 = new Icon(ICON_ERROR, 16, 16).ToBitmap();

        private static readonly Icon ICON_WARNING = Resources.warning;

        private static readonly Bitmap ICON_WARNING_16 = new Icon(ICON_WARNING, 16, 16).ToBitmap();

        private static readonly Icon ICON_INFO = Resources.info;

        private static readonly Bitmap ICON_INFO_16 = new Icon(ICON_INFO, 16, 16).ToBitmap();

        private static readonly Icon ICON_DEBUG = Resources.debug;

        private static readonly Bitmap ICON_DEBUG_16 = new Icon(ICON_DEBUG, 16, 16).ToBitmap();

        /// <summary>
        /// The trace image is already a bitmap in the resources, so no icon conversion is needed.
        /// </summary>
        private static readonly Bitmap ICON_TRACE_16 = Resources.img_trace_small;

        /// <summary>
        /// Drawn at the right edge of rows whose event carries an exception; HitTest reports that
        /// strip as ExceptionIcon.
        /// </summary>
        private static readonly Bitmap ICON_EXCEPTION = Resources.exception.ToBitmap();

        /// <summary>
        /// Used for any level missing from _styleTable; its null icon makes DrawItem leave the left
        /// column empty.
        /// </summary>
        private static readonly LogItemStyle ITEM_DEFAULT_STYLE = new LogItemStyle(Color.White, Color.Black, null);

        /// <summary>
        /// Fatal rows are inverted, white text on dark red, so they stand out from the white rows
        /// of the other levels.
        /// </summary>
        private static readonly LogItemStyle ITEM_FATAL_STYLE = new LogItemStyle(Color.DarkRed, Color.White, ICON_FATAL_16);

        private static readonly LogItemStyle ITEM_ERROR_STYLE = new LogItemStyle(Color.White, Color.Red, ICON_ERROR_16);

        private static readonly LogItemStyle ITEM_WARNING_STYLE = new LogItemStyle(Color.LightYellow, Color.Black, ICON_WARNING_16);

        private static readonly LogItemStyle ITEM_INFO_STYLE = new LogItemStyle(Color.White, Color.Black, ICON_INFO_16);

        /// <summary>
        /// Debug rows get a light blue background.
        /// </summary>
        private static readonly LogItemStyle ITEM_DEBUG_STYLE = new LogItemStyle(
            Color.FromArgb(210, 230, 255), Color.Black, ICON_DEBUG_16);

        private static readonly LogItemStyle ITEM_TRACE_STYLE = new LogItemStyle(
             Color.White, Color.Black, ICON_TRACE_16);

        #endregion

		#region INNER TYPES

        /// <summary>
        /// Holds the colors of one row style along with brushes built from them once. It owns the
        /// two brushes and disposes them, but not the icon. The static instances are shared by
        /// every LogView.
        /// </summary>
        public sealed class LogItemStyle : IDisposable
        {
            public LogItemStyle(Color back, Color text, Bitmap icon)
            {
                TextColor = text;
                BackColor = back;
                BackBrush = new SolidBrush(back);
                TextBrush = new SolidBrush(text);
                Icon = icon;
            }

            /// <summary>
            /// Releases the brushes when no explicit Dispose happened; Dispose calls
            /// GC.SuppressFinalize, so an explicitly disposed style is not finalized again.
            /// </summary>
            ~LogItemStyle()
            {
                Dispose();
            }

            public Bitmap Icon { get; }

            /// <summary>
            /// The colors are kept next to the brushes because TextRenderer.DrawText takes colors
            /// while FillRectangle takes a brush.
            /// </summary>
            public Color TextColor { get; }

            public Color BackColor { get; }

            public Brush BackBrush { get; }

            public Brush TextBrush { get; }

            public void Dispose()
            {
                BackBrush.Dispose();
                TextBrush.Dispose();
                GC.SuppressFinalize(this);
            }
        }

        /// <summary>
        /// Areas of a row for mouse handling: ItemIcon is the left ICON_SIZE+2 pixels,
        /// ExceptionIcon the right strip of rows with an exception, TextArea the rest of the row,
        /// and Blank is anything below the last row.
        /// </summary>
        private enum HitElement
        {
            Blank,
            ItemIcon,
            TextArea,
            ExceptionIcon
        }

        /// <summary>
        /// Result of HitTest; ItemId is a logical row index and is -1 when Element is Blank.
        /// </summary>
        private struct HitTestResult
        {
            public readonly int ItemId;
            public readonly HitElement Element;

            public HitTestResult(int id, HitElement el)
            {
                ItemId = id;
                Element = el;
            }
        }

        #endregion

        #region CONSTANTS

        private const int DEFAULT_MAX_ITEMS = 1000;
        private const int ICON_SIZE = 16;
        /// <summary>
        /// EndEllipsis cuts long text at the row end, NoPrefix keeps '&amp;' literal, and
        /// PreserveGraphicsClipping keeps drawing inside the paint clip region.
        /// </summary>
        private const TextFormatFlags TEXT_FORMAT_FLAGS =
            TextFormatFlags.EndEllipsis |
            TextFormatFlags.NoPrefix |
            TextFormatFlags.VerticalCenter |
            TextFormatFlags.PreserveGraphicsClipping;

        /// <summary>
        /// Default row text: {0} is the timestamp as day.month.year and hours:minutes:seconds with
        /// hundredths, and {1} is the message. GetItemText also passes the exception and logger
        /// name as {2} and {3}.
        /// </summary>
        private const string DEFAULT_ITEM_FORMAT = "[{0:dd.MM.yyyy HH:mm:ss.ff}] {1}";
        /// <summary>
        /// Designer default for ItemHeight; the constructor sets the height from the small icon
        /// size instead.
        /// </summary>
        private const int DEFAULT_ITEM_HEIGHT = 17;

        #endregion

        #region FIELDS

        /// <summary>
        /// Docked right; its Value drives _scrollPos through OnValueChanged.
        /// </summary>
        readonly VScrollBar _scrollbar;
        /// <summary>
        /// Style per level, read by GetItemStyle when rows are drawn.
        /// </summary>
        readonly Dictionary<Level, LogItemStyle> _styleTable;

        /// <summary>
        /// Pixel offset of the list top above the client area top; row i is drawn at y = i *
        /// _itemHeight - _scrollPos. SetScrollPos keeps it in 0.._maxScrollPos.
        /// </summary>
        int _scrollPos;

        /// <summary>
        /// Largest allowed offset, rounded up to a whole row by SetScrollBar.
        /// </summary>
        int _maxScrollPos;

        /// <summary>
        /// Logical index of the highlighted row, 0 being the oldest event, or -1 for none.
        /// AppendSync decrements it when the oldest event is dropped, so it stays on the same
        /// event.
        /// </summary>
        int _selectedItemId = -1;

        /// <summary>
        /// Capacity of _items; every ring index is taken modulo this value.
        /// </summary>
        int _maxItems;

        /// <summary>
        /// Array slot of the oldest event, which is logical index 0.
        /// </summary>
        int _firstItem;

        /// <summary>
        /// Array slot the next append writes to; when the buffer is full it equals _firstItem.
        /// </summary>
        int _lastItem;

        /// <summary>
        /// Number of valid events, from 0 to _maxItems.
        /// </summary>
        int _listLength;

        /// <summary>
        /// Ring buffer; logical index i lives in slot (_firstItem + i) % _maxItems.
        /// </summary>
        LogEvent[] _items;

        /// <summary>
        /// Client rectangle minus the scrollbar width, set by SetScrollBar; rows, hit tests and
        /// ScrollY all work inside it.
        /// </summary>
        Rectangle _clientArea;

        /// <summary>
        /// When true, scroll positions from the scrollbar are rounded down to a multiple of the row
        /// height.
        /// </summary>
        bool _integralScroll;

        readonly ToolTip _exceptionTip;
        /// <summary>
        /// True while _exceptionTip is shown, so OnMouseMove shows it only once per entry into the
        /// icon area.
        /// </summary>
        bool _exceptionTipVisible;

        /// <summary>
        /// Event source; RecordAdded stays subscribed for as long as this is set.
        /// </summary>
        LogViewAppender _appender;

        /// <summary>
        /// "root" or an empty name makes SetAppender(string) take the first LogViewAppender found.
        /// </summary>
        string _appenderName = "root";

        /// <summary>
        /// While true, SetScrollPos updates the offset without moving pixels, for callers that
        /// invalidate or shift the area themselves.
        /// </summary>
        bool _blockScrollRedraw;

        bool _showToolTips;

        string _textFormat;

        /// <summary>
        /// While false, AppendSync drops incoming events.
        /// </summary>
        bool _enableUpdates;

        readonly ToolTip _itemToolTip;
        /// <summary>
        /// Event whose text tooltip is currently shown; OnMouseMove compares against it so moving
        /// inside one row does not show the tooltip again.
        /// </summary>
        LogEvent _toolTippedItem;
        /// <summary>
        /// Tooltip size recorded by OnToolTipPopup and used to flip the tooltip above the row near
        /// the screen bottom.
        /// </summary>
        Size _toolTipSize;

        readonly ContextMenuStrip _contextMenu;

        /// <summary>
        /// Высота элемента списка.
        /// </summary>
        int _itemHeight;

        /// <summary>
        /// Last event measured by GetItemSize and its measured size; the cache is matched by
        /// reference.
        /// </summary>
        LogEvent _cachedSizeItem;
        Size _cachedSize;
        #endregion
               
        #region EVENTS

        /// <summary>
        /// Handlers stored in the Events list; with none attached, HandleExceptionIconClick opens
        /// an ExceptionForm instead.
        /// </summary>
        public event EventHandler<ExceptionIconClickEventArgs> ExceptionIconClick
        {
            add { Events.AddHandler(ExceptionIconClickEvent, value); }
            remove { Events.RemoveHandler(ExceptionIconClickEvent, value); }
        }

        #endregion

        #region CONSTRUCTORS

        /// <summary>
        /// Initializes a new instance of the LogView class.
        /// </summary>
        public LogView()
        {
            // устанавливаем дефолтный размер шрифта для винды
            AutoScaleDimensions = new SizeF(96, 96);

            // динамическое масштабирвоание контрола в зависимости от текущего дисплея
            AutoScaleMode = AutoScaleMode.Dpi;

            #region INITIALIZATION
            // Layout stays suspended until the scrollbar has been added and is resumed by
            // ResumeLayout(true) below.
            SuspendLayout();
            this.Localize(LocalizationScope);

            //
            // LogView
            //
            Size = new Size(235, 142);
            // The control cannot shrink below the height of one small icon.
            MinimumSize = new Size(50, SystemInformation.SmallIconSize.Height);
            Name = "LogView";
            BackColor = SystemColors.Window;
            CausesValidation = false;
            #endregion

            _maxScrollPos = 0;
            // Row height is the small icon height plus one pixel, 17 when small icons are 16
            // pixels.
            _itemHeight = SystemInformation.SmallIconSize.Height + 1;

            int scrollbarWidth = SystemInformation.VerticalScrollBarWidth;

            #region SCROLLBAR INITIALIZATION
            // Created disabled with an empty range; SetScrollBar sets the real range once the
            // handles exist. Its bounds match the initial 235x142 size.
            _scrollbar = new VScrollBar
            {
                //
                // _scrollbar
                //
                Dock = DockStyle.Right,
                Enabled = false,
                LargeChange = 1,
                MaximumSize = new Size(scrollbarWidth, 0),
                MinimumSize = new Size(scrollbarWidth, 0),
                Bounds = new Rectangle(235 - scrollbarWidth, 0, scrollbarWidth, 142),
                Minimum = 0,
                Value = 0,
                Maximum = 0,
                TabIndex = 0,
                Parent = this
            };
            #endregion

            // SetScrollBar only touches the scrollbar range after its handle exists, so without a
            // handle the update waits for OnScrollbarHandleCreated, which unsubscribes itself.
            if (_scrollbar.IsHandleCreated)
            {
                SetScrollBar();
            }
            else
            {
                _scrollbar.HandleCreated += OnScrollbarHandleCreated;
            }

            // ValueChanged covers both code and user changes of Value, and Scroll covers thumb
            // dragging; both end in SetScrollPos.
            _scrollbar.ValueChanged += OnValueChanged;
            _scrollbar.Scroll += OnScroll;
            
            ResumeLayout(true);

            // ResizeRedraw is cleared here but set again by the next call, so it ends up enabled.
            SetStyle(ControlStyles.ContainerControl
                    | ControlStyles.ResizeRedraw
                    | ControlStyles.SupportsTransparentBackColor, false);

            SetStyle(ControlStyles.UserPaint
                    // to disable background erasing on paint
                    | ControlStyles.Opaque
                    // change size should repaint
                    | ControlStyles.ResizeRedraw
                    // can have focus
                    | ControlStyles.Selectable
                    // force WM_PAINT for all listview messages
                    | ControlStyles.AllPaintingInWmPaint
                    // это работает на винде >= XP
                    | ControlStyles.OptimizedDoubleBuffer, true);

            _textFormat = DEFAULT_ITEM_FORMAT;
            _maxItems = DEFAULT_MAX_ITEMS;
            
            // Allocated at the default capacity before any appender load, because
            // LoadItemsFromAppender fills this array in place.
            _items = new LogEvent[_maxItems];
            _integralScroll = true;
            _enableUpdates = true;
            _showToolTips = true;
            
            _styleTable = new Dictionary<Level, LogItemStyle>();
            ResetStyles();
            
            #region TOOLTIPS
            // With zero delays the tip appears as soon as Show is called; it carries the error
            // icon.
            _exceptionTip = new ToolTip
            {
                Active = true,
                AutoPopDelay = 0,
                AutomaticDelay = 0,
                InitialDelay = 0,
                IsBalloon = false,
                ReshowDelay = 0,
                ShowAlways = true,
                UseAnimation = false,
                UseFading = false,
                ToolTipIcon = ToolTipIcon.Error
            };
            _itemToolTip = new ToolTip
            {
                Active = true,
                AutoPopDelay = 0,
                AutomaticDelay = 0,
                InitialDelay = 0,
                IsBalloon = false,
                ReshowDelay = 0,
                ShowAlways = true,
                UseAnimation = false,
                UseFading = false
            };
            // Captures the real tooltip size on each popup for the placement check in OnMouseMove.
            _itemToolTip.Popup += OnToolTipPopup;
            #endregion

            // Passed as the display time to every _itemToolTip.Show call.
            ToolTipDuration = Int32.MaxValue;

            _contextMenu = CreateContextMenu();

            Filters = new ConfigurableFilter();
            // Any filter change goes to DoFilterAll, which rebuilds the whole list.
            Filters.Changed += OnFilterChanged;

            // ищем LogViewAppender
            foreach (var appender in LoggerManager.GetRepository().GetAppenders<LogViewAppender>())
            {
                // The break inside the lock ends the loop, so only the first LogViewAppender
                // returned is used. Loading and subscribing both happen under its SyncRoot, so an
                // appender that takes the same lock when adding records cannot add one between the
                // two.
                _appender = appender;
                lock (appender.SyncRoot)
                {
                    LoadItemsFromAppender();
                    appender.RecordAdded += OnRecordAdded;
                    break;
                }
            }
        }
        #endregion

        #region PROPERTIES
        /// <summary>
        /// Gets or sets <see cref="LogViewAppender"/> used by this control.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("Appender, используемый данным контролом.")]
        public LogViewAppender Appender
        {
            get { return _appender; }
            // Setting the appender directly leaves _appenderName as it was.
            set { SetAppender(value); }
        }

        [Category("Logging")]
        public string AppenderName
        {
            get { return _appenderName; }
            // Stores the name and then looks up a matching appender; see SetAppender(string).
            set { SetAppender(value); }
        }

        /// <summary>
        /// Gets or sets item height.
        /// </summary>
        [DefaultValue(DEFAULT_ITEM_HEIGHT)]
        [Category("Appearance")]
        [Description("Высота элемента в списке.")]
        public int ItemHeight
        {
            get { return _itemHeight; }
            set
            {
                // The argument check uses ICON_SIZE and 50 as bounds and runs before anything
                // changes.
                Verify.Argument.IsInRange(ICON_SIZE, value, 50, "value");

                if (_itemHeight != value)
                {
                    _itemHeight = value;
                    // Changing the range can move the scrollbar Value, so pixel scrolling is
                    // blocked and the whole area is repainted afterwards.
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
            get { return _maxItems; }
            set
            {
                // An unchanged value returns early, so the buffer is not rebuilt.
                if (value == _maxItems)
                {
                    return;
                }

                // At design time only the number is kept; the buffer is neither resized nor
                // checked.
                if (DesignMode)
                {
                    _maxItems = value;
                    return;
                }
                
                Verify.Argument.IsInRange(value >= 10, "value", "ItemLimit must be >= 10");
                
                // Copies events from newest to oldest into the new array, filling it from its end
                // backwards, so a smaller limit keeps the newest events. Example: 5 events and a
                // new limit of 10 fill slots 9 down to 5, which leaves oldItem at 4.
                var items = new LogEvent[value];
                
                int oldItem = value - 1;
                
                // Starts at the newest slot, _lastItem - 1, and wraps with the old capacity;
                // _maxItems is only updated after the copy because this wrap must use the old
                // size.
                int id = _lastItem - 1;
                if (id < 0) id = _maxItems - 1;
                
                for (int i = 0; i < _listLength; i++)
                {
                    items[oldItem] = _items[id];
                    if (--oldItem < 0)
                    {
                        break;
                    }

                    if (--id < 0)
                        id = _maxItems - 1;
                }
                
                _maxItems = value;
                
                // The oldest kept event sits at oldItem + 1. With the example above, _firstItem is
                // 5 and _listLength is 10 - 5 = 5; a full copy leaves oldItem at -1, so _firstItem
                // is 0 and _listLength equals the limit.
                _firstItem = (oldItem + 1) % _maxItems;
                // The copied events run up to the last slot, so the next append wraps to slot 0,
                // which is also the oldest slot when the buffer is full.
                _lastItem = 0;
                _listLength = _maxItems - (oldItem + 1);
                
                _items = items;

                // The range is recomputed first so that Maximum reflects the new length. Setting
                // Value to Maximum then goes to the bottom, with SetScrollPos clamping the offset
                // to _maxScrollPos.
                SetScrollBar();
                
                _blockScrollRedraw = true;
                
                _selectedItemId = -1;
                
                _scrollbar.Value = _scrollbar.Maximum;
                
                _blockScrollRedraw = false;
                
                Invalidate(_clientArea);
            }
        }

        [Browsable(false)]
        public ConfigurableFilter Filters { get; }

        [DefaultValue(true)]
        [Category("Logging")]
        [Description("Запрет прокрутки на число пикселей, не кратное высоте строки.")]
        public bool IntegralScroll
        {
            get { return _integralScroll; }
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
            get { return _showToolTips; }
            set
            {
                if (_showToolTips == value)
                {
                    return;
                }

                // Turning tooltips off hides any visible one; while off, OnMouseMove shows none.
                if (!value)
                {
                    if (_toolTippedItem != null)
                    {
                        _itemToolTip.Hide(this);
                        _toolTippedItem = null;
                    }
                    if (_exceptionTipVisible)
                    {
                        _exceptionTip.Hide(this);
                        _exceptionTipVisible = false;
                    }
                }

                _showToolTips = value;
            }
        }

        [DefaultValue(Int32.MaxValue)]
        [Category("Logging")]
        [Description("Время отображения всплывающий подсказки, мс.")]
        public int ToolTipDuration { get; set; }

        [Category("Logging")]
        [DefaultValue(DEFAULT_ITEM_FORMAT)]
        [Description("Формат строки лога. 0 - TimeStamp, 1 - Message, 2 - Exception, 3 - LoggerName.")]
        public string ItemFormatString
        {
            get { return _textFormat; }
            set
            {
                _textFormat = value;
                // Only the rows are repainted; the text is formatted again in DrawItem.
                Invalidate(_clientArea);
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool EnableUpdates
        {
            get { return _enableUpdates; }
            set
            {
                if (_enableUpdates != value)
                {
                    // Re-enabling reloads the list from the appender's storage, so events dropped
                    // while updates were off come back. The reload runs before the flag changes
                    // and only if the appender has storage.
                    if (value && _appender != null && _appender.HasStorage)
                    {
                        DoFilterAll();
                    }
                    _enableUpdates = value;
                }
            }
        }

        /// <summary>
        /// Overridden so the designer default matches SystemColors.Window, which the constructor
        /// sets.
        /// </summary>
        [DefaultValue(typeof(Color), "Window")]
        public override Color BackColor
        {
            get { return base.BackColor; }
            set { base.BackColor = value; }
        }
        #endregion

        #region HELPERS
        /// <summary>
        /// Item 0, copy, is enabled or disabled by OnMouseDown before each showing; the strip uses
        /// the control's localization scope.
        /// </summary>
        private ContextMenuStrip CreateContextMenu()
        {
            var strip = new ContextMenuStrip
            {
                Items = 
                { 
                    new ToolStripMenuItem("%CopyToClipboard%", Properties.Resources.copy, OnCopyToClipboardClick), 
                    new ToolStripSeparator(), 
                    new ToolStripMenuItem("%SetupFilter%", Properties.Resources.filter.ToBitmap(), OnSetupFilterClick)
                }
            };
            strip.Localize(LocalizationScope);
            return strip;
        }

        private void OnCopyToClipboardClick(object sender, EventArgs e)
        {
            // Does nothing without a selection, and quietly returns if the lookup throws.
            if (_selectedItemId == -1)
                return;
            
            LogEvent item;
            try
            {
                item = GetItemByIndex(_selectedItemId);
            }
            catch
            {
                return;
            }

            // Copies the same formatted text the row shows.
            Clipboard.SetText(GetItemText(item));
        }

        private void OnSetupFilterClick(object sender, EventArgs e)
        {
            Filters.ShowSetupForm(this);
        }

        // item - to verify this is cached item
        private Size GetItemSize(LogEvent item)
        {
            // OnMouseMove asks for the same row on every move, so only a different event is
            // measured again. The row height is added to the width to account for the icon column
            // when this size is compared with the client width.
            if (!ReferenceEquals(item, _cachedSizeItem))
            {
                _cachedSize = TextRenderer.MeasureText(
                        GetItemText(item),
                        Font,
                        Size.Empty,
                        TextFormatFlags.NoPrefix |
                        TextFormatFlags.VerticalCenter
                            | TextFormatFlags.PreserveGraphicsClipping);

                _cachedSize.Width += _itemHeight;
                _cachedSizeItem = item;
            }
            return _cachedSize;
        }

        #endregion

        #region METHODS

        /// <summary>
        /// Функциональный аналог Clear(). Фильтрует все записи старше текущего момента.
        /// </summary>
        public void Clear()
        {
            // With an empty list there is no newest event and the filter is left alone.
            if (_listLength == 0)
            {
                return;
            }

            // The newest shown event is at logical index _listLength - 1; the filter's MinDate is
            // set one tick past its timestamp.
            var last = GetItemByIndex(_listLength - 1);
            Filters.MinDate = new DateTime(last.TimeStamp.Ticks + 1);
        }

        /// <summary>
        /// Отменяет действие метода <see cref="Clear"/>
        /// </summary>
        public void UndoClear()
        {
            // Resets the lower date bound that Clear set.
            Filters.MinDate = DateTime.MinValue;
        }

        /// <summary>
        /// A null style removes the level's entry, so its rows fall back to ITEM_DEFAULT_STYLE. The
        /// change shows on rows drawn afterwards, since nothing is invalidated here.
        /// </summary>
        public void SetStyle(Level level, LogItemStyle style)
        {
            Verify.Argument.IsNotNull(level, "level");
            if (style == null)
            {
                _styleTable.Remove(level);
                return;
            }
            _styleTable[level] = style;
        }

        /// <summary>
        /// Refills the table with the six static styles shared by all LogView instances.
        /// </summary>
        public void ResetStyles()
        {
            _styleTable.Clear();
            _styleTable.Add(Level.Fatal, ITEM_FATAL_STYLE);
            _styleTable.Add(Level.Error, ITEM_ERROR_STYLE);
            _styleTable.Add(Level.Warn, ITEM_WARNING_STYLE);
            _styleTable.Add(Level.Info, ITEM_INFO_STYLE);
            _styleTable.Add(Level.Debug, ITEM_DEBUG_STYLE);
            _styleTable.Add(Level.Trace, ITEM_TRACE_STYLE);
        }

        /// <summary>
        /// Прокручивает клиентскую область по вертикали.
        /// </summary>
        /// <param name="dy">Сколько пикселей прокрутить.</param>
        private void ScrollY(int dy)
        {
            // Does nothing before the handle exists. The client area is passed as both scroll and
            // clip rectangle, so the scrollbar strip is not touched, and the INVALIDATE flag makes
            // Windows invalidate the uncovered strip so OnPaint draws only the newly exposed rows.
            // A positive dy moves the content down.
            if (IsHandleCreated)
            {
                IntPtr ptr = Handle;
                if (ptr != IntPtr.Zero)
                {
                    RECT clientRect;
                    clientRect.Left = _clientArea.Left;
                    clientRect.Top = _clientArea.Top;
                    clientRect.Right = _clientArea.Right;
                    clientRect.Bottom = _clientArea.Bottom;
                    User32.ScrollWindowEx(ptr, 0, dy, ref clientRect, ref clientRect,
                                          IntPtr.Zero, IntPtr.Zero, ScrollWindowFlags.INVALIDATE);
                }
            }
        }

        private void SetAppender(LogViewAppender appender)
        {
            // Setting the same appender does nothing; otherwise the old one is unsubscribed first
            // so it no longer calls into this control.
            if (!ReferenceEquals(appender, _appender))
            {
                if (_appender != null)
                {
                    _appender.RecordAdded -= OnRecordAdded;
                }
                _appender = appender;
                if (_appender != null)
                {
                    // The reload and the subscription happen under the appender's SyncRoot, in the
                    // same way as in the constructor.
                    lock (_appender.SyncRoot)
                    {
                        DoFilterAll();
                        _appender.RecordAdded += OnRecordAdded;
                    }
                }
                else
                {
                    // Without an appender, DoFilterAll just empties the list.
                    DoFilterAll();
                }
            }
        }

        private void SetAppender(string name)
        {
            if (name == _appenderName)
            {
                return;
            }

            // The name is stored even when no appender matches, in which case the current appender
            // stays.
            _appenderName = name;
            foreach (var appender in LoggerManager.GetRepository().GetAppenders<LogViewAppender>())
            {
                var app = appender;
                // An empty name or "root" takes the first LogViewAppender; any other name needs an
                // ordinal match with the appender's Name.
                if (String.IsNullOrEmpty(_appenderName) ||
                    _appenderName.Equals("root", StringComparison.Ordinal) ||
                    (!String.IsNullOrEmpty(_appenderName) &&
                     _appenderName.Equals(appender.Name, StringComparison.Ordinal) &&
                     app.Name.Equals(_appenderName, StringComparison.Ordinal)))
                {
                    SetAppender(app);
                    break;
                }
            }
        }

        private LogEvent GetItemByIndex(int index)
        {
            // Turns a logical index into an array slot. Example: _maxItems 1000 and _firstItem 995
            // put index 7 in slot 2. The C# remainder keeps the sign, so index -1 with _firstItem
            // 0 gives -1, and that case returns null.
            int id = (_firstItem + index) % _maxItems;
            return id >= 0 ? _items[id] : null;
        }

        private void LoadItemsFromAppender()
        {
            // FillList gets the buffer and the filter predicate; its return value is taken as the
            // slot of the first filled entry, with the entries running from there to the end of
            // the array. Example: 1000 slots and a return of 990 give 10 events in slots 990..999,
            // with _lastItem 0. A return of the array length or more means no events.
            _firstItem = _appender.FillList(_items, FilterEvent);
            if (_firstItem >= _items.Length)
            {
                _firstItem = 0;
                _lastItem = 0;
                _listLength = 0;
                return;
            }
            _lastItem = 0;
            _listLength = _items.Length - _firstItem;
        }

        private bool FilterEvent(LogEvent logEvent)
        {
            return FilterEvent(Filters, logEvent);
        }

        /// <summary>
        /// Walks the filter chain: Allow accepts, Deny rejects, Neutral asks the next filter, and
        /// reaching the end of the chain accepts.
        /// </summary>
        private static bool FilterEvent(IFilter filter, LogEvent logEvent)
        {
            if (filter == null)
            {
                return true;
            }
            switch (filter.Filter(logEvent))
            {
                case FilterResult.Allow:
                    return true;
                case FilterResult.Deny:
                    return false;
                default:// FilterResult.Neutral
                    return FilterEvent(filter.Next, logEvent);
            }
        }

        private void OnRecordAdded(object sender, LoggingEventArgs e)
        {
            // The record may arrive on a logging thread; BeginInvoke queues AppendSync on the UI
            // thread without making the logger wait.
            if (InvokeRequired)
            {
                BeginInvoke(new Action<LogViewAppender, LogEvent>(AppendSync), (LogViewAppender)sender, e.LogEvent);
            }
            else
            {
                AppendSync((LogViewAppender)sender, e.LogEvent);
            }
        }

        private void OnFilterChanged(object sender, EventArgs e)
        {
            DoFilterAll();
        }

        /// <summary>
        /// Empties every slot and the selection, reloads from the appender if there is one,
        /// recomputes the range and jumps to the bottom. Pixel scrolling is blocked during the jump
        /// because the whole area is invalidated afterwards.
        /// </summary>
        private void DoFilterAll()
        {
            // очистим кеш
            Array.Clear(_items, 0, _items.Length);
            _selectedItemId = -1;
            
            if (_appender != null)
            {
                LoadItemsFromAppender();
            }
            
            _blockScrollRedraw = true;
            
            SetScrollBar();

            _scrollbar.Value = _maxScrollPos;
            _blockScrollRedraw = false;

            Invalidate(_clientArea);
        }

        private void AppendSync(LogViewAppender source, LogEvent item)
        {
            if (!_enableUpdates)
            {
                return;
            }

            // A queued call can arrive after the appender has changed, so events from any other
            // source are dropped.
            if (!ReferenceEquals(_appender, source))
            {
                return;
            }

            if (!FilterEvent(item))
            {
                return;
            }

            bool pushUp = false;
            // Checked before appending, so the view follows new events only when the user was
            // already at the bottom.
            bool atEnd = _scrollPos == _maxScrollPos;

            // When the buffer is full this slot holds the oldest event, which is overwritten.
            _items[_lastItem] = item;
            
            _lastItem = (_lastItem + 1) % _maxItems;
            
            ++_listLength;
            // Example of the overflow: _maxItems 1000, full, _firstItem and _lastItem both 3. The
            // new event goes into slot 3, _lastItem becomes 4, the oldest event is now in slot 4,
            // and the length stays 1000. A selected oldest row falls to -1, which clears the
            // selection.
            if (_listLength > _maxItems)
            {
                pushUp = true;
                if (_selectedItemId >= 0)
                {
                    --_selectedItemId;
                }
                _firstItem = (_firstItem + 1) % _maxItems;
                _listLength = _maxItems;
            }
            else
            {
                // The range only grows when the length grew; when the buffer is full it is
                // unchanged.
                SetScrollBar();
            }

            if (pushUp)
            {
                int shift = -ItemHeight;
                if (!atEnd)
                {
                    // Example with row height 17: at offset 170, dv is 153 and the shift is -17 +
                    // 17 = 0, so the same events stay on screen. At offset 0, dv stays 0 and the
                    // shift is -17, so the rows slide up as the top one drops.
                    int dv = _scrollPos - ItemHeight;
                    if (dv < 0)
                    {
                        dv = 0;
                    }
                    _blockScrollRedraw = true;
                    _scrollbar.Value = dv;
                    _blockScrollRedraw = false;
                    shift += _scrollPos - dv;
                    _scrollPos = dv;
                }
                // The dropped row moves the content up by one row, less the distance the position
                // moved up, so the pixels are shifted instead of redrawing the whole area.
                if (shift != 0)
                {
                    ScrollY(shift);
                }
            }
            else if (atEnd)
            {
                // Not full and at the bottom: moving to the new bottom goes through OnValueChanged
                // and SetScrollPos, which scrolls the pixels.
                _scrollbar.Value = _maxScrollPos;
            }

            // Repaints the newest event's row wherever it now sits.
            this.Invalidate(GetItemRectangle(_listLength - 1));
        }

        private int GetItemY(int itemId)
        {
            return itemId * _itemHeight - _scrollPos;
        }

        /// <summary>
        /// The row comes from the content y. Example: y 40, offset 17 and height 17 give (40 + 17)
        /// / 17 = 3. The exception strip is reported only when that event has an exception;
        /// otherwise the right edge counts as TextArea.
        /// </summary>
        private HitTestResult HitTest(int x, int y)
        {
            int item = (y + _scrollPos) / _itemHeight;
            
            if (item >= 0 && item < _listLength)
            {
                if (x < ICON_SIZE + 2)
                {
                    return new HitTestResult(item, HitElement.ItemIcon);
                }
                if (x > _clientArea.Right - ICON_SIZE - 2)
                {
                    var logEvent = GetItemByIndex(item);
                    if (logEvent.Exception != null)
                    {
                        return new HitTestResult(item, HitElement.ExceptionIcon);
                    }
                }
                return new HitTestResult(item, HitElement.TextArea);
            }

            return new HitTestResult(-1, HitElement.Blank);
        }

        /// <summary>
        /// Прокручивает список, чтобы строка стала видимой.
        /// </summary>
        /// <param name="itemId">Индекс строки.</param>
        private void EnsureVisible(int itemId)
        {
            if (itemId < 0) return;
            // A row above the view is scrolled to its top; a row whose bottom reaches the view
            // bottom is scrolled so its bottom lines up with the area bottom. Example: row 10,
            // height 17 and a 100-pixel area give bottom 187 and offset 87. Both cases are clamped
            // to 0.._maxScrollPos.
            int top = itemId * _itemHeight;
            int bottom = top + _itemHeight;

            if (top < _scrollPos)
            {
                if (top < 0)
                {
                    top = 0;
                }
                else if (top > _maxScrollPos)
                {
                    top = _maxScrollPos;
                }
                _scrollbar.Value = top;
            }
            else if (bottom >= _scrollPos + _clientArea.Height)
            {
                int dv = bottom - _clientArea.Height;
                if (dv < 0)
                {
                    dv = 0;
                }
                else if (dv > _maxScrollPos)
                {
                    dv = _maxScrollPos;
                }
                _scrollbar.Value = dv;
            }
        }

        private LogItemStyle GetItemStyle(LogEvent @event)
        {
            LogItemStyle style;
            // Levels without an entry use the default style.
            if (!_styleTable.TryGetValue(@event.Level, out style))
            {
                style = ITEM_DEFAULT_STYLE;
            }
            return style;
        }

        private void DrawItem(int itemIndex, Graphics gx, int y)
        {
            var logEvent = GetItemByIndex(itemIndex);
            var style = GetItemStyle(logEvent);

            try
            {
                // The selected row uses the system highlight brush; drawing errors are ignored so
                // one failing row does not stop the rest of the paint.
                gx.FillRectangle(
                    itemIndex == _selectedItemId
                        ? SystemBrushes.Highlight
                        : style.BackBrush,
                    0, y, _clientArea.Width, _itemHeight);
            }
            catch
            {
            }

            // Centers the 16-pixel icon vertically. A 17-pixel row gives dy 0, and then dx falls
            // back to 1 pixel; a 24-pixel row gives 4.
            int dy = (_itemHeight - ICON_SIZE) >> 1;
            if (style.Icon != null)
            {
                try
                {
                    int dx = dy == 0 ? 1 : dy;
                    gx.DrawImage(style.Icon,
                                 new Rectangle(
                                     new Point(dx, y + dy),
                                     SystemInformation.SmallIconSize));

                }
                catch
                {
                }
            }

            // The text box starts after the icon column at x = _itemHeight and is this wide, so it
            // ends at the right edge, or one row-height earlier when the exception icon takes that
            // place.
            int right = _clientArea.Width - _itemHeight;
            if (logEvent.Exception != null)
            {
                right -= _itemHeight;

                try
                {
                    gx.DrawImage(ICON_EXCEPTION, new Rectangle(
                        new Point(_clientArea.Width - _itemHeight, y + dy),
                        SystemInformation.SmallIconSize));
                }
                catch
                {
                }
            }

            try
            {
                TextRenderer.DrawText(
                    gx,
                    GetItemText(logEvent),
                    Font,
                    new Rectangle(_itemHeight, y, right, _itemHeight),
                    itemIndex == _selectedItemId
                        ? SystemColors.HighlightText
                        : style.TextColor,
                    itemIndex == _selectedItemId
                        ? SystemColors.Highlight
                        : style.BackColor,
                    TEXT_FORMAT_FLAGS);
            }
            catch
            {
            }
        }

        private void OnToolTipPopup(object sender, PopupEventArgs e)
        {
            _toolTipSize = e.ToolTipSize;
        }

        private string GetItemText(LogEvent logEvent)
        {
            // Formatted with the invariant culture so timestamps look the same on every system
            // locale.
            return String.Format(System.Globalization.CultureInfo.InvariantCulture, _textFormat,
                                 logEvent.TimeStamp, logEvent.Message, logEvent.Exception, logEvent.LoggerName);
        }

        private void SetScrollBar()
        {
            // ClientRectangle and the scrollbar size are only used once the handle exists; resizes
            // before that are picked up by later calls.
            if (!IsHandleCreated)
            {
                return;
            }
            
            _clientArea = ClientRectangle;
            _clientArea.Width -= _scrollbar.Width;

            // Example: 25 rows of 17 pixels in a 100-pixel area give 425 - 100 = 325.
            _maxScrollPos = _listLength * ItemHeight - _clientArea.Height;
            
            if (_maxScrollPos < 0)
                _maxScrollPos = 0;
            
            // Rounds up to a whole row: 325 % 17 is 2, so the limit becomes 325 - 2 + 17 = 340,
            // and the last row can fully show.
            int dv = _maxScrollPos%ItemHeight;
            if (dv != 0)
            {
                _maxScrollPos -= dv;
                _maxScrollPos += ItemHeight;
            }

            // Whole rows per page, at least one: 100 - 100 % 17 = 85.
            int page = _clientArea.Height - _clientArea.Height%ItemHeight;
            if (page < ItemHeight)
            {
                page = ItemHeight;
            }

            if (_scrollbar.IsHandleCreated)
            {
                _scrollbar.SmallChange = _itemHeight;
                _scrollbar.LargeChange = page;
                // A scrollbar's Value can be dragged at most to Maximum - LargeChange + 1, here
                // 425 - 85 + 1 = 341; OnValueChanged and SetScrollPos bring that back to 340.
                _scrollbar.Maximum = _maxScrollPos + page;
                // Disabled when every row fits in the area.
                _scrollbar.Enabled = _maxScrollPos != 0;
            }
        }

        private void InvalidateSafe(Rectangle rect)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(() => Invalidate(rect)));
            }
            else
            {
                Invalidate(rect);
            }
        }

        private Rectangle GetItemRectangle(int itemIndex)
        {
            // The rectangle may lie outside the visible area; Invalidate limits it to the control.
            int y = itemIndex*_itemHeight - _scrollPos + _clientArea.Y;
            int x = _clientArea.X;
            int width = _clientArea.Width;
            int height = ItemHeight;
            return new Rectangle(x, y, width, height);
        }

        private bool IsVisible(int itemId)
        {
            int y = itemId * _itemHeight - _scrollPos;
            return (y < _clientArea.Height) && ((y + _itemHeight) > 0);
        }

        private void OnScroll(object sender, ScrollEventArgs e)
        {
            // Snaps the dragged position to a whole row before applying it.
            int newPos = e.NewValue;

            if (_integralScroll)
            {
                newPos -= (newPos % _itemHeight);
            }

            SetScrollPos(newPos);
        }

        private void OnValueChanged(object sender, EventArgs e)
        {
            int newPos = _scrollbar.Value;
            if (_integralScroll)
            {
                // позиция скролла всегда кратна высоте строки
                newPos -= (newPos % _itemHeight);
            }
            SetScrollPos(newPos);
        }

        private void SetScrollPos(int val)
        {
            // Clamps to 0.._maxScrollPos; dy is old minus new, so scrolling down gives a negative
            // dy that moves the pixels up.
            if (val < 0)
            {
                val = 0;
            }
            else if (val > _maxScrollPos)
            {
                val = _maxScrollPos;
            }
            int dy = _scrollPos - val;
            if (dy != 0 && !_blockScrollRedraw)
            {
                ScrollY(dy);
            }
            _scrollPos = val;
        }

        private void HandleExceptionIconClick(LogEvent item)
        {
            // Subscribers replace the built-in ExceptionForm, which is shown owned by the
            // top-level control.
            var handler = Events[ExceptionIconClickEvent] as EventHandler<ExceptionIconClickEventArgs>;
            if (handler != null)
            {
                handler(this, new ExceptionIconClickEventArgs(item));
            }
            else
            {
                var ef = new ExceptionForm(item);
                ef.Show(TopLevelControl);
            }
        }
        #endregion

        #region OVERRIDES
        protected override void OnPreviewKeyDown(PreviewKeyDownEventArgs e)
        {
            // Marks every key as an input key so arrows and paging keys reach this control instead
            // of moving the focus.
            e.IsInputKey = true;

            switch (e.KeyCode)
            {
                case Keys.Home:
                    _scrollbar.Value = 0;
                    break;

                case Keys.End:
                    // In integral mode the Maximum is set and SetScrollPos clamps it; otherwise
                    // the last offset is set directly.
                    _scrollbar.Value = _integralScroll ? _scrollbar.Maximum : _maxScrollPos;
                    break;

                case Keys.Prior:
                    // Page up moves by the client height in pixels; OnValueChanged snaps the
                    // result in integral mode.
                    int npos = _scrollPos - _clientArea.Height;
                    if (npos < 0)
                    {
                        npos = 0;
                    }
                    _scrollbar.Value = npos;
                    break;

                case Keys.Next:
                    npos = _scrollPos + _clientArea.Height;
                    if (npos > _maxScrollPos)
                    {
                        npos = _maxScrollPos;
                    }
                    _scrollbar.Value = npos;
                    break;

                case Keys.Up:
                    // With no selection, Up selects the newest row; at row 0 the decrement gives
                    // -1, which is reset to 0. An empty list leaves -1.
                    int oldSelectedId = _selectedItemId;
                    if (_selectedItemId == -1)
                    {
                        _selectedItemId = _listLength - 1;
                    }
                    else if (--_selectedItemId == -1 && _listLength != 0)
                    {
                        _selectedItemId = 0;
                    }
                    
                    if (_selectedItemId != -1)
                    {
                        EnsureVisible(_selectedItemId);
                        if (oldSelectedId != _selectedItemId)
                        {
                            if (oldSelectedId != -1)
                                Invalidate(GetItemRectangle(oldSelectedId));
                            Invalidate(GetItemRectangle(_selectedItemId));
                        }
                    }
                    break;

                case Keys.Down:
                    // With no selection, Down selects the first row if there is one; past the end
                    // it stays on the last row.
                    oldSelectedId = _selectedItemId;
                    if (_selectedItemId == -1)
                    {
                        _selectedItemId = _listLength == 0 ? -1 : 0;
                    }
                    else if (++_selectedItemId >= _listLength)
                    {
                        _selectedItemId = _listLength - 1;
                    }
                    if (_selectedItemId != -1)
                    {
                        EnsureVisible(_selectedItemId);
                        if (oldSelectedId != -1)
                            Invalidate(GetItemRectangle(oldSelectedId));
                        Invalidate(GetItemRectangle(_selectedItemId));
                    }
                    break;
            }
            base.OnPreviewKeyDown(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            // Leaving the control hides both tooltips and resets their state.
            if (_exceptionTipVisible)
            {
                _exceptionTip.Hide(this);
                _exceptionTipVisible = false;
            }
            if (_toolTippedItem != null)
            {
                _toolTippedItem = null;
                _itemToolTip.Hide(this);
            }

            base.OnMouseLeave(e);
        }

        /// <summary>
        /// Fatal and Error map to the error icon, Warn to the warning icon, and every other level
        /// to the info icon.
        /// </summary>
        private static ToolTipIcon EventLevelToToolTipIcon(Level level)
        {
            if (level == Level.Fatal)
                return ToolTipIcon.Error;
            if (level == Level.Error)
                return ToolTipIcon.Error;
            if (level == Level.Warn)
                return ToolTipIcon.Warning;
            if (level == Level.Debug)
                return ToolTipIcon.Info;
            if (level == Level.Info)
                return ToolTipIcon.Info;
            return ToolTipIcon.Info;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (_showToolTips)
            {
                var ht = HitTest(e.X, e.Y);

                if (ht.Element == HitElement.ExceptionIcon)
                {
                    if (!_exceptionTipVisible)
                    {
                        var item = GetItemByIndex(ht.ItemId);
                        // The title is the exception type name and the body its message, 16 pixels
                        // from the cursor.
                        _exceptionTip.ToolTipTitle = item.Exception.GetType().Name;
                        _exceptionTip.Show(item.Exception.Message, this, e.X + 16, e.Y + 16);
                        _exceptionTipVisible = true;
                    }
                    if (_toolTippedItem != null)
                    {
                        _itemToolTip.Hide(this);
                        _toolTippedItem = null;
                    }
                }
                else
                {
                    if (_exceptionTipVisible)
                    {
                        _exceptionTip.Hide(this);
                        _exceptionTipVisible = false;
                    }

                    if (ht.Element == HitElement.ItemIcon ||
                        ht.Element == HitElement.TextArea)
                    {
                        var item = GetItemByIndex(ht.ItemId);
                        var size = GetItemSize(item);

                        // The text tooltip only appears when the measured row text, icon column
                        // included, is wider than the area or taller than a row, which means the
                        // row is clipped.
                        if (size.Width > _clientArea.Width || size.Height > _itemHeight)
                        {
                            if (!ReferenceEquals(item, _toolTippedItem))
                            {
                                _itemToolTip.ToolTipIcon = EventLevelToToolTipIcon(item.Level);
                                _itemToolTip.ToolTipTitle = item.Level.ToString();
                                int x = 5;
                                // Placed 5 pixels below the row. If its bottom would pass the
                                // screen's working area, it is shown again 5 pixels above the row
                                // using the recorded size.
                                int y = GetItemY(ht.ItemId) + _itemHeight + 5;

                                // the starting point of the ToolTip text is offset from the upper left
                                // corner by 5 pixels in both the x and y directions.
                                _itemToolTip.Show(String.Format("{0}", item.Message), this, x, y, ToolTipDuration);

                                var scr = Screen.FromControl(this);
                                if ((PointToScreen(new Point(0, 0)).Y + y + _toolTipSize.Height) > scr.WorkingArea.Bottom)
                                {
                                    y = GetItemY(ht.ItemId) - 5 - _toolTipSize.Height;
                                    _itemToolTip.Show(String.Format("{0}", item.Message), this, x, y, ToolTipDuration);
                                }

                                _toolTippedItem = item;
                            }
                        }
                        else if (_toolTippedItem != null)
                        {
                            _toolTippedItem = null;
                            _itemToolTip.Hide(this);
                        }
                    }
                    else
                    {
                        if (_toolTippedItem != null)
                        {
                            _itemToolTip.Hide(this);
                            _toolTippedItem = null;
                        }
                    }
                }
            }

            base.OnMouseMove(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            var ht = HitTest(e.X, e.Y);

            // установим HIGHLIGHT
            if (e.Button == MouseButtons.Left || e.Button == MouseButtons.Right)
            {
                // A left or right click selects the row under the cursor; a click on blank space
                // sets -1, which clears the selection.
                var oldSelectedItemId = _selectedItemId;
                _selectedItemId = ht.ItemId;

                if (oldSelectedItemId != _selectedItemId)
                {
                    EnsureVisible(_selectedItemId);
                    if (oldSelectedItemId != -1)
                        Invalidate(GetItemRectangle(oldSelectedItemId));
                    if (_selectedItemId != -1)
                        Invalidate(GetItemRectangle(_selectedItemId));
                }
            }

            base.OnMouseDown(e);
            Focus();

            if (ht.Element == HitElement.ExceptionIcon)
            {
                if (e.Button == MouseButtons.Left)
                {
                    // _selectedItemId was just set from this hit test, so it is the clicked row.
                    var logEvent = GetItemByIndex(_selectedItemId);
                    HandleExceptionIconClick(logEvent);
                }
            }
            
            if (e.Button == MouseButtons.Right)
            {
                // Copy is only available when a row is selected.
                _contextMenu.Items[0].Enabled = _selectedItemId != -1 ? true : false;
                _contextMenu.Show(this, e.X, e.Y);
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Read before SetScrollBar changes the limit, so a view at the bottom stays at the
            // bottom after the resize.
            bool yend = _scrollPos == _maxScrollPos;
            
            SetScrollBar();

            if (yend || _scrollPos > _maxScrollPos)
            {
                _scrollPos = _maxScrollPos;
                // The constructor sets Size before _scrollbar exists, which raises Resize, hence
                // the null check.
                if (_scrollbar != null && _scrollbar.IsHandleCreated)
                {
                    _blockScrollRedraw = true;
                    _scrollbar.Value = _scrollPos;
                    _blockScrollRedraw = false;
                }
            }
        }

        private void OnScrollbarHandleCreated(object sender, EventArgs e)
        {
            _scrollbar.HandleCreated -= OnScrollbarHandleCreated;
            SetScrollBar();
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            // A setting of -1 scrolls a page of rows per notch. Example: 3 lines, Delta 120 and a
            // scroll delta of 120 give 3 * -120 / 120 = -3, three rows up.
            int dy = SystemInformation.MouseWheelScrollLines;
            if (dy == -1)
            {
                dy = -Math.Sign(e.Delta)* (_clientArea.Height/_itemHeight);
                if (dy == 0)
                {
                    dy = -Math.Sign(e.Delta);
                }
            }
            else
            {
                dy *= -e.Delta;
                dy /= SystemInformation.MouseWheelScrollDelta;
            }
            int npos = _scrollPos + dy*_itemHeight;
            if (npos < 0)
            {
                npos = 0;
            }
            else if (npos > _maxScrollPos)
            {
                npos = _maxScrollPos;
            }
            _scrollbar.Value = npos;
            
            base.OnMouseWheel(e);
        }

        /// <summary>
        /// Left empty because OnPaint fills the background itself, as the Opaque style expects.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.SmoothingMode = SmoothingMode.HighSpeed;
            // Filling the clip rectangle first leaves the area below the last row in BackColor.
            PaintBackground(e);

            PaintClientArea(e);
        }

        private void PaintBackground(PaintEventArgs e)
        {
            using (var brush = new SolidBrush(BackColor))
            {
                e.Graphics.FillRectangle(brush, e.ClipRectangle);
            }
        }

        private void PaintClientArea(PaintEventArgs e)
        {
            int bottom = e.ClipRectangle.Bottom;
            
            // Finds the first row touching the clip top. Example: offset 34, clip top 10 and
            // height 17 give row 44 / 17 = 2 at y = 0.
            int itemId = (_scrollPos + e.ClipRectangle.Top - _clientArea.Top) / ItemHeight;
            
            int y = itemId*ItemHeight - _scrollPos + _clientArea.Top;

            while (y <= bottom)
            {
                if (itemId >= _listLength)
                    break;

                DrawItem(itemId++, e.Graphics, y);
                y += _itemHeight;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Unsubscribing keeps the appender from holding and calling into a disposed
                // control.
                if (_appender != null)
                {
                    _appender.RecordAdded -= OnRecordAdded;
                    _appender = null;
                }
                if (_contextMenu != null)
                {
                    _contextMenu.Dispose();
                }
                // Clears the table without disposing the styles, which are static and shared.
                _styleTable.Clear();
            }

            base.Dispose(disposing);
        }
        #endregion
    }
}
