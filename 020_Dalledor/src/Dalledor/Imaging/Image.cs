/*
 * Image is a Windows Forms control that shows an IImageMatrix through a replaceable renderer
 * object (GDI or GDI+) and keeps the geometry used for drawing in step with the matrix and the
 * control. Setting a matrix goes through SetMatrix and InternalSetMatrix. These reset the matrix
 * rectangle to the full matrix, subscribe to the matrix's SizeChanged, and call UpdateViewRect,
 * which uses SizeMode to place the image in the client area. Every change to the matrix or view
 * rectangle is pushed into CoordConverter, so coordinate conversion matches what is shown. The
 * renderer instance is created lazily on the first paint, or when Renderer changes, and is
 * disposed when it is replaced or the control is disposed. Appearance settings such as footer,
 * text alignment and smoothing raise their own events and repaint the control.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

using Dalledor;
using Dalledor.Diagnostics.Logs;
using Dalledor.Imaging.Design;
using Dalledor.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using Dalledor.Verify;

namespace Dalledor.Imaging
{
	/// <summary>
	/// Контрол изображения, поддерживает различные методы отрисовки.
	/// </summary>
	[Designer(typeof(ImageDesigner)), DesignerCategory("")]
	public class Image : Control
	{
		/// <summary>
		/// One logger is shared by every instance. It records renderer disposal failures at Warn,
		/// failures to create a renderer at Error, and exceptions thrown inside the renderer's
		/// paint methods at Debug.
		/// </summary>
		private static readonly ILog Log = LogManager.GetLog(typeof(Image));

		#region Constants

		/// <summary>
		/// Размер контрола по умолчанию.
		/// </summary>
		protected override Size DefaultSize { get { return new Size(384, 288); } }

		/// <summary>Цвет фона по умолчанию.</summary>
		public static Color DefaultBackColor { get { return Color.Black; } }

		/// <summary>Режим ввода с IME для контрола по умолчанию.</summary>
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		protected override ImeMode DefaultImeMode { get { return ImeMode.Disable; } }

		#endregion

		// Cached size used to move anchored text labels on resize
		private Size _oldSize;

		/// <summary>
		/// Stays null until a matrix is assigned or the Matrix getter first reads it, which creates
		/// one of DefaultMatrixType.
		/// </summary>
		private IImageMatrix _matrix;
		private ImageSizeMode _sizeMode;
		private bool _smooth;

		// rendering
		private ImageRenderer _imageRendererType;
		/// <summary>
		/// Null until the first paint or a Renderer change calls SetRenderer; _imageRendererType
		/// only records which kind to build.
		/// </summary>
		private IImageRenderer _imageRenderer;
		/// <summary>
		/// Kept separately so SetRenderer can reapply the double-buffer styles whenever a GDI or
		/// GDI+ renderer is created.
		/// </summary>
		private bool _doubleBuffer;

		// rectangles
		private Rectangle _matrixRect, _viewRect;

		// footer
		private string _footerText;
		/// <summary>
		/// Null means "use the shared DefaultFooterFont"; the getter resolves this, so callers
		/// never see null.
		/// </summary>
		private Font _footerFont;
		/// <summary>
		/// A single lazily created font shared by all instances that have no FooterFont of their
		/// own.
		/// </summary>
		private static Font _defaultFooterFont;
		private Color _footerColor;
		/// <summary>
		/// _textAlignment backs TextAlign and _footerAlignment backs FooterTextAlign; the
		/// constructor sets them to Center and Far to match the DefaultValue attributes.
		/// </summary>
		private StringAlignment _textAlignment, _footerAlignment;

		#region Deprecated

		/// <summary>
		/// D3D renderer is no longer supported.
		/// </summary>
		[Obsolete("D3D renderer is no longer supported.")]
		public static bool CanUseD3D => false;

		#endregion

		/// <summary>
		/// Gets or sets a value indicating whether the FastDraw feature is
		/// enabled.
		/// </summary>
		[Category("Behavior"), DefaultValue(true)]
		public bool FastDraw { get; set; } = true;

		/// <summary>Конструктор.</summary>
		public Image()
		{
			// Opaque is cleared so WinForms still calls OnPaintBackground, which this control
			// passes to the renderer.
			SetStyle(ControlStyles.Opaque | ControlStyles.Selectable | ControlStyles.SupportsTransparentBackColor, false);
			// UserPaint with AllPaintingInWmPaint sends all drawing through OnPaint and
			// OnPaintBackground. ResizeRedraw repaints the control after every resize, because the
			// view rectangle depends on the client size.
			SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint |
				ControlStyles.CacheText, true);
			TabStop = false;

			// Set here so the runtime value matches DefaultValue(true); text, alignment, footer
			// and label changes repaint only while this is true.
			TextRedraw = true;

			// Only the renderer kind is recorded here. The renderer object is built on the first
			// paint, when the handle and double-buffer setting are known.
			_imageRendererType = ImageRenderer.GDIPlus;
			DefaultMatrixType = MatrixType.ColorMatrix;
			base.BackColor = DefaultBackColor;
			base.ForeColor = Color.Green;

			// The collection gets this control so it can call OnChangeTextLabelCollection back
			// when labels change.
			TextLabels = new TextLabelCollection(this);

			_sizeMode = ImageSizeMode.Normal;

			_footerColor = Color.DeepSkyBlue;
			_textAlignment = StringAlignment.Center;
			_footerAlignment = StringAlignment.Far;

			// The converter is filled each time _viewRect or _matrixRect changes; until then it
			// holds whatever its constructor sets.
			this.CoordConverter = new CoordConverter();
		}

		/// <summary>
		/// Берет рендерер определенного типа.
		/// </summary>
		protected virtual IImageRenderer GetRenderer(ImageRenderer renderer) {
			// Each call builds a new renderer bound to this control. D3D throws
			// NotSupportedException, and any other unknown value falls back to GDI+. The method is
			// virtual, so derived controls can supply other renderers.
			switch(renderer) {
				case ImageRenderer.GDI: return new GdiImageRenderer<Image>(this);
				case ImageRenderer.GDIPlus: return new GdiPlusImageRenderer<Image>(this);

				case ImageRenderer.D3D:
					throw new NotSupportedException();

				default: return new GdiPlusImageRenderer<Image>(this);
			}
		}

		/// <summary>
		/// Builds the new renderer first: if GetRenderer throws, the old renderer and
		/// _imageRendererType are left untouched and the exception reaches the caller.
		/// </summary>
		private void SetRenderer(ImageRenderer rendererType) {
			var renderer = GetRenderer(rendererType);

			switch(rendererType) {
				case ImageRenderer.GDI:
				case ImageRenderer.GDIPlus:
					// Applies the DoubleBuffer choice, which the DoubleBuffer setter alone leaves
					// unapplied before the first renderer exists if the type is D3D.
					SetStyle(ControlStyles.DoubleBuffer | ControlStyles.OptimizedDoubleBuffer, _doubleBuffer);
					break;

				case ImageRenderer.D3D:
					SetStyle(ControlStyles.DoubleBuffer | ControlStyles.OptimizedDoubleBuffer, false);
					break;
			}

			// The old renderer is disposed only after the new one exists. A failing Dispose is
			// logged and swallowed, so the swap still completes.
			var oldRenderer = _imageRenderer as IDisposable;
			if(oldRenderer != null) {
				try {
					oldRenderer.Dispose();
				} catch(Exception e) {
					Log.Warn(string.Format(CultureInfo.InvariantCulture, "Image: error disposing renderer '{0}'.", oldRenderer.GetType()),
						e);
				}
			}

			_imageRendererType = rendererType;
			_imageRenderer = renderer;
		}

		private void SetRenderer() {
			SetRenderer(_imageRendererType);
		}

		/// <summary>
		/// The renderer is disposed whether disposing is true or false, and the field is cleared so
		/// a later paint would build a new one instead of using a disposed object.
		/// </summary>
		protected override void Dispose(bool disposing) {
			var renderer = _imageRenderer as IDisposable;
			if(renderer != null) {
				try {
					renderer.Dispose();
				} catch(Exception e) {
					Log.Warn(string.Format(CultureInfo.InvariantCulture, "Image: error disposing renderer '{0}'.", renderer.GetType()),
						e);
				}
				_imageRenderer = null;
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Включает и выключает двойную буферизацию. Игнорируется при использовании D3D.
		/// </summary>
		/// <remarks>
		/// Эта опция позволяет избежать мерцания, к примеру, при перерисовке картинки
		/// на форме (без участия OnPaint)
		/// </remarks>
		[Category("Behavior"), DefaultValue(false)]
		public bool DoubleBuffer {
			// Toggling this changes the control styles at once for GDI and GDI+ renderer types;
			// SetRenderer applies the stored value again whenever a renderer is created.
			get => _doubleBuffer;
			set {
				if(_doubleBuffer != value) {
					_doubleBuffer = value;
					if(_imageRendererType != ImageRenderer.D3D) {
						SetStyle(ControlStyles.DoubleBuffer | ControlStyles.OptimizedDoubleBuffer, _doubleBuffer);
					}
				}
			}
		}

		/// <summary>
		/// Тип объекта матрицы, создаваемого по умолчанию - в операциях Load и Clear,
		/// а также в методах CreateDefaultMatrix (например при обращении к свойству Matrix, если оно не установлено).
		/// </summary>
		[Category("Behavior"), DefaultValue(MatrixType.ColorMatrix), Browsable(true),
		Description("Тип матрицы, создаваемой по умолчанию при выполнении операций Load и Clear, а также при обращении к свойству Matrix, если оно не было установлено.")]
		public MatrixType DefaultMatrixType { get; set; }

		/// <summary>
		/// Метод отрисовки контрола.
		/// </summary>
		[Category("Behavior"), DefaultValue(ImageRenderer.GDIPlus), Browsable(true),
		Description("Метод отрисовки контрола.")]
		public ImageRenderer Renderer {
			// On failure the setter wraps the error in NotSupportedException naming the requested
			// type, and the previous renderer stays active. It repaints only when the type
			// actually changed and the switch succeeded.
			get => _imageRendererType;
			set {
				if(_imageRendererType != value) {
					try {
						SetRenderer(value);
					} catch(Exception e) {
						throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture,
							"Image: renderer '{0}' is not supported.", value), e);
					}

					Invalidate();
				}
			}
		}

		/// <summary>
		/// Масштабирование изображения.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual Rectangle MatrixRect {
			// Reading Matrix here can create the default matrix if none is set yet.
			get => _matrixRect;
			set {
				if(_matrixRect != value) {
					// The requested rectangle is clipped to the matrix bounds; for a 100x100
					// matrix, (-10,-10,50,50) becomes (0,0,40,40). An area fully outside gives an
					// empty rectangle.
					var matrixRect = Rectangle.Intersect(value, new Rectangle(0, 0, Matrix.Width, Matrix.Height));

					_matrixRect = matrixRect;
					// CoordConverter is updated before UpdateViewRect, and again by the ViewRect
					// setter if the view rectangle changes, so both rectangles end up consistent.
					CoordConverter.Update(_viewRect, _matrixRect);

					UpdateViewRect();

					OnMatrixRectChanged(EventArgs.Empty);
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Возвращает прямоугольник, в который выведет картинка при показе в данный момент (учитывает SizeMode);
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Rectangle ViewRect {
			// Assigning it directly updates CoordConverter but not the layout; the next
			// UpdateViewRect, for example on resize or SizeMode change, recomputes and overwrites
			// it.
			get => _viewRect;
			set {
				if(_viewRect != value) {
					_viewRect = value;
					CoordConverter.Update(_viewRect, _matrixRect);
					OnViewRectChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets or sets the text associated with this control.
		/// </summary>
		/// <remarks>
		/// Changing the Text property raises the TextChanged event.
		/// Changing the Text property will cause a repaint if <see cref="TextRedraw"/> is true.
		/// </remarks>
		[Category("Appearance"), DefaultValue("")]
		public override string Text {
			// Assigning Text always raises TextChanged through the base class; the repaint happens
			// only when TextRedraw is true.
			get => base.Text;
			set {
				base.Text = value;
				if(TextRedraw) {
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets or sets the foreground color of the control.
		/// </summary>
		[DefaultValue(typeof(Color), "Green")]
		public override Color ForeColor {
			// Color.Empty is ignored, so the color can't be reset to "inherit from parent"; an
			// equal value also does nothing and raises no ForeColorChanged.
			get => base.ForeColor;
			set {
				if(value.IsEmpty || value.Equals(base.ForeColor)) {
					return;
				}

				base.ForeColor = value;
			}
		}

		/// <summary>
		/// Gets or sets the background color for the control.
		/// </summary>
		[DefaultValue(typeof(Color), "Black")]
		public override Color BackColor {
			get => base.BackColor;
			set => base.BackColor = value;
		}

		/// <summary>
		/// Задает режим вывода картинки
		/// </summary>
		[Category("Behavior"), DefaultValue(ImageSizeMode.Normal)]
		public ImageSizeMode SizeMode {
			// A change recomputes ViewRect before SizeModeChanged fires, so handlers already see
			// the new placement.
			get => _sizeMode;
			set {
				if(value != _sizeMode) {
					_sizeMode = value;
					UpdateViewRect();

					OnSizeModeChanged(EventArgs.Empty);

					Invalidate();
				}
			}
		}

		/// <summary>
		/// Контрол не участвует в переходе по клавише Tab.
		/// </summary>
		[DefaultValue(false), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public new bool TabStop {
			get => base.TabStop;
			set => base.TabStop = value;
		}

		#region Matrix, Coord conversion

		/// <summary>
		/// Матрица вывода.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Bindable(true)]
		public IImageMatrix Matrix {
			// The lazy path goes through InternalSetMatrix directly, so no MatrixChanging or
			// MatrixChanged events fire and the renderer cache is not reset.
			get => _matrix ?? InternalSetMatrix(CreateDefaultMatrix());
			set {
				// SetMatrix resets the cache itself when ManualUpdateRendererCache is true, and
				// the call below covers the false case. In automatic mode the cache is reset even
				// if the same matrix is assigned again.
				SetMatrix(value);
				if(!ManualUpdateRendererCache) {
					InvalidateCache();
				}
			}
		}

		/// <summary>
		/// Конвертер координат контрола в пиксели матрицы и наоборот
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CoordConverter CoordConverter { get; }

		#endregion

		#region Text

		/// <summary>
		/// Набор текстовых меток.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TextLabelCollection TextLabels { get; }

		/// <summary>
		/// Unlike the other appearance setters, this one raises TextAlignChanged and repaints even
		/// if the new value equals the current one.
		/// </summary>
		[Category("Appearance"), DefaultValue(StringAlignment.Center)]
		public StringAlignment TextAlign {
			get => _textAlignment;
			set {
				_textAlignment = value;
				OnTextAlignChanged(EventArgs.Empty);
				if(TextRedraw) {
					Invalidate();
				}
			}
		}

		#endregion

		#region Footer

		/// <summary>
		/// Вертикальное выравнивание подписи внизу контрола.
		/// </summary>
		[Category("Appearance"), DefaultValue(StringAlignment.Far)]
		public StringAlignment FooterTextAlign {
			// Like TextAlign, it raises its event and repaints without checking whether the value
			// changed.
			get => _footerAlignment;
			set {
				_footerAlignment = value;

				OnFooterTextAlignChanged(EventArgs.Empty);

				if(TextRedraw) {
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Текст, отображаемый внизу картинки.
		/// </summary>
		[Category("Appearance"), DefaultValue(""), Localizable(true)]
		public string FooterText {
			// A never-set footer reads as an empty string, and the setter turns null into empty,
			// so the property never returns null.
			get => _footerText ?? string.Empty;
			set {
				value ??= string.Empty;

				if(value != _footerText) {
					_footerText = value;
					OnFooterTextChanged(EventArgs.Empty);

					if(TextRedraw) {
						Invalidate();
					}
				}
			}
		}

		/// <summary>
		/// Шрифт подписи в нижней части контрола.
		/// </summary>
		[Category("Appearance")]
		public Font FooterFont {
			// Assigning null goes back to the shared default font. Changes are detected by
			// reference, so a different Font object with identical settings still raises
			// FooterFontChanged.
			get => _footerFont ?? DefaultFooterFont;
			set {
				if(ReferenceEquals(value, _footerFont)) {
					return;
				}

				_footerFont = value;

				OnFooterFontChanged(EventArgs.Empty);

				if(TextRedraw) {
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Created on first use as 20-pixel bold generic monospace and then reused for the life of
		/// the process by every control without its own footer font.
		/// </summary>
		protected static Font DefaultFooterFont => _defaultFooterFont ??
					(_defaultFooterFont = new Font(FontFamily.GenericMonospace, 20F, FontStyle.Bold, GraphicsUnit.Pixel));

		/// <summary>
		/// Цвет подписи в нижней части контрола.
		/// </summary>
		[Category("Appearance"), DefaultValue(typeof(Color), "DeepSkyBlue")]
		public Color FooterColor {
			get => _footerColor;
			set {
				// As with ForeColor, Color.Empty is ignored, so the footer color always stays a
				// concrete color.
				if(value.IsEmpty || value.Equals(_footerColor)) {
					return;
				}

				_footerColor = value;

				OnFooterColorChanged(EventArgs.Empty);

				if(TextRedraw) {
					Invalidate();
				}
			}
		}

		#endregion

		/// <summary>
		/// The constructor sets this to true; the auto-property's own default would be false.
		/// </summary>
		[Category("Appearance"), DefaultValue(true),
		Description("Автоматическая перерисовка контрола при изменении текстовых меток.")]
		public bool TextRedraw { get; set; }

		/// <summary>
		/// Changing Smooth raises SmoothChanged and always repaints, whatever TextRedraw is.
		/// </summary>
		[Category("Appearance"), DefaultValue(false),
		Description("Сглаживание изображения при масштабировании. При сглаживании различные методы отрисовки " +
			"могут давать различные по качеству результаты.")]
		public bool Smooth {
			get => _smooth;
			set {
				if(_smooth != value) {
					_smooth = value;

					OnSmoothChanged(EventArgs.Empty);

					Invalidate();
				}
			}
		}

		/// <summary>
		/// Управление обновлением кэша рендерера вручную (функцией InvalidateCache).
		/// </summary>
		[Category("Behaviour"), DefaultValue(false),
		Description("Управление обновлением кэша рендерера вручную (функцией InvalidateCache). " +
		"Рекомендуется включить эту опцию и использовать InvalidateCache при обновлении матрицы вместо Invalidate. " +
		"Эффект заметен, если контрол перерисовывается чаще, чем обновляется матрица изображения.")]
		public bool ManualUpdateRendererCache { get; set; }

		#region Events

		#region Service & Field events

		/// <summary>
		/// Each static object is a unique key into the Component.Events list, so handlers are
		/// stored only for the events that have subscribers.
		/// </summary>
		private static readonly object FooterColorChangedEvent = new object();
		private static readonly object FooterFontChangedEvent = new object();
		private static readonly object FooterTextAlignChangedEvent = new object();
		private static readonly object FooterTextChangedEvent = new object();
		private static readonly object MatrixChangingEvent = new object();
		private static readonly object MatrixChangedEvent = new object();
		private static readonly object MatrixRectChangedEvent = new object();
		private static readonly object ViewRectChangedEvent = new object();
		private static readonly object SizeModeChangedEvent = new object();
		private static readonly object SmoothChangedEvent = new object();
		private static readonly object TextAlignChangedEvent = new object();

		public event EventHandler FooterColorChanged {
			add => Events.AddHandler(FooterColorChangedEvent, value);
			remove => Events.RemoveHandler(FooterColorChangedEvent, value);
		}
		protected virtual void OnFooterColorChanged(EventArgs e) {
			(Events[FooterColorChangedEvent] as EventHandler)?.Invoke(this, e);
		}

		public event EventHandler FooterFontChanged {
			add => Events.AddHandler(FooterFontChangedEvent, value);
			remove => Events.RemoveHandler(FooterFontChangedEvent, value);
		}
		protected virtual void OnFooterFontChanged(EventArgs e) {
			(Events[FooterFontChangedEvent] as EventHandler)?.Invoke(this, e);
		}

		public event EventHandler FooterTextAlignChanged {
			add => Events.AddHandler(FooterTextAlignChangedEvent, value);
			remove => Events.RemoveHandler(FooterTextAlignChangedEvent, value);
		}
		protected virtual void OnFooterTextAlignChanged(EventArgs e) {
			(Events[FooterTextAlignChangedEvent] as EventHandler)?.Invoke(this, e);
		}

		public event EventHandler FooterTextChanged {
			add => Events.AddHandler(FooterTextChangedEvent, value);
			remove => Events.RemoveHandler(FooterTextChangedEvent, value);
		}
		protected virtual void OnFooterTextChanged(EventArgs e) {
			(Events[FooterTextChangedEvent] as EventHandler)?.Invoke(this, e);
		}

		/// <summary>
		/// MatrixChanging receives the outgoing matrix, which is null when the first matrix is
		/// being set through SetMatrix.
		/// </summary>
		public event EventHandler<MatrixEventArgs> MatrixChanging {
			add => Events.AddHandler(MatrixChangingEvent, value);
			remove => Events.RemoveHandler(MatrixChangingEvent, value);
		}
		protected virtual void OnMatrixChanging(MatrixEventArgs args) {
			(Events[MatrixChangingEvent] as EventHandler<MatrixEventArgs>)?.Invoke(this, args);
		}

		/// <summary>
		/// MatrixChanged receives the new matrix after the matrix rectangle, subscriptions and view
		/// rectangle have all been updated.
		/// </summary>
		public event EventHandler<MatrixEventArgs> MatrixChanged {
			add => Events.AddHandler(MatrixChangedEvent, value);
			remove => Events.RemoveHandler(MatrixChangedEvent, value);
		}
		protected virtual void OnMatrixChanged(MatrixEventArgs args) {
			(Events[MatrixChangedEvent] as EventHandler<MatrixEventArgs>)?.Invoke(this, args);
		}

		public event EventHandler MatrixRectChanged {
			add => Events.AddHandler(MatrixRectChangedEvent, value);
			remove => Events.RemoveHandler(MatrixRectChangedEvent, value);
		}
		protected virtual void OnMatrixRectChanged(EventArgs e) {
			(Events[MatrixRectChangedEvent] as EventHandler)?.Invoke(this, e);
		}

		public event EventHandler ViewRectChanged {
			add => Events.AddHandler(ViewRectChangedEvent, value);
			remove => Events.RemoveHandler(ViewRectChangedEvent, value);
		}
		protected virtual void OnViewRectChanged(EventArgs e) {
			(Events[ViewRectChangedEvent] as EventHandler)?.Invoke(this, e);
		}

		public event EventHandler SizeModeChanged {
			add => Events.AddHandler(SizeModeChangedEvent, value);
			remove => Events.RemoveHandler(SizeModeChangedEvent, value);
		}
		protected virtual void OnSizeModeChanged(EventArgs e) {
			(Events[SizeModeChangedEvent] as EventHandler)?.Invoke(this, e);
		}

		public event EventHandler SmoothChanged {
			add => Events.AddHandler(SmoothChangedEvent, value);
			remove => Events.RemoveHandler(SmoothChangedEvent, value);
		}
		protected virtual void OnSmoothChanged(EventArgs e) {
			(Events[SmoothChangedEvent] as EventHandler)?.Invoke(this, e);
		}

		public event EventHandler TextAlignChanged {
			add => Events.AddHandler(TextAlignChangedEvent, value);
			remove => Events.RemoveHandler(TextAlignChangedEvent, value);
		}
		protected virtual void OnTextAlignChanged(EventArgs e) {
			(Events[TextAlignChangedEvent] as EventHandler)?.Invoke(this, e);
		}

		#endregion

		#endregion

		#region Public methods

		/// <summary>
		/// Always swaps in a new matrix of DefaultMatrixType, raising the change events, and resets
		/// the renderer cache in both cache modes.
		/// </summary>
		public void Clear() {
			SetMatrix(CreateDefaultMatrix());
			InvalidateCache();
		}

		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
		public void Load(string filename) {
		}

		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
		public void Save(string fileName) {
		}

		/// <summary>
		/// Обнавляет кэш рендерера и запускает перерисовку контрола.
		/// </summary>
		public void InvalidateCache() {
			// Before the first paint there is no renderer, so only the repaint happens.
			_imageRenderer?.ResetCache();
			Invalidate();
		}

		#endregion

		#region Private methods

		/// <summary>
		/// The matrix is passed to Verify.Argument.IsNotNull first. Assigning the matrix that is
		/// already current returns early, with no events and no cache reset.
		/// </summary>
		private void SetMatrix(IImageMatrix matrix) {
			Verify.Argument.IsNotNull(matrix, nameof(matrix));

			if(ReferenceEquals(matrix, _matrix)) {
				return;
			}

			// The order is Changing with the old matrix, then the switch, then Changed with the
			// new matrix.
			OnMatrixChanging(new MatrixEventArgs(_matrix));
			InternalSetMatrix(matrix);
			OnMatrixChanged(new MatrixEventArgs(_matrix));

			if(ManualUpdateRendererCache) {
				InvalidateCache();
			}
		}

		/// <summary>
		/// MatrixType.Matrix gives a Matrix; ColorMatrix and any other value give a ColorMatrix.
		/// </summary>
		private IImageMatrix CreateDefaultMatrix() {
			switch(DefaultMatrixType) {
				case MatrixType.Matrix: return new Matrix();
				case MatrixType.ColorMatrix: return new ColorMatrix();

				default: return new ColorMatrix();
			}
		}

		/// <summary>
		/// Sets the matrix without events or equality checks; the Matrix getter and SetMatrix both
		/// use it. The argument must be non-null because its Width and Height are read.
		/// </summary>
		private IImageMatrix InternalSetMatrix(IImageMatrix matrix) {
			// Устанавливаем матрицу, независимо от проверок.
			bool flag = false;
			if(_matrix != null) {
				// Unsubscribing here stops size changes of a matrix that has been replaced from
				// reaching this control.
				_matrix.SizeChanged -= _matrix_OnSizeChanged;
			}

			_matrix = matrix;

			// Any partial MatrixRect chosen earlier is dropped; a new matrix always starts fully
			// visible.
			var matrixRect = new Rectangle(0, 0, _matrix.Width, _matrix.Height);

			if(_matrixRect != matrixRect) {
				_matrixRect = matrixRect;
				CoordConverter.Update(_viewRect, _matrixRect);
				flag = true;
			}

			if(_sizeMode == ImageSizeMode.AutoSize) {
				// In AutoSize mode the control is resized to the matrix's pixel size;
				// UpdateViewRect below does the same again.
				SetBounds(0, 0, _matrix.Width, _matrix.Height, BoundsSpecified.Size);
			}

			_matrix.SizeChanged += _matrix_OnSizeChanged;
			UpdateViewRect();
			// MatrixRectChanged is raised last, after ViewRect is recomputed, so handlers see both
			// rectangles for the new matrix.
			if(flag) {
				OnMatrixRectChanged(EventArgs.Empty);
			}

			return _matrix;
		}

		/// <summary>
		/// SizeChanged may be raised on another thread. The handler re-queues itself on the UI
		/// thread and then works only with the current matrix.
		/// </summary>
		private void _matrix_OnSizeChanged(object sender, EventArgs e) {
			if(IsDisposed) {
				return;
			}

			if(InvokeRequired) {
				try {
					// BeginInvoke returns at once; an ObjectDisposedException, thrown if the
					// control goes away in the meantime, is swallowed.
					BeginInvoke(new EventHandler(_matrix_OnSizeChanged), sender, e);
				} catch(ObjectDisposedException) {
				}
				return;
			}

			// Drops notifications that were queued from a matrix which has since been replaced.
			if(!ReferenceEquals(_matrix, sender)) {
				return;
			}

			UpdateViewRect();

			Dalledor.Primitives.Size matrixSize = _matrix != null ? _matrix.Size : Dalledor.Primitives.Size.Empty;
			var matrixRect = new Rectangle(0, 0, matrixSize.Width, matrixSize.Height);

			bool matrixSizeChanged = matrixRect != _matrixRect;
			if(matrixSizeChanged) {
				// The property setter clips the rectangle to the matrix, updates CoordConverter
				// and the view rectangle, raises MatrixRectChanged and repaints.
				MatrixRect = matrixRect;
				CoordConverter.Update(_viewRect, _matrixRect);
			}

			if(matrixSizeChanged) {
				OnMatrixRectChanged(EventArgs.Empty);
			}
		}


		/// <summary>
		/// Integer division centres an area inside the rectangle, and the result is negative when
		/// the area is larger. Placing 600x300 in (0,0,300,300) gives (-150,0).
		/// </summary>
		private static Point CenterAreaLocation(Rectangle rectangle, Size areaSize) {
			return new Point(
				rectangle.X + ((rectangle.Width - areaSize.Width) / 2),
				rectangle.Y + ((rectangle.Height - areaSize.Height) / 2));
		}

		/// <summary>
		/// Reading Matrix here can create the default matrix. An empty matrix gives an empty
		/// ViewRect, which also keeps the Zoom ratios below from dividing by zero.
		/// </summary>
		private void UpdateViewRect() {
			if(Matrix == null || Matrix.Width <= 0 || Matrix.Height <= 0) {
				ViewRect = Rectangle.Empty;
				return;
			}

			switch(_sizeMode) {
				case ImageSizeMode.Normal: {
					// Normal draws at the top-left corner at one-to-one scale, with the size of
					// the visible part of the matrix.
					ViewRect = new Rectangle(0, 0, _matrixRect.Width, _matrixRect.Height);
					return;
				}

				case ImageSizeMode.AutoSize: {
					ViewRect = new Rectangle(0, 0, _matrixRect.Width, _matrixRect.Height);
					SetBounds(0, 0, _matrixRect.Width, _matrixRect.Height, BoundsSpecified.Size);
					return;
				}

				case ImageSizeMode.Stretch: {
					// Stretch fills the whole client area and ignores the aspect ratio.
					ViewRect = ClientRectangle;
					return;
				}

				case ImageSizeMode.Zoom: {
					Size clientSize = ClientSize;

					// Zoom fits the image inside the client area and keeps its aspect ratio.
					// Matrix 400x200 in client 300x300: ratios 2, 0.75 and 1.5; width is the
					// tighter side, so height = 300/2 = 150 and the view is (0,75,300,150).
					double ratioMatrix = (double)_matrixRect.Width / _matrixRect.Height;
					double ratioClient = (double)clientSize.Width / _matrixRect.Width;
					double ratioClient1 = (double)clientSize.Height / _matrixRect.Height;

					if(ratioClient < ratioClient1) {
						clientSize.Height = (int)(clientSize.Width / ratioMatrix);
					} else {
						clientSize.Width = (int)(clientSize.Height * ratioMatrix);
					}

					ViewRect = new Rectangle(CenterAreaLocation(ClientRectangle, clientSize), clientSize);
					return;
				}

				case ImageSizeMode.ZoomFill: {
					Size clientSize = ClientSize;

					// ZoomFill covers the whole client area and keeps the aspect ratio, cropping
					// the overflow. Same 400x200 in 300x300: 0.75 is not above 1.5, so width =
					// 300*2 = 600 and the view is (-150,0,600,300).
					double ratioMatrix = (double)_matrixRect.Width / _matrixRect.Height;
					double ratioClient = (double)clientSize.Width / _matrixRect.Width;
					double ratioClient1 = (double)clientSize.Height / _matrixRect.Height;

					if(ratioClient > ratioClient1) {
						clientSize.Height = (int)(clientSize.Width / ratioMatrix);
					} else {
						clientSize.Width = (int)(clientSize.Height * ratioMatrix);
					}

					ViewRect = new Rectangle(CenterAreaLocation(ClientRectangle, clientSize), clientSize);
					return;
				}

				case ImageSizeMode.Center: {
					var matrixSize = _matrixRect.Size;
					// Center keeps one-to-one scale and centres the image; a larger image gets a
					// negative offset and is clipped on both sides.
					ViewRect = new Rectangle(CenterAreaLocation(ClientRectangle, matrixSize), matrixSize);
					return;
				}

				default: {
					// Unknown modes behave like Stretch.
					ViewRect = ClientRectangle;
					return;
				}
			}
		}

		#region Windows message handlers

		/// <summary>
		/// Recomputed here because ClientRectangle now has its real size, which Stretch, Zoom and
		/// Center depend on.
		/// </summary>
		protected override void OnCreateControl() {
			base.OnCreateControl();
			UpdateViewRect();
		}

		/// <summary>Перерисовка картинки.</summary>
		protected override void OnPaint(PaintEventArgs args) {
			// The renderer is created on demand. If that fails, the error is logged and the
			// control paints only its BackColor; the next paint tries again.
			if(_imageRenderer == null) {
				try {
					SetRenderer();
				} catch(Exception e) {
					Log.Error("Image: unable to create renderer, rendering disabled.", e);
				}
			}

			if(_imageRenderer != null) {
				try {
					// Exceptions from the renderer are logged at Debug and not rethrown, so a
					// failing renderer does not escape the paint handler.
					_imageRenderer.OnPaint(args);
				} catch(Exception e) {
					Log.Debug(string.Format(CultureInfo.InvariantCulture, "{0}.OnPaint() failed.", _imageRenderer.GetType()), e);
				}
			} else {
				args.Graphics.Clear(BackColor);
			}

			// The base call raises the Paint event after the renderer has drawn, so user handlers
			// draw on top of the image.
			base.OnPaint(args);
		}

		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		protected override void OnPaintBackground(PaintEventArgs args) {
			if(_imageRenderer == null) {
				try {
					SetRenderer();
				} catch(Exception e) {
					Log.Error("Image: unable to create renderer, rendering disabled.", e);
				}
			}

			if(_imageRenderer != null) {
				try {
					_imageRenderer.OnPaintBackground(args);
				} catch(Exception e) {
					Log.Debug(string.Format(CultureInfo.InvariantCulture, "{0}.OnPaintBackground() failed.", _imageRenderer.GetType()), e);
				}
			} else {
				args.Graphics.Clear(BackColor);
			}
		}

		protected override void OnHandleCreated(EventArgs e) {
			base.OnHandleCreated(e);
			// Sets the baseline for OnResize, which moves anchored labels by the difference from
			// this size.
			_oldSize = ClientSize;
		}

		/// <summary>
		/// Called from inside the assembly when the label collection changes; the repaint happens
		/// only while TextRedraw is true.
		/// </summary>
		internal void OnChangeTextLabelCollection() {
			if(TextRedraw) {
				Invalidate();
			}
		}

		protected override void OnResize(EventArgs e) {
			// ViewRect is recomputed first, so Stretch, Zoom and ZoomFill already follow the new
			// client size when labels move and Resize handlers run.
			UpdateViewRect();

			var newSize = ClientSize;

			var sizeDiff = newSize - _oldSize;
			// Labels are adjusted only once the control is created; before that _oldSize is not
			// updated. Growing from 384x288 to 484x300 gives a difference of (100,12).
			if(Created && !sizeDiff.IsEmpty) {
				_oldSize = newSize;
				// change all labels anchored in right and/or bottom borders
				foreach(TextLabel label in TextLabels) {
					var anchor = label.Anchor;
					// With that difference, a Right-only label moves right by 100 and a Left|Right
					// label widens by 100; Left-only or no horizontal anchor leaves it alone.
					var horz = anchor & (AnchorStyles.Left | AnchorStyles.Right);
					var bounds = label.Bounds;
					switch(horz) {
						case AnchorStyles.Right: {
							bounds.X += sizeDiff.Width;
							break;
						}

						case AnchorStyles.Left | AnchorStyles.Right: {
							bounds.Width += sizeDiff.Width;
							break;
						}
					}

					// A Bottom-only label moves down by 12 and a Top|Bottom label grows by 12;
					// Top-only or no vertical anchor leaves it in place.
					var vert = anchor & (AnchorStyles.Top | AnchorStyles.Bottom);
					switch(vert) {
						case AnchorStyles.Bottom: {
							bounds.Y += sizeDiff.Height;
							break;
						}

						case AnchorStyles.Bottom | AnchorStyles.Top: {
							bounds.Height += sizeDiff.Height;
							break;
						}
					}

					// Bounds is a struct copy, so the modified value must be assigned back for the
					// label to change.
					label.Bounds = bounds;
				}
			}

			// Called last, so the Resize event and the ResizeRedraw repaint see the updated view
			// rectangle and label positions.
			base.OnResize(e);
		}

		#endregion

		#endregion

	}
}
