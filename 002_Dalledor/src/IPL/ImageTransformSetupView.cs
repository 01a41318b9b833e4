/*
 * Builds the editor side of the transform dialog. The constructor asks the context for one editor
 * control per transform and stacks them with TabPageBuilder. Spatial, affine and bounds editors go
 * on a geometry page, and color editors go on a color page. A tab bar is created only when at
 * least one page received a control. When any tracked editor raises Modified, the view rebuilds a
 * complete ImageTransformParameters from every tracked editor and assigns it to the parameters
 * source. The source therefore always receives a full snapshot, not a single changed item.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Dalledor.AppServices;
using Dalledor.Localization;
using Dalledor.Widgets;

namespace Dalledor.IPL
{
    public partial class ImageTransformSetupView : UserControl
    {
        private static LocalizationScope LocalizationScope { get; } = new LocalizationScope("Dalledor.IPL.ImageTransformSetupForm");

        public ImageTransformSetupView(ImageTransformSetupContext context, IParametersSource<ImageTransformParameters> parametersSource)
        {
            Verify.Argument.IsNotNull(context, nameof(context));
            Verify.Argument.IsNotNull(parametersSource, nameof(parametersSource));

            InitializeComponent();
            ParametersSource = parametersSource;

            // The geometry page starts active and the designer hides the color page. The
            // ActiveTabPage setter compares new values against this field.
            _activeTabPage = _pnlGeometry;
            // This list must exist before GenerateViews runs, because TabPageBuilder.AddView
            // appends editors to it.
            _controls = new List<Control>();
            GenerateViews(context, parametersSource.Parameters);

            // If neither page got a child, no tab bar is built, and _transformGroupSelector,
            // _geometryTab and _colorTab stay null.
            if (_pnlGeometry.HasChildren || _pnlColor.HasChildren)
            {
                _transformGroupSelector = new TabBarWidget { Layout = new WidgetLayout { Dock = DockStyle.Fill } };
                new WidgetHostControl
                {
                    Parent = _pnlTransfromGroupSelectorHost,
                    Dock = DockStyle.Fill,
                    Widget = _transformGroupSelector,
                };

                if (_pnlGeometry.HasChildren)
                {
                    _geometryTab = new TabHeaderWidget(new ImageAndTextContentWidget(
                        Images.Geometry,
                        new LocalizedString(LocalizationScope + "Spatial", "Geometry")
                    ), true);
                    _transformGroupSelector.Children.Add(_geometryTab);
                }

                if (_pnlColor.HasChildren)
                {
                    _colorTab = new TabHeaderWidget(new ImageAndTextContentWidget(
                         Images.Color,
                         new LocalizedString(LocalizationScope + "Color", "Color")
                     ), true);
                    _transformGroupSelector.Children.Add(_colorTab);
                }

                // The selected tab is mapped back to its page by reference, so selecting a header
                // switches which panel is visible.
                _transformGroupSelector.SelectedTabChanged += (s, e) =>
                {
                    if (_transformGroupSelector.SelectedTab == _geometryTab)
                        ActiveTabPage = _pnlGeometry;
                    else if (_transformGroupSelector.SelectedTab == _colorTab)
                        ActiveTabPage = _pnlColor;
                };
                // When only color editors exist, the color page becomes active. This shows the
                // color panel and hides the empty geometry panel.
                if (_geometryTab == null)
                    ActiveTabPage = _pnlColor;
            }
        }

        /// <summary>
        /// Lays out controls top to bottom on one page. It tracks the next free vertical position
        /// and how many views were added since the last separator.
        /// </summary>
        private sealed class TabPageBuilder
        {
            private int _yOffset;
            private int _count;

            private ImageTransformSetupView View { get; }
            private ImageTransformSetupContext Context { get; }
            private Control Parent { get; }

            public TabPageBuilder(
                ImageTransformSetupView view,
                ImageTransformSetupContext context,
                Control parent)
            {
                View = view;
                Context = context;
                Parent = parent;
            }

            /// <summary>
            /// Null parameters return before _count is increased. Parameters for which the context
            /// returns no control still increase _count, so a group that showed nothing can still
            /// be followed by a separator. Example: a control 40 px high placed at _yOffset 0 moves
            /// _yOffset to 45.
            /// </summary>
            public void AddView(IImageTransformParameters parameters)
            {
                if (parameters == null)
                    return;

                var control = Context.TryCreateControl(parameters);
                if (control != null)
                {
                    control.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                    control.Width = Parent.Width;
                    control.Top = _yOffset;
                    control.Parent = Parent;

                    _yOffset += control.Height + 5;

                    // Only controls that implement IImageTransformParametersView are wired to
                    // Modified and tracked. Other controls are placed on the page but are never
                    // read by GetParameters.
                    if (control is IImageTransformParametersView childView)
                    {
                        childView.Modified += View.OnChildViewModified;
                        View._controls.Add(control);
                    }
                }
                ++_count;
            }

            public void AddSeparator()
            {
                // No separator is added before the first group on a page, or twice in a row. The 1
                // px line is inset 10 px on each side. Example: at _yOffset 45 it is drawn at y
                // 50, and the next control starts at 51.
                if (_count != 0)
                {
                    var separator = new Panel
                    {
                        Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right,
                        Bounds = new Rectangle(10, _yOffset + 5, Parent.Width - 20, 1),
                        BackColor = SystemColors.ControlLight,
                        Parent = Parent,
                    };

                    _yOffset += separator.Height + 5;
                    _count = 0;
                }
            }
        }

        private readonly List<Control> _controls;
        private readonly TabBarWidget _transformGroupSelector;
        private readonly TabHeaderWidget _geometryTab;
        private readonly TabHeaderWidget _colorTab;
        private Control _activeTabPage;
        private Control ActiveTabPage
        {
            get { return _activeTabPage; }
            // Shows the new page before hiding the old one, so one panel is always visible while
            // switching.
            set
            {
                if (_activeTabPage != value)
                {
                    if (value != null)
                        value.Visible = true;

                    if (_activeTabPage != null)
                        _activeTabPage.Visible = false;

                    _activeTabPage = value;
                }
            }
        }

        [NotNull]
        private IParametersSource<ImageTransformParameters> ParametersSource { get; }

        /// <summary>
        /// Spatial, affine and bounds share one builder, so positions and separators carry on
        /// across these groups. A color builder is created only when there are color transforms.
        /// The parameter p is dereferenced, so it must not be null.
        /// </summary>
        private void GenerateViews(ImageTransformSetupContext context, ImageTransformParameters p)
        {
            var geometryViewsBuilder = new TabPageBuilder(this, context, _pnlGeometry);
            if ((p.SpatialTransforms != null) && (p.SpatialTransforms.Count > 0))
            {
                geometryViewsBuilder.AddSeparator();
                foreach (var parameters in p.SpatialTransforms)
                {
                    geometryViewsBuilder.AddView(parameters);
                }
            }
            if ((p.AffineTransforms != null) && (p.AffineTransforms.Count > 0))
            {
                geometryViewsBuilder.AddSeparator();
                foreach (var parameters in p.AffineTransforms)
                {
                    geometryViewsBuilder.AddView(parameters);
                }
            }
            if (p.Bounds != null)
            {
                geometryViewsBuilder.AddSeparator();
                geometryViewsBuilder.AddView(p.Bounds);
            }

            if ((p.ColorTransforms != null) && (p.ColorTransforms.Count > 0))
            {
                var colorViewsBuilder = new TabPageBuilder(this, context, _pnlColor);
                colorViewsBuilder.AddSeparator();
                foreach (var parameters in p.ColorTransforms)
                {
                    colorViewsBuilder.AddView(parameters);
                }
            }
        }

        /// <summary>
        /// The sender is ignored: any single edit rebuilds the full parameter set and replaces the
        /// source's Parameters.
        /// </summary>
        private void OnChildViewModified(object sender, EventArgs e)
        {
            ParametersSource.Parameters = GetParameters();
        }

        /// <summary>
        /// _controls is kept in creation order, so each rebuilt list follows the input order, minus
        /// editors that return null. A switch takes the first case that matches, so a bounds editor
        /// is sent to bounds even if it also matches a later interface.
        /// </summary>
        private ImageTransformParameters GetParameters()
        {
            List<IImageTransformParameters<ISpatialImageTransform>> spatialTransforms = null;
            List<IImageTransformParameters<IAffineImageTransform>> affineTransforms = null;
            List<IImageTransformParameters<IColorImageTransform>> colorTransforms = null;
            IImageTransformParameters<ISpatialImageTransform> bounds = null;

            foreach (var control in _controls)
            {
                switch (control)
                {
                    case BoundsImageTransformView boundsView:
                        bounds = boundsView.GetParameters();
                        break;
                    case IImageTransformParametersView<IImageTransformParameters<ISpatialImageTransform>> spatialView:
                        AddIfNotNull(ref spatialTransforms, spatialView.GetParameters());
                        break;
                    case IImageTransformParametersView<IImageTransformParameters<IAffineImageTransform>> affineView:
                        AddIfNotNull(ref affineTransforms, affineView.GetParameters());
                        break;
                    case IImageTransformParametersView<IImageTransformParameters<IColorImageTransform>> colorView:
                        AddIfNotNull(ref colorTransforms, colorView.GetParameters());
                        break;
                    default:
                        break;
                }
            }

            // A category stays null when no editor of that kind returned parameters. If several
            // bounds editors exist, the last one wins.
            return new ImageTransformParameters(spatialTransforms, affineTransforms, colorTransforms, bounds);
        }
    }

    partial class ImageTransformSetupView
    {
        /// <summary>
        /// Creates the list only on the first non-null value, so an empty category stays null
        /// rather than becoming an empty list. It returns whether the value was added.
        /// </summary>
        internal static bool AddIfNotNull<T>(ref List<T> list, T value) where T : class
        {
            if (value == null)
                return false;
            if (list == null)
                list = new List<T>();
            list.Add(value);
            return true;
        }
    }
}
