/*
 * Lets the user set a four-cornered zone over frames from an image source, and the real-world size
 * of that zone, and then saves both into the speed-measure parameters. The current zone is held in
 * _areaZone and kept in step both ways. Dragging it on the image raises RegionChanged, which
 * rewrites the eight coordinate fields while the _isModifing guard is set. Editing any field
 * rebuilds the zone from all eight fields and pushes it back to the drawing controller. The size
 * fields show the stored size multiplied by _factor and are divided back when edited.
 * Configuration is only written when InternalApply builds new parameters from _areaZone and _size.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Dalledor.AppServices;
using Dalledor.Framework;
using Dalledor.Imaging;
using Dalledor.Imaging.Widgets;
using Dalledor.IPL.Primitives;
using Dalledor.Localization;
using Dalledor.Localization.WinForms;
using Dalledor.Primitives;
using Dalledor.Setup;
using Dalledor.Video;
using Dalledor.Widgets;
using Recar2.Algorithms;
using Recar2.Algorithms.UI;
using PointF = Dalledor.Primitives.PointF;
using SizeF = Dalledor.Primitives.SizeF;

namespace Recar2.AlgProcessor.UI
{
    /// <summary>
    ///   Элемент управления, отображающий настройку опорных точек для измерения скорости.
    /// </summary>
    public class SpeedMeasureSetupControl : CommonSetupControl
    {
        /// <summary>
        /// Draws the zone over the image with visible vertices and reports user drags through
        /// RegionChanged.
        /// </summary>
        private readonly RoiRegionController _roiController;
        /// <summary>
        /// Shared by RootWidget and refreshed from the display widget's render bounds, so the zone
        /// follows the image when it is resized or moved.
        /// </summary>
        private readonly CoordConverter _coordConverter;
        private readonly ImageDataDisplayWidget _imageDataDisplayWidget;
        private readonly RootWidget _rootWidget;
        private readonly IImageSourceImages _imageSourceImages;
        /// <summary>
        /// Subscription to the image source's frames, released in Dispose.
        /// </summary>
        private readonly IDisposable _disposable;
        /// <summary>
        /// Read once in the constructor to seed the zone and size, and replaced as a whole in
        /// InternalApply.
        /// </summary>
        private readonly IParametersSource<SpeedMeasureParameters> Configuration;
        private bool _zoneControllersInitialized;
        /// <summary>
        /// Set only while ShowArea writes into the fields, so their ValueChanged handlers skip
        /// rebuilding the zone or size from the values being written.
        /// </summary>
        private bool _isModifing;
        /// <summary>
        /// The zone being edited, with corners in DefaultPointConst order; InternalApply saves it
        /// as it stands.
        /// </summary>
        private AreaF _areaZone;
        /// <summary>
        /// Real-area size in stored units, that is the field value divided by _factor.
        /// </summary>
        private SizeF _size;

        private IContainer components;
        /// <summary>
        /// Panel that receives the widget host control built in the constructor.
        /// </summary>
        private System.Windows.Forms.Panel _host;
        private System.Windows.Forms.Panel _panelPoints;
        private System.Windows.Forms.Label _lblText;
        private System.Windows.Forms.Label _lblUpLeftPoint;
        private Recar2.UI.NumericUpDown _txtUpLeftPointX;
        private System.Windows.Forms.Panel _panelPoint1;
        private System.Windows.Forms.Label label1;
        private Recar2.UI.NumericUpDown _txtUpLeftPointY;
        private System.Windows.Forms.Panel _panelPoint2;
        private Recar2.UI.NumericUpDown _txtUpRightPointY;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label _lblUpRightPoint;
        private Recar2.UI.NumericUpDown _txtUpRightPointX;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Panel _panelPoint4;
        private Recar2.UI.NumericUpDown _txtDownLeftPointY;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label7;
        private Recar2.UI.NumericUpDown _txtDownLeftPointX;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Panel _panelPoint3;
        private Recar2.UI.NumericUpDown _txtDownRightPointY;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label _lblDownRightPoint;
        private Recar2.UI.NumericUpDown _txtDownRightPointX;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label _lblWidth;
        private Recar2.UI.NumericUpDown _txtWidth;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Label _lblHeight;
        private Recar2.UI.NumericUpDown _txtHeight;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.TableLayoutPanel _tableLayoutPanel1;
        private System.Windows.Forms.GroupBox _grpRealArea;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="imageSource">Источник видео</param>
        /// <param name="parameters">Настройки</param>
        public SpeedMeasureSetupControl(IImageSourceImages imageSource, IParametersSource<SpeedMeasureParameters> parameters)
        {
            // Both arguments are used at once below, so null is rejected before any state is
            // built.
            Dalledor.Verify.Argument.IsNotNull(imageSource, nameof(imageSource));
            Dalledor.Verify.Argument.IsNotNull(parameters, nameof(parameters));

            Configuration = parameters;

            _imageSourceImages = imageSource;

            // Must run first: Localize, FillNumspec and Subscribes all touch the designer controls
            // it creates.
            InitializeComponent();

            var sysFont = SystemFonts.MessageBoxFont;
            // Rebuilds the system message-box font at the same name, size and style, with an
            // explicit character-set byte.
            var fnt = new Font(sysFont.Name, sysFont.SizeInPoints, sysFont.Style, GraphicsUnit.Point, 0xCC);
            Font = fnt;

            Localize();

            var hostControl = new WidgetHostControl
            {
                Parent = _host,
                Dock = DockStyle.Fill
            };
            // The display widget fills the host and is the parent of the zone-drawing widget added
            // below.
            hostControl.Widget = _imageDataDisplayWidget =
                new ImageDataDisplayWidget { Layout = new WidgetLayout { Dock = DockStyle.Fill } };

            // OnRenderImage is called for each frame until the subscription is disposed.
            _disposable = _imageSourceImages.Subscribe(OnRenderImage);
            _coordConverter = new CoordConverter();
            _roiController = new RoiRegionController { IsVisible = true, ShowVertices = true, Color = Color.DodgerBlue };
            // RootWidget ties the zone controller and the converter to the display widget so the
            // zone is drawn over the image.
            _imageDataDisplayWidget.Children.Add(_rootWidget =
                new RootWidget(_imageDataDisplayWidget, _roiController, _coordConverter));

            // Besides returning the zone, this fills _areaZone and _size, which FillNumspec reads
            // on the next lines.
            _roiController.SetArea(GetAreaFromParameters());
            _roiController.Widget.IsVisible = true;

            // Runs before Subscribes, so writing the stored values into the fields raises no
            // OnNumspecChange or OnChangeSize and does not call Modify.
            FillNumspec();
            Subscribes();

            _roiController.RegionChanged += OnRoiControllerRegionChanged;
            _imageDataDisplayWidget.ImageRenderBoundsChanged += OnImageRenderBoundsChanged;
        }

        /// <summary>
        /// Освобождение ресурсов
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Handlers are removed whether or not disposing is true, before the controller and
            // widgets they point at are disposed.
            Detach();

            _disposable?.Dispose();
            _roiController?.Dispose();
            _rootWidget?.Dispose();

            if (disposing)
            {
                components?.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Отключение обработчиков.
        /// </summary>
        public void Detach()
        {
            // Removes every handler added in the constructor and in Subscribes, after which the
            // fields and the drawing no longer update each other.
            _imageDataDisplayWidget.ImageRenderBoundsChanged -= OnImageRenderBoundsChanged;
            _roiController.RegionChanged -= OnRoiControllerRegionChanged;
            _txtDownLeftPointX.ValueChanged -= OnNumspecChange;
            _txtDownLeftPointY.ValueChanged -= OnNumspecChange;
            _txtDownRightPointX.ValueChanged -= OnNumspecChange;
            _txtDownRightPointY.ValueChanged -= OnNumspecChange;
            _txtUpLeftPointX.ValueChanged -= OnNumspecChange;
            _txtUpLeftPointY.ValueChanged -= OnNumspecChange;
            _txtUpRightPointX.ValueChanged -= OnNumspecChange;
            _txtUpRightPointY.ValueChanged -= OnNumspecChange;
            _txtHeight.ValueChanged -= OnChangeSize;
            _txtWidth.ValueChanged -= OnChangeSize;
        }

        /// <summary>
        /// Получить зону
        /// </summary>
        private AreaF GetAreaFromNumeric()
        {
            // Reads all eight fields, not just the one that changed, in the corner order that
            // DefaultPointConst indexes.
            return new AreaF(new[] { PointLeftUpperNumeric, PointRightUpperNumeric, PointRightDownNumeric, PointLeftDownNumeric });
        }

        /// <summary>
        /// Получить зону
        /// </summary>
        private AreaF GetAreaFromParameters()
        {
            var par = Configuration.Parameters;

            _areaZone = new AreaF(new[]
            {
                new PointF(par.LeftUpperPointX, par.LeftUpperPointY),
                new PointF(par.RightUpperPointX, par.RightUpperPointY),
                new PointF(par.RightDownPointX, par.RightDownPointY),
                new PointF(par.LeftDownPointX, par.LeftDownPointY)
            });
            // Width comes from WidthRealArea and height from LengthRealArea; InternalApply writes
            // them back in the same roles.
            _size = new SizeF(par.WidthRealArea, par.LengthRealArea);
            return _areaZone;
        }

        /// <summary>
        /// Опорная точка верхнего левого угла
        /// </summary>
        private PointF PointLeftUpperNumeric
        {
            // Converts decimal field values to float. Both getters and setters exist so that the
            // zone and the fields can be copied in either direction.
            get { return new PointF(Convert.ToSingle(_txtUpLeftPointX.Value), Convert.ToSingle(_txtUpLeftPointY.Value)); }
            set
            {
                // Each coordinate is clamped into 0..1 before it reaches a field; _areaZone itself
                // is not clamped.
                var x = FloatToNumeric(value.X);
                var y = FloatToNumeric(value.Y);

                // Each assignment can raise ValueChanged, so X is already written by the time Y
                // changes; the _isModifing guard or the absence of handlers keeps this from
                // rebuilding the zone halfway.
                _txtUpLeftPointX.Value = x;
                _txtUpLeftPointY.Value = y;
            }
        }

        /// <summary>
        /// Опорная точка верхнего правого угла
        /// </summary>
        private PointF PointRightUpperNumeric
        {
            get { return new PointF(Convert.ToSingle(_txtUpRightPointX.Value), Convert.ToSingle(_txtUpRightPointY.Value)); }
            set
            {
                var x = FloatToNumeric(value.X);
                var y = FloatToNumeric(value.Y);

                _txtUpRightPointX.Value = x;
                _txtUpRightPointY.Value = y;
            }
        }

        /// <summary>
        /// Опорная точка нижнего правого угла
        /// </summary>
        private PointF PointRightDownNumeric
        {
            get { return new PointF(Convert.ToSingle(_txtDownRightPointX.Value), Convert.ToSingle(_txtDownRightPointY.Value)); }
            set
            {
                var x = FloatToNumeric(value.X);
                var y = FloatToNumeric(value.Y);

                _txtDownRightPointX.Value = x;
                _txtDownRightPointY.Value = y;
            }
        }

        /// <summary>
        /// Опорная точка нижнего левого угла
        /// </summary>
        private PointF PointLeftDownNumeric
        {
            get { return new PointF(Convert.ToSingle(_txtDownLeftPointX.Value), Convert.ToSingle(_txtDownLeftPointY.Value)); }
            set
            {
                var x = FloatToNumeric(value.X);
                var y = FloatToNumeric(value.Y);

                _txtDownLeftPointX.Value = x;
                _txtDownLeftPointY.Value = y;
            }
        }

        /// <summary>
        /// Ширина реальной области
        /// </summary>
        private float SizeWidthNumeric
        {
            get { return Convert.ToSingle(_txtWidth.Value); }
            set
            {
                // Unlike the point setters, the size is not clamped; the designer gives these
                // fields a maximum of 1000000.
                var x = Convert.ToDecimal(value);
                _txtWidth.Value = x;
            }
        }

        /// <summary>
        /// Высота реальной области
        /// </summary>
        private float SizeHeightNumeric
        {
            get { return Convert.ToSingle(_txtHeight.Value); }
            set
            {
                var x = Convert.ToDecimal(value);
                _txtHeight.Value = x;
            }
        }

        /// <summary>
        /// Конвертирует значение основной переменной в correct decimal для контролов.
        /// </summary>
        private decimal FloatToNumeric(float arg)
        {
            // Clamps to the 0..1 range of the point fields, whose designer maximum is 1: 1.2 gives
            // 1, -0.05 gives 0, and 0.37 passes through unchanged.
            if (arg > 1f)
            {
                return Convert.ToDecimal(1f);
            }

            if (arg < 0f)
            {
                return Convert.ToDecimal(0f);
            }

            return Convert.ToDecimal(arg);
        }

        /// <summary>
        /// Выполняет локализацию формы.
        /// </summary>
        private void Localize()
        {
            // Sets the title to the same %key% form the designer labels use, then localizes the
            // control tree with this class's scope.
            Text = $"%SpeedMeasureSetupForm%";

            this.Localize(LocalizationScope);
        }

        /// <summary>
        /// Корректирует значения числовых полей исходя из значений зон.
        /// </summary>
        private void FillNumspec()
        {
            // Copies the four corners of _areaZone into the fields by fixed index, so the zone
            // must have at least four points in DefaultPointConst order.
            PointLeftUpperNumeric = _areaZone.Points[DefaultPointConst.LeftUpperPoint]; //верхний левый угол
            PointRightUpperNumeric = _areaZone.Points[DefaultPointConst.RightUpperPoint]; //верхний правый угол
            PointRightDownNumeric = _areaZone.Points[DefaultPointConst.RighBottomPoint]; //нижний правый угол
            PointLeftDownNumeric = _areaZone.Points[DefaultPointConst.LeftBottomPoint]; //нижний левый угол

            // The fields show the stored size times _factor: a stored width of 3.5 appears as
            // 3500.
            SizeWidthNumeric = _size.Width * _factor;
            SizeHeightNumeric = _size.Height * _factor;
        }

        /// <summary>
        /// Обработчик события <see cref="IImageDataDisplayWidget.ImageRenderBoundsChanged"/>.
        /// </summary>
        private void OnImageRenderBoundsChanged(object sender, ImageRenderBoundsChangedEventArgs e)
        {
            // Refreshes the converter before reapplying the zone, so the controller positions it
            // against the new render bounds.
            _coordConverter.Update(_imageDataDisplayWidget.ImageRenderTargetBounds, _imageDataDisplayWidget.ImageRenderSourceBounds);

            // Both branches reapply the zone; the flag only records that the first bounds change
            // has arrived.
            if (!_zoneControllersInitialized)
            {
                UpdateZoneControllers();
                _zoneControllersInitialized = true;
            }
            else
            {
                UpdateZoneControllers();
            }
        }

        /// <summary>
        /// Обновляет положение зон.
        /// </summary>
        private void UpdateZoneControllers()
        {
            // Pushes _areaZone into the drawing controller and makes its widget visible again.
            _roiController.SetArea(_areaZone);
            _roiController.Widget.IsVisible = true;
        }

        /// <summary>
        /// Подписывается на события.
        /// </summary>
        private void Subscribes()
        {
            _txtDownLeftPointX.ValueChanged += OnNumspecChange;
            _txtDownLeftPointY.ValueChanged += OnNumspecChange;
            _txtDownRightPointX.ValueChanged += OnNumspecChange;
            _txtDownRightPointY.ValueChanged += OnNumspecChange;
            _txtUpLeftPointX.ValueChanged += OnNumspecChange;
            _txtUpLeftPointY.ValueChanged += OnNumspecChange;
            _txtUpRightPointX.ValueChanged += OnNumspecChange;
            _txtUpRightPointY.ValueChanged += OnNumspecChange;
            _txtHeight.ValueChanged += OnChangeSize;
            _txtWidth.ValueChanged += OnChangeSize;
        }

        /// <summary>
        /// Метод делегата получения образа
        /// </summary>
        /// <param name="data">Образ</param>
        /// <param name="metadata">Метаданные образа</param>
        private void OnRenderImage(IReadOnlyReference<ImageData> data, IMetadataProvider metadata)
        {
            // Frames without a value are skipped and do not reach the display widget.
            if (data.HasValue)
            {
                _imageDataDisplayWidget.UpdateImage(data.Value);
            }
        }

        /// <summary>
        /// Обработчик изменения позиции мышью зоны
        /// </summary>
        private void OnRoiControllerRegionChanged(object sender, EventArgs args)
        {
            // The area comes from the controller after a user drag and becomes the new _areaZone
            // through ShowArea.
            ShowArea(_roiController.GetArea());
        }

        /// <summary>
        /// Takes the zone as the screen's own, shows it in the fields and marks the screen
        /// modified.
        /// </summary>
        private void ShowArea(AreaF area)
        {
            // The guard suppresses field-change handlers while FillNumspec rewrites all ten
            // fields, so the dragged area is not rebuilt from fields that are only half updated;
            // clamped field values do not flow back into _areaZone.
            _isModifing = true;
            _areaZone = area;
            FillNumspec();
            Modify();
            _isModifing = false;
        }

        /// <summary>
        /// Обработчик изменения позиции координат зоны в NumericUpDown
        /// </summary>
        private void OnNumspecChange(object sender, EventArgs e)
        {
            // Runs only for user edits. The whole zone is rebuilt from the fields and sent to the
            // controller, so a single changed coordinate moves one corner of the drawn zone.
            if (!_isModifing)
            {
                _areaZone = GetAreaFromNumeric();
                UpdateZoneControllers();
                Modify();
            }
        }

        /// <summary>
        /// Обработчик изменения размера реальной области в NumericUpDown
        /// </summary>
        private void OnChangeSize(object sender, EventArgs e)
        {
            if (!_isModifing)
            {
                // Both fields are read again whichever one changed; a width field of 3500 gives a
                // stored width of 3.5.
                _size = new SizeF(SizeWidthNumeric / _factor, SizeHeightNumeric / _factor);
                Modify();
            }
        }

        /// <summary>
        /// Выполняет операцию Apply() в контексте текущего контрола.
        /// </summary>
        /// <returns>Признак успешного выполнения операции.</returns>
        protected override bool InternalApply()
        {
            // Corners are taken by index from _areaZone, which holds the dragged or typed zone as
            // last set, including values outside 0..1 from a drag.
            var leftUp = _areaZone.Points[DefaultPointConst.LeftUpperPoint]; //верхний левый угол
            var rightUp = _areaZone.Points[DefaultPointConst.RightUpperPoint]; //верхний правый угол
            var rightDown = _areaZone.Points[DefaultPointConst.RighBottomPoint]; //нижний правый угол
            var leftDown = _areaZone.Points[DefaultPointConst.LeftBottomPoint]; //нижний левый угол

            // All X coordinates are passed first, then all Y coordinates, in corner order;
            // IsEnabled and SpeedMeasureMode are carried over unchanged from the current
            // parameters.
            Configuration.Parameters =
                new SpeedMeasureParameters(
                    leftUp.X,
                    rightUp.X,
                    rightDown.X,
                    leftDown.X,
                    leftUp.Y,
                    rightUp.Y,
                    rightDown.Y,
                    leftDown.Y,
                    _size.Width,
                    _size.Height,
                    Configuration.Parameters.IsEnabled,
                    Configuration.Parameters.SpeedMeasureMode);

            return base.InternalApply();
        }


        /// <summary>
        /// Задает установки по умолчанию
        /// </summary>
        protected override void InternalSetDefaults()
        {
            // Resets the drawn zone to the whole frame, then the screen's zone and its fields.
            _roiController.SetArea(AreaF.FullRect); // Обнавляем зону
            // The real-area size is left unchanged; only the zone and its eight fields are reset.
            ShowArea(AreaF.FullRect);
        }

        /// <summary>
        /// Определяет, поддерживает ли класс установки по умолчанию.
        /// </summary>
        public override bool SupportsSetDefaults => true;

        /// <summary>
        /// Scale between stored size and displayed size. It is an instance field initializer, so it
        /// is already set when the constructor body calls FillNumspec, despite its place in the
        /// file.
        /// </summary>
        private readonly int _factor = 1000;

        #region Component Designer generated code

        /// <summary>
        /// Two-column table: the coordinate panels sit top left, the real-area group top right, and
        /// the image host spans both columns below. The point fields have three decimals, step 0.01
        /// and maximum 1, and the size fields have maximum 1000000; the constructor overwrites
        /// their initial values.
        /// </summary>
        private void InitializeComponent()
        {
            this._host = new System.Windows.Forms.Panel();
            this._panelPoints = new System.Windows.Forms.Panel();
            this._panelPoint4 = new System.Windows.Forms.Panel();
            this._txtDownLeftPointY = new Recar2.UI.NumericUpDown();
            this.label5 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this._txtDownLeftPointX = new Recar2.UI.NumericUpDown();
            this.label8 = new System.Windows.Forms.Label();
            this._panelPoint3 = new System.Windows.Forms.Panel();
            this._txtDownRightPointY = new Recar2.UI.NumericUpDown();
            this.label3 = new System.Windows.Forms.Label();
            this._lblDownRightPoint = new System.Windows.Forms.Label();
            this._txtDownRightPointX = new Recar2.UI.NumericUpDown();
            this.label6 = new System.Windows.Forms.Label();
            this._panelPoint2 = new System.Windows.Forms.Panel();
            this._txtUpRightPointY = new Recar2.UI.NumericUpDown();
            this.label2 = new System.Windows.Forms.Label();
            this._lblUpRightPoint = new System.Windows.Forms.Label();
            this._txtUpRightPointX = new Recar2.UI.NumericUpDown();
            this.label4 = new System.Windows.Forms.Label();
            this._panelPoint1 = new System.Windows.Forms.Panel();
            this._txtUpLeftPointY = new Recar2.UI.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this._lblUpLeftPoint = new System.Windows.Forms.Label();
            this._txtUpLeftPointX = new Recar2.UI.NumericUpDown();
            this._lblText = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this._lblHeight = new System.Windows.Forms.Label();
            this._txtHeight = new Recar2.UI.NumericUpDown();
            this.label10 = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this._lblWidth = new System.Windows.Forms.Label();
            this._txtWidth = new Recar2.UI.NumericUpDown();
            this.label11 = new System.Windows.Forms.Label();
            this._tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this._grpRealArea = new System.Windows.Forms.GroupBox();
            this._panelPoints.SuspendLayout();
            this._panelPoint4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._txtDownLeftPointY)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._txtDownLeftPointX)).BeginInit();
            this._panelPoint3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._txtDownRightPointY)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._txtDownRightPointX)).BeginInit();
            this._panelPoint2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._txtUpRightPointY)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._txtUpRightPointX)).BeginInit();
            this._panelPoint1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._txtUpLeftPointY)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._txtUpLeftPointX)).BeginInit();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._txtHeight)).BeginInit();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._txtWidth)).BeginInit();
            this._tableLayoutPanel1.SuspendLayout();
            this._grpRealArea.SuspendLayout();
            this.SuspendLayout();
            // 
            // _host
            // 
            this._tableLayoutPanel1.SetColumnSpan(this._host, 2);
            this._host.Dock = System.Windows.Forms.DockStyle.Fill;
            this._host.Location = new System.Drawing.Point(3, 134);
            this._host.Name = "_host";
            this._host.Size = new System.Drawing.Size(614, 343);
            this._host.TabIndex = 0;
            // 
            // _panelPoints
            // 
            this._panelPoints.Controls.Add(this._panelPoint4);
            this._panelPoints.Controls.Add(this._panelPoint3);
            this._panelPoints.Controls.Add(this._panelPoint2);
            this._panelPoints.Controls.Add(this._panelPoint1);
            this._panelPoints.Location = new System.Drawing.Point(3, 3);
            this._panelPoints.Name = "_panelPoints";
            this._panelPoints.Size = new System.Drawing.Size(407, 125);
            this._panelPoints.TabIndex = 0;
            // 
            // _panelPoint4
            // 
            this._panelPoint4.Controls.Add(this._txtDownLeftPointY);
            this._panelPoint4.Controls.Add(this.label5);
            this._panelPoint4.Controls.Add(this.label7);
            this._panelPoint4.Controls.Add(this._txtDownLeftPointX);
            this._panelPoint4.Controls.Add(this.label8);
            this._panelPoint4.Location = new System.Drawing.Point(0, 93);
            this._panelPoint4.Name = "_panelPoint4";
            this._panelPoint4.Size = new System.Drawing.Size(412, 31);
            this._panelPoint4.TabIndex = 8;
            // 
            // _txtDownLeftPointY
            // 
            this._txtDownLeftPointY.AltBackColor = System.Drawing.Color.Bisque;
            this._txtDownLeftPointY.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._txtDownLeftPointY.BackColor = System.Drawing.Color.Empty;
            this._txtDownLeftPointY.DecimalPlaces = 3;
            this._txtDownLeftPointY.DefaultValue = 0m;
            this._txtDownLeftPointY.Increment = 0.01m;
            this._txtDownLeftPointY.Location = new System.Drawing.Point(312, 5);
            this._txtDownLeftPointY.Maximum = 1m;
            this._txtDownLeftPointY.Name = "_txtDownLeftPointY";
            this._txtDownLeftPointY.Size = new System.Drawing.Size(89, 20);
            this._txtDownLeftPointY.TabIndex = 5;
            this._txtDownLeftPointY.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this._txtDownLeftPointY.Value = 1m;
            // 
            // label5
            // 
            this.label5.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(292, 9);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(15, 13);
            this.label5.TabIndex = 4;
            this.label5.Text = "y:";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(3, 9);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(93, 13);
            this.label7.TabIndex = 2;
            this.label7.Text = "%DownLeftPoint%";
            // 
            // _txtDownLeftPointX
            // 
            this._txtDownLeftPointX.AltBackColor = System.Drawing.Color.Bisque;
            this._txtDownLeftPointX.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._txtDownLeftPointX.BackColor = System.Drawing.Color.Empty;
            this._txtDownLeftPointX.DecimalPlaces = 3;
            this._txtDownLeftPointX.DefaultValue = 0m;
            this._txtDownLeftPointX.Increment = 0.01m;
            this._txtDownLeftPointX.Location = new System.Drawing.Point(180, 5);
            this._txtDownLeftPointX.Maximum = 1m;
            this._txtDownLeftPointX.Name = "_txtDownLeftPointX";
            this._txtDownLeftPointX.Size = new System.Drawing.Size(89, 20);
            this._txtDownLeftPointX.TabIndex = 1;
            this._txtDownLeftPointX.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this._txtDownLeftPointX.Value = 1m;
            // 
            // label8
            // 
            this.label8.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(160, 9);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(15, 13);
            this.label8.TabIndex = 3;
            this.label8.Text = "x:";
            // 
            // _panelPoint3
            // 
            this._panelPoint3.Controls.Add(this._txtDownRightPointY);
            this._panelPoint3.Controls.Add(this.label3);
            this._panelPoint3.Controls.Add(this._lblDownRightPoint);
            this._panelPoint3.Controls.Add(this._txtDownRightPointX);
            this._panelPoint3.Controls.Add(this.label6);
            this._panelPoint3.Location = new System.Drawing.Point(0, 62);
            this._panelPoint3.Name = "_panelPoint3";
            this._panelPoint3.Size = new System.Drawing.Size(412, 31);
            this._panelPoint3.TabIndex = 7;
            // 
            // _txtDownRightPointY
            // 
            this._txtDownRightPointY.AltBackColor = System.Drawing.Color.Bisque;
            this._txtDownRightPointY.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._txtDownRightPointY.BackColor = System.Drawing.Color.Empty;
            this._txtDownRightPointY.DecimalPlaces = 3;
            this._txtDownRightPointY.DefaultValue = 0m;
            this._txtDownRightPointY.Increment = 0.01m;
            this._txtDownRightPointY.Location = new System.Drawing.Point(312, 5);
            this._txtDownRightPointY.Maximum = 1m;
            this._txtDownRightPointY.Name = "_txtDownRightPointY";
            this._txtDownRightPointY.Size = new System.Drawing.Size(89, 20);
            this._txtDownRightPointY.TabIndex = 5;
            this._txtDownRightPointY.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this._txtDownRightPointY.Value = 1m;
            // 
            // label3
            // 
            this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(292, 9);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(15, 13);
            this.label3.TabIndex = 4;
            this.label3.Text = "y:";
            // 
            // _lblDownRightPoint
            // 
            this._lblDownRightPoint.AutoSize = true;
            this._lblDownRightPoint.Location = new System.Drawing.Point(3, 9);
            this._lblDownRightPoint.Name = "_lblDownRightPoint";
            this._lblDownRightPoint.Size = new System.Drawing.Size(100, 13);
            this._lblDownRightPoint.TabIndex = 2;
            this._lblDownRightPoint.Text = "%DownRightPoint%";
            // 
            // _txtDownRightPointX
            // 
            this._txtDownRightPointX.AltBackColor = System.Drawing.Color.Bisque;
            this._txtDownRightPointX.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._txtDownRightPointX.BackColor = System.Drawing.Color.Empty;
            this._txtDownRightPointX.DecimalPlaces = 3;
            this._txtDownRightPointX.DefaultValue = 0m;
            this._txtDownRightPointX.Increment = 0.01m;
            this._txtDownRightPointX.Location = new System.Drawing.Point(180, 5);
            this._txtDownRightPointX.Maximum = 1m;
            this._txtDownRightPointX.Name = "_txtDownRightPointX";
            this._txtDownRightPointX.Size = new System.Drawing.Size(89, 20);
            this._txtDownRightPointX.TabIndex = 1;
            this._txtDownRightPointX.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this._txtDownRightPointX.Value = 1m;
            // 
            // label6
            // 
            this.label6.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(160, 9);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(15, 13);
            this.label6.TabIndex = 3;
            this.label6.Text = "x:";
            // 
            // _panelPoint2
            // 
            this._panelPoint2.Controls.Add(this._txtUpRightPointY);
            this._panelPoint2.Controls.Add(this.label2);
            this._panelPoint2.Controls.Add(this._lblUpRightPoint);
            this._panelPoint2.Controls.Add(this._txtUpRightPointX);
            this._panelPoint2.Controls.Add(this.label4);
            this._panelPoint2.Location = new System.Drawing.Point(0, 31);
            this._panelPoint2.Name = "_panelPoint2";
            this._panelPoint2.Size = new System.Drawing.Size(412, 31);
            this._panelPoint2.TabIndex = 6;
            // 
            // _txtUpRightPointY
            // 
            this._txtUpRightPointY.AltBackColor = System.Drawing.Color.Bisque;
            this._txtUpRightPointY.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._txtUpRightPointY.BackColor = System.Drawing.Color.Empty;
            this._txtUpRightPointY.DecimalPlaces = 3;
            this._txtUpRightPointY.DefaultValue = 0m;
            this._txtUpRightPointY.Increment = 0.01m;
            this._txtUpRightPointY.Location = new System.Drawing.Point(312, 5);
            this._txtUpRightPointY.Maximum = 1m;
            this._txtUpRightPointY.Name = "_txtUpRightPointY";
            this._txtUpRightPointY.Size = new System.Drawing.Size(89, 20);
            this._txtUpRightPointY.TabIndex = 5;
            this._txtUpRightPointY.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this._txtUpRightPointY.Value = 1m;
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(292, 9);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(15, 13);
            this.label2.TabIndex = 4;
            this.label2.Text = "y:";
            // 
            // _lblUpRightPoint
            // 
            this._lblUpRightPoint.AutoSize = true;
            this._lblUpRightPoint.Location = new System.Drawing.Point(3, 9);
            this._lblUpRightPoint.Name = "_lblUpRightPoint";
            this._lblUpRightPoint.Size = new System.Drawing.Size(86, 13);
            this._lblUpRightPoint.TabIndex = 2;
            this._lblUpRightPoint.Text = "%UpRightPoint%";
            // 
            // _txtUpRightPointX
            // 
            this._txtUpRightPointX.AltBackColor = System.Drawing.Color.Bisque;
            this._txtUpRightPointX.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._txtUpRightPointX.BackColor = System.Drawing.Color.Empty;
            this._txtUpRightPointX.DecimalPlaces = 3;
            this._txtUpRightPointX.DefaultValue = 0m;
            this._txtUpRightPointX.Increment = 0.01m;
            this._txtUpRightPointX.Location = new System.Drawing.Point(180, 5);
            this._txtUpRightPointX.Maximum = 1m;
            this._txtUpRightPointX.Name = "_txtUpRightPointX";
            this._txtUpRightPointX.Size = new System.Drawing.Size(89, 20);
            this._txtUpRightPointX.TabIndex = 1;
            this._txtUpRightPointX.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this._txtUpRightPointX.Value = 1m;
            // 
            // label4
            // 
            this.label4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(160, 9);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(15, 13);
            this.label4.TabIndex = 3;
            this.label4.Text = "x:";
            // 
            // _panelPoint1
            // 
            this._panelPoint1.Controls.Add(this._txtUpLeftPointY);
            this._panelPoint1.Controls.Add(this.label1);
            this._panelPoint1.Controls.Add(this._lblUpLeftPoint);
            this._panelPoint1.Controls.Add(this._txtUpLeftPointX);
            this._panelPoint1.Controls.Add(this._lblText);
            this._panelPoint1.Location = new System.Drawing.Point(0, 0);
            this._panelPoint1.Name = "_panelPoint1";
            this._panelPoint1.Size = new System.Drawing.Size(412, 31);
            this._panelPoint1.TabIndex = 4;
            // 
            // _txtUpLeftPointY
            // 
            this._txtUpLeftPointY.AltBackColor = System.Drawing.Color.Bisque;
            this._txtUpLeftPointY.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._txtUpLeftPointY.BackColor = System.Drawing.Color.Empty;
            this._txtUpLeftPointY.DecimalPlaces = 3;
            this._txtUpLeftPointY.DefaultValue = 0m;
            this._txtUpLeftPointY.Increment = 0.01m;
            this._txtUpLeftPointY.Location = new System.Drawing.Point(312, 5);
            this._txtUpLeftPointY.Maximum = 1m;
            this._txtUpLeftPointY.Name = "_txtUpLeftPointY";
            this._txtUpLeftPointY.Size = new System.Drawing.Size(89, 20);
            this._txtUpLeftPointY.TabIndex = 5;
            this._txtUpLeftPointY.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this._txtUpLeftPointY.Value = 1m;
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(292, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(15, 13);
            this.label1.TabIndex = 4;
            this.label1.Text = "y:";
            // 
            // _lblUpLeftPoint
            // 
            this._lblUpLeftPoint.AutoSize = true;
            this._lblUpLeftPoint.Location = new System.Drawing.Point(3, 9);
            this._lblUpLeftPoint.Name = "_lblUpLeftPoint";
            this._lblUpLeftPoint.Size = new System.Drawing.Size(79, 13);
            this._lblUpLeftPoint.TabIndex = 2;
            this._lblUpLeftPoint.Text = "%UpLeftPoint%";
            // 
            // _txtUpLeftPointX
            // 
            this._txtUpLeftPointX.AltBackColor = System.Drawing.Color.Bisque;
            this._txtUpLeftPointX.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._txtUpLeftPointX.BackColor = System.Drawing.Color.Empty;
            this._txtUpLeftPointX.DecimalPlaces = 3;
            this._txtUpLeftPointX.DefaultValue = 0m;
            this._txtUpLeftPointX.Increment = 0.01m;
            this._txtUpLeftPointX.Location = new System.Drawing.Point(180, 5);
            this._txtUpLeftPointX.Maximum = 1m;
            this._txtUpLeftPointX.Name = "_txtUpLeftPointX";
            this._txtUpLeftPointX.Size = new System.Drawing.Size(89, 20);
            this._txtUpLeftPointX.TabIndex = 1;
            this._txtUpLeftPointX.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this._txtUpLeftPointX.Value = 1m;
            // 
            // _lblText
            // 
            this._lblText.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._lblText.AutoSize = true;
            this._lblText.Location = new System.Drawing.Point(160, 9);
            this._lblText.Name = "_lblText";
            this._lblText.Size = new System.Drawing.Size(15, 13);
            this._lblText.TabIndex = 3;
            this._lblText.Text = "x:";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this._lblHeight);
            this.panel2.Controls.Add(this._txtHeight);
            this.panel2.Controls.Add(this.label10);
            this.panel2.Location = new System.Drawing.Point(3, 62);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(192, 31);
            this.panel2.TabIndex = 7;
            // 
            // _lblHeight
            // 
            this._lblHeight.AutoSize = true;
            this._lblHeight.Location = new System.Drawing.Point(3, 9);
            this._lblHeight.Name = "_lblHeight";
            this._lblHeight.Size = new System.Drawing.Size(54, 13);
            this._lblHeight.TabIndex = 2;
            this._lblHeight.Text = "%Height%";
            // 
            // _txtHeight
            // 
            this._txtHeight.AltBackColor = System.Drawing.Color.Bisque;
            this._txtHeight.BackColor = System.Drawing.Color.Empty;
            this._txtHeight.DefaultValue = 0m;
            this._txtHeight.Location = new System.Drawing.Point(60, 5);
            this._txtHeight.Maximum = 1000000m;
            this._txtHeight.Name = "_txtHeight";
            this._txtHeight.Size = new System.Drawing.Size(97, 20);
            this._txtHeight.TabIndex = 1;
            this._txtHeight.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this._txtHeight.Value = 999999m;
            // 
            // label10
            // 
            this.label10.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(156, 7);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(39, 13);
            this.label10.TabIndex = 3;
            this.label10.Text = "%mm%";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this._lblWidth);
            this.panel1.Controls.Add(this._txtWidth);
            this.panel1.Controls.Add(this.label11);
            this.panel1.Location = new System.Drawing.Point(3, 31);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(192, 31);
            this.panel1.TabIndex = 6;
            // 
            // _lblWidth
            // 
            this._lblWidth.AutoSize = true;
            this._lblWidth.Location = new System.Drawing.Point(3, 9);
            this._lblWidth.Name = "_lblWidth";
            this._lblWidth.Size = new System.Drawing.Size(51, 13);
            this._lblWidth.TabIndex = 2;
            this._lblWidth.Text = "%Width%";
            // 
            // _txtWidth
            // 
            this._txtWidth.AltBackColor = System.Drawing.Color.Bisque;
            this._txtWidth.BackColor = System.Drawing.Color.Empty;
            this._txtWidth.DefaultValue = 0m;
            this._txtWidth.Location = new System.Drawing.Point(60, 5);
            this._txtWidth.Maximum = 1000000m;
            this._txtWidth.Name = "_txtWidth";
            this._txtWidth.Size = new System.Drawing.Size(97, 20);
            this._txtWidth.TabIndex = 1;
            this._txtWidth.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this._txtWidth.Value = 999999m;
            // 
            // label11
            // 
            this.label11.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(156, 7);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(39, 13);
            this.label11.TabIndex = 3;
            this.label11.Text = "%mm%";
            // 
            // _tableLayoutPanel1
            // 
            this._tableLayoutPanel1.ColumnCount = 2;
            this._tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 66.6664F));
            this._tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.3336F));
            this._tableLayoutPanel1.Controls.Add(this._grpRealArea, 1, 0);
            this._tableLayoutPanel1.Controls.Add(this._panelPoints, 0, 0);
            this._tableLayoutPanel1.Controls.Add(this._host, 0, 1);
            this._tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this._tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this._tableLayoutPanel1.Name = "_tableLayoutPanel1";
            this._tableLayoutPanel1.RowCount = 2;
            this._tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tableLayoutPanel1.Size = new System.Drawing.Size(620, 480);
            this._tableLayoutPanel1.TabIndex = 2;
            // 
            // _grpRealArea
            // 
            this._grpRealArea.Controls.Add(this.panel2);
            this._grpRealArea.Controls.Add(this.panel1);
            this._grpRealArea.Dock = System.Windows.Forms.DockStyle.Fill;
            this._grpRealArea.Location = new System.Drawing.Point(416, 3);
            this._grpRealArea.Name = "_grpRealArea";
            this._grpRealArea.Size = new System.Drawing.Size(201, 125);
            this._grpRealArea.TabIndex = 0;
            this._grpRealArea.TabStop = false;
            this._grpRealArea.Text = "%RealArea%";
            // 
            // SpeedMeasureSetupControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this._tableLayoutPanel1);
            this.Name = "SpeedMeasureSetupControl";
            this.Size = new System.Drawing.Size(620, 480);
            this._panelPoints.ResumeLayout(false);
            this._panelPoint4.ResumeLayout(false);
            this._panelPoint4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._txtDownLeftPointY)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._txtDownLeftPointX)).EndInit();
            this._panelPoint3.ResumeLayout(false);
            this._panelPoint3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._txtDownRightPointY)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._txtDownRightPointX)).EndInit();
            this._panelPoint2.ResumeLayout(false);
            this._panelPoint2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._txtUpRightPointY)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._txtUpRightPointX)).EndInit();
            this._panelPoint1.ResumeLayout(false);
            this._panelPoint1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._txtUpLeftPointY)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._txtUpLeftPointX)).EndInit();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._txtHeight)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._txtWidth)).EndInit();
            this._tableLayoutPanel1.ResumeLayout(false);
            this._grpRealArea.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// One scope shared by every instance, named by a fixed string; Localize passes it when
        /// localizing the control.
        /// </summary>
        private static LocalizationScope LocalizationScope { get; } =
            new LocalizationScope("Recar2.Algorithms.SpeedMeasureSetupControl");

        /// <summary>
        /// Indexes into AreaF.Points; the values 0 to 3 match the order in which GetAreaFromNumeric
        /// and GetAreaFromParameters build the zone, and InternalApply relies on that order when
        /// saving.
        /// </summary>
        private static class DefaultPointConst
        {
            public const short LeftUpperPoint = 0; //верхний левый угол

            public const short RightUpperPoint = 1; //верхний правый угол

            public const short RighBottomPoint = 2; //нижний правый угол

            public const short LeftBottomPoint = 3; //нижний левый угол
        }
    }
}
