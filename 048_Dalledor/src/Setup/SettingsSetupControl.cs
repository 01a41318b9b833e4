/*
 * Builds a page of per-setting editor controls from a list of named parameters, grouped by
 * category into either stacked group boxes or tab pages. FilterParameters keeps the parameters the
 * filter accepts and buckets them by category, CreateSettingControl builds and wires each editor,
 * and the two layout methods stack editors vertically, size the inner panel and this control, and
 * cap the height at MaxHeight. Each editor's ValueChanged marks the page modified, and the base
 * class's apply, cancel and set-defaults hooks fan out to the editors held in _controls. The
 * layout is rebuilt on load, on each SetSettingList call, and when the category style changes
 * after a layout already exists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Dalledor.Setup.Controls;
using Dalledor.Setup.Settings;

namespace Dalledor.Setup
{
	using Math = System.Math;
    public class SettingsSetupControl : CommonSetupControl
    {
        private const int VERTICAL_SPACING = 3;
        private const int HORIZONTAL_SPACING = 1;
        /// <summary>
        /// Top, left and right anchoring makes containers and editors stretch with their parent's
        /// width while keeping a fixed height.
        /// </summary>
        private const AnchorStyles DEFAULT_ANCHOR = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

        /// <summary>
        /// Holds the editors currently shown, in creation order; it is emptied and refilled on
        /// every rebuild, and ReCreateSettingControl replaces entries in place by index.
        /// </summary>
        protected readonly List<BaseSettingControl> _controls;
        protected ISettingFilter _filter;
        protected IEnumerable<INamedParameter> _settings;
        /// <summary>
        /// One tooltip provider is shared by all editors, and RemoveAll clears it on each rebuild.
        /// </summary>
        private readonly ToolTip _toolTip;
        /// <summary>
        /// Inner panel holding every category container; it is sized to the full content height so
        /// that, when that exceeds MaxHeight, this control's AutoScroll can scroll it.
        /// </summary>
        private readonly Panel _pnlContainer;

        /// <summary>
        /// Default buffering for editors whose options say Inherit or name an unlisted mode.
        /// </summary>
        private bool _bufferedMode;
        private CategoryDisplayStyle _categoryDisplayStyle;

        private IContainer components;

        public string DefaultCategoryName { get; set; }

        public CategoryDisplayStyle CategoryDisplayStyle
        {
            get { return _categoryDisplayStyle; }
            set
            {
                _categoryDisplayStyle = value;
                // Rebuild only when a layout already exists; otherwise OnLoad builds it with the
                // new style.
                if (_pnlContainer.Controls.Count != 0) LoadSettingList();
            }
        }

        /// <summary>
        /// Zero means no cap; any other value limits this control's height, and taller content
        /// scrolls.
        /// </summary>
        public int MaxHeight { get; set; }

        /// <summary>
        /// When true, layouts size the label area from the editors' preferred widths; the public
        /// SetLabelAreaWidth sets it to false so later rebuilds keep the fixed width.
        /// </summary>
        public bool AutoSizeLabelWidth { get; set; }

        public bool BufferedMode
        {
            get { return _bufferedMode; }
            set
            {
                if (_bufferedMode == value) return;

                _bufferedMode = value;

                // Only editors whose options say Inherit follow the new value; ForceBuffered and
                // ForceImmediate editors keep their own setting.
                foreach (var ctl in _controls)
                {
                    if (ctl.NamedParameter.SettingControlOptions.BufferMode == ControlBufferMode.Inherit)
                        ctl.BufferedMode = _bufferedMode;
                }
            }
        }

        public IEnumerable<INamedParameter> Settings => _settings;

        public ISettingFilter SettingFilter => _filter;

        public int LabelAreaWidth { get; private set; }

        public override bool SupportsSetDefaults => true;

        public SettingsSetupControl(ISettingFilter filter)
        {
            // _settings stays null here until SetSettingList is called, and LoadSettingList then
            // shows an empty page.
            Verify.Argument.IsNotNull(filter, "filter");

            // The panel is created before InitializeComponent but gets its parent only in OnLoad.
            _pnlContainer = new Panel() { Anchor = DEFAULT_ANCHOR };
            InitializeComponent();
            _controls = new List<BaseSettingControl>();
            _filter = filter;
            _toolTip = new ToolTip();
            AutoSizeLabelWidth = true;
            // 110 matches the lower clamp applied in SetLabelAreaWidth.
            LabelAreaWidth = 110;
        }

        public SettingsSetupControl()
            : this(FilterAllowAll.Instance)
        {
        }

        public SettingsSetupControl(IEnumerable<INamedParameter> settings, ISettingFilter filter)
        {
            Verify.Argument.IsNotNull(settings, "settings");
            Verify.Argument.IsNotNull(filter, "filter");

            _pnlContainer = new Panel() { Anchor = DEFAULT_ANCHOR };
            InitializeComponent();
            _controls = new List<BaseSettingControl>();
            _settings = settings;
            _filter = filter;
            _toolTip = new ToolTip();
            AutoSizeLabelWidth = true;
            LabelAreaWidth = 110;
        }

        public SettingsSetupControl(IEnumerable<INamedParameter> settings)
            : this(settings, FilterAllowAll.Instance)
        {
        }

        public SettingsSetupControl(IEnumerable<ISetting> settings, ISettingFilter filter)
        {
            Verify.Argument.IsNotNull(settings, "settings");
            Verify.Argument.IsNotNull(filter, "filter");

            _pnlContainer = new Panel() { Anchor = DEFAULT_ANCHOR };
            InitializeComponent();
            _controls = new List<BaseSettingControl>();
            // Cast and ToList take a snapshot, so later changes to the source sequence are not
            // seen, whereas the INamedParameter constructor keeps the given sequence and
            // enumerates it again on each rebuild.
            _settings = settings.Cast<INamedParameter>().ToList();
            _filter = filter;
            _toolTip = new ToolTip();
            AutoSizeLabelWidth = true;
            LabelAreaWidth = 110;
        }

        public SettingsSetupControl(IEnumerable<ISetting> settings)
            : this(settings, FilterAllowAll.Instance)
        {
        }

        public void SetSettingList(IEnumerable<ISetting> settings)
        {
            Verify.Argument.IsNotNull(settings, "settings");

            // Every existing editor runs LoadSavedValue, the same step Cancel performs, before the
            // list is replaced; LoadSettingList then unhooks and disposes those editors.
            _controls.ForEach((control) => control.LoadSavedValue());
            _settings = settings.Cast<INamedParameter>().ToList();
            LoadSettingList();
        }

        public void SetSettingList(IEnumerable<INamedParameter> settings)
        {
            Verify.Argument.IsNotNull(settings, "settings");

            _controls.ForEach((control) => control.LoadSavedValue());
            _settings = settings;
            LoadSettingList();
        }

        public void SetSettingList(IEnumerable<INamedParameter> settings, ISettingFilter filter)
        {
            Verify.Argument.IsNotNull(settings, "settings");
            Verify.Argument.IsNotNull(filter, "filter");

            // The filter is stored before delegating so that the rebuild inside SetSettingList
            // already uses it.
            _filter = filter;
            SetSettingList(settings);
        }

        public void SetSettingList(IEnumerable<ISetting> settings, ISettingFilter filter)
        {
            Verify.Argument.IsNotNull(settings, "settings");
            Verify.Argument.IsNotNull(filter, "filter");

            _filter = filter;
            SetSettingList(settings);
        }

        public void SetLabelAreaWidth(int labelAreaWidth)
        {
            // Passing false turns AutoSizeLabelWidth off, so this width survives later rebuilds.
            SetLabelAreaWidth(labelAreaWidth, false);
        }

        public BaseSettingControl GetParameterControl(INamedParameter parameter)
        {
            Verify.Argument.IsNotNull(parameter, "parameter");

            // Matches by Name, not by reference; returns null when no editor matches and the first
            // one when names repeat.
            return _controls.FirstOrDefault((ctl) => ctl.NamedParameter.Name == parameter.Name);
        }

        public void ReCreateSettingControl(INamedParameter parameter)
        {
            Verify.Argument.IsNotNull(parameter, "parameter");

            BaseSettingControl found = null;
            // The index is counted by hand so the replacement can take the same slot in _controls.
            int foundIndex = 0;
            foreach (BaseSettingControl ctl in _controls)
            {
                if (ctl.NamedParameter.Name == parameter.Name)
                {
                    found = ctl;
                    break;
                }
                foundIndex++;
            }
            // When no editor has that name, nothing changes.
            if (found != null)
            {
                SettingControlOptions options = parameter.SettingControlOptions;
                BaseSettingControl newControl = parameter.CreateSettingControl();
                // The new editor takes over the bounds, anchor, parent and buffering of the one it
                // replaces; buffering is copied from the old editor, not worked out again from
                // options.BufferMode.
                newControl.Bounds = found.Bounds;
                newControl.Anchor = found.Anchor;
                newControl.Parent = found.Parent;
                newControl.BufferedMode = found.BufferedMode;
                if (!String.IsNullOrEmpty(options.ToolTip))
                    SetToolTip(newControl, options.ToolTip);
                newControl.ValueChanged += OnSettingValueChanged;
                // Detaching and unhooking before Dispose keeps the disposed editor out of the
                // layout and stops it from calling Modify.
                found.Parent = null;
                found.ValueChanged -= OnSettingValueChanged;
                found.Dispose();
                _controls[foundIndex] = newControl;
            }
        }

        public void Cancel()
        {
            _controls.ForEach((control) => control.LoadSavedValue());
        }

        protected override void OnLoad(EventArgs e)
        {
            // The panel gets its parent only on first load, and the list is built after
            // base.OnLoad has run.
            if (_pnlContainer.Parent == null) _pnlContainer.Parent = this;
            base.OnLoad(e);

            LoadSettingList();
        }

        protected override void InternalUpdateControl()
        {
            // Each editor refreshes from its parameter, and that value becomes the saved baseline
            // that Cancel and LoadSavedValue go back to.
            foreach (BaseSettingControl control in _controls)
            {
                control.RefreshValue();
                control.SaveCurrentValue();
            }
        }

        protected override void InternalAfterSetup()
        {
            // If edits are still pending when setup ends, they are dropped through Cancel.
            if (IsModify)
            {
                Cancel();
            }
        }

        protected override bool InternalApply()
        {
            foreach (BaseSettingControl control in _controls)
            {
                // Every editor records its current value as the new baseline, but only buffered
                // editors also call ApplyValue; the method always reports success.
                control.SaveCurrentValue();
                if (control.BufferedMode)
                    control.ApplyValue();
            }

            return true;
        }

        protected override void InternalSetDefaults()
        {
            _controls.ForEach((control) => control.SetDefaultValue());
        }

        /// <summary>
        /// Lays out one container per category, top to bottom, with editors stacked inside each,
        /// then sets one label width for all editors.
        /// </summary>
        private void LoadSettingListWithGroupBoxes()
        {
            BeginLoadSettings();

            var groups = FilterParameters(_settings, _filter);

            int totalHeight = 0;
            // labelWidth starts at 110 and grows to the widest preferred label width across all
            // groups, not per group.
            int labelWidth = 110;
            foreach (var group in groups)
            {
                var parameters = group.Value;

                Control categoryContainer;
                // A named category gets a GroupBox titled with its display name, the default
                // category gets a GroupBox titled DefaultCategoryName when that is set, and
                // otherwise it gets a plain panel with no caption.
                if (group.Key != SettingCategory.Default)
                {
                    categoryContainer = new GroupBox()
                    {
                        Text = group.Key.DisplayName,
                        Width = _pnlContainer.Width,
                        Anchor = DEFAULT_ANCHOR,
                        Location = new Point(0, totalHeight),
                        Parent = _pnlContainer,
                    };
                }
                else if (!String.IsNullOrEmpty(this.DefaultCategoryName))
                {
                    categoryContainer = new GroupBox()
                    {
                        Text = this.DefaultCategoryName,
                        Width = _pnlContainer.Width,
                        Anchor = DEFAULT_ANCHOR,
                        Location = new Point(0, totalHeight),
                        Parent = _pnlContainer,
                    };
                }
                else
                {
                    categoryContainer = new Panel()
                    {
                        Width = _pnlContainer.Width,
                        Anchor = DEFAULT_ANCHOR,
                        Location = new Point(0, totalHeight),
                        Parent = _pnlContainer,
                    };
                }
                // Layout stays suspended while editors are added and is resumed once the
                // container's height is final.
                categoryContainer.SuspendLayout();

                Size displayRectSize = categoryContainer.DisplayRectangle.Size;
                // Editors are 2 px narrower than the client area and start 1 px in and 3 px below
                // its top.
                int horizontalSize = displayRectSize.Width - 2;
                int locX = categoryContainer.DisplayRectangle.X + 1;
                int locY = categoryContainer.DisplayRectangle.Y + 3;
                foreach (var parameter in parameters)
                {
                    var parameterControl = this.CreateSettingControl(
                        parameter,
                        categoryContainer,
                        new Point(locX, locY),
                        horizontalSize);
                    labelWidth = Math.Max(parameterControl.PreferredLabelAreaWidth, labelWidth);

                    _controls.Add(parameterControl);
                    // Editors are separated by 3 px, so locY ends 3 px below the last editor.
                    locY += parameterControl.Height + 3;
                }
                // The outer height minus (DisplayRectangle.Bottom - 1) is the border below the
                // client area; for example Height 100, Bottom 97 and locY 60 give 60 + 100 - 96 =
                // 64.
                categoryContainer.Height = locY + categoryContainer.Height - (categoryContainer.DisplayRectangle.Bottom - 1);
                // Containers are 6 px apart, and the trailing 6 px is removed once after the loop.
                totalHeight += categoryContainer.Height + 6;
                categoryContainer.ResumeLayout(true);
            }

            totalHeight -= 6;

            int newHeight = totalHeight;
            // For example, 500 px of content with MaxHeight 300 leaves the panel 500 px tall
            // inside a 300 px control that scrolls; otherwise both take the content height.
            if (MaxHeight != 0 && newHeight > MaxHeight)
            {
                _pnlContainer.Size = new Size(Width, newHeight);
                this.Height = MaxHeight;
                AutoScroll = true;
            }
            else
            {
                _pnlContainer.Size = new Size(Width, newHeight);
                this.Height = newHeight;
            }

            EndLoadSettings();

            // Passing true leaves AutoSizeLabelWidth as it is; the width chosen here is still
            // clamped to 110..181.
            SetLabelAreaWidth(this.AutoSizeLabelWidth ? labelWidth : this.LabelAreaWidth, true);
        }

        /// <summary>
        /// Parameters the filter rejects are dropped, each category keeps its parameters in input
        /// order, and a category with no accepted parameter gets no entry, so no empty container or
        /// tab is built.
        /// </summary>
        private static Dictionary<SettingCategory, LinkedList<INamedParameter>> FilterParameters(IEnumerable<INamedParameter> parameters, ISettingFilter filter)
        {
            Verify.Argument.IsNotNull(parameters, "parameters");
            Verify.Argument.IsNotNull(filter, "filter");

            Dictionary<SettingCategory, LinkedList<INamedParameter>> groups = new Dictionary<SettingCategory, LinkedList<INamedParameter>>();
            foreach (var parameter in parameters)
            {
                if (filter.Filter(parameter))
                {
                    if (!groups.TryGetValue(parameter.Category, out var categoryGroup))
                    {
                        categoryGroup = new LinkedList<INamedParameter>();
                        groups.Add(parameter.Category, categoryGroup);
                    }
                    categoryGroup.AddLast(parameter);
                }
            }

            return groups;
        }

        /// <summary>
        /// Clears the panel, unhooks and disposes every editor, empties _controls and drops all
        /// tooltips, leaving panel layout suspended; EndLoadSettings must follow to resume it.
        /// </summary>
        private void BeginLoadSettings()
        {
            _pnlContainer.SuspendLayout();

            _pnlContainer.Controls.Clear();
            foreach (var parameterControl in _controls)
            {
                parameterControl.ValueChanged -= OnSettingValueChanged;
                parameterControl.Dispose();
            }
            _controls.Clear();
            _toolTip.RemoveAll();
        }

        private void EndLoadSettings()
        {
            _pnlContainer.ResumeLayout(true);
        }

        private void LoadSettingList()
        {
            // With no settings, the page is only cleared.
            if (_settings == null)
            {
                BeginLoadSettings();
                EndLoadSettings();
                return;
            }

            // A style matching neither case builds nothing and leaves the current layout in place.
            switch (_categoryDisplayStyle)
            {
                case CategoryDisplayStyle.GroupBoxes:
                    {
                        LoadSettingListWithGroupBoxes();
                        break;
                    }
                case CategoryDisplayStyle.Tabs:
                    {
                        LoadSettingListWithTabs();
                        break;
                    }
            }
        }

        private BaseSettingControl CreateSettingControl(
            INamedParameter parameter,
            Control parentControl,
            Point location,
            int width)
        {
            var parameterControl = parameter.CreateSettingControl();
            var options = parameter.SettingControlOptions;
            // Inherit and any unlisted mode follow the page's BufferedMode, while the two Force
            // modes fix buffering for this editor.
            switch (options.BufferMode)
            {
                case ControlBufferMode.Inherit:
                    parameterControl.BufferedMode = _bufferedMode;
                    break;
                case ControlBufferMode.ForceBuffered:
                    parameterControl.BufferedMode = true;
                    break;
                case ControlBufferMode.ForceImmediate:
                    parameterControl.BufferedMode = false;
                    break;
                default:
                    parameterControl.BufferedMode = _bufferedMode;
                    break;
            }
            if (!String.IsNullOrEmpty(options.ToolTip))
                SetToolTip(parameterControl, options.ToolTip);
            parameterControl.Location = location;
            parameterControl.Anchor = DEFAULT_ANCHOR;
            parameterControl.Width = width;
            // The parent is set last, after location, anchor and width, and the handler makes any
            // value change mark the page modified.
            parameterControl.Parent = parentControl;
            parameterControl.ValueChanged += this.OnSettingValueChanged;

            return parameterControl;
        }

        /// <summary>
        /// Builds one TabControl with a tab per category; label width is chosen per tab, and the
        /// control's height fits the tallest tab.
        /// </summary>
        private void LoadSettingListWithTabs()
        {
            BeginLoadSettings();

            var groups = FilterParameters(_settings, _filter);

            int totalHeight = 0;
            var tabControl = new TabControl() { Anchor = DEFAULT_ANCHOR };
            tabControl.Width = this.ClientSize.Width;
            // The temporary height of 100 lets the gap between Height and DisplayRectangle.Height
            // be measured later as the tab strip and border size.
            tabControl.Height = 100;

            foreach (var group in groups)
            {
                var parameters = group.Value;

                TabPage tabPage;
                // The caption is the category's display name unless it is the default category and
                // DefaultCategoryName is set.
                if (group.Key != SettingCategory.Default || String.IsNullOrEmpty(this.DefaultCategoryName))
                {
                    tabPage = new TabPage(group.Key.DisplayName);
                    // Pages get a fixed width of 363 before joining the TabControl, and editors
                    // are 6 px narrower than the page's client area.
                    tabPage.Width = 363;
                    tabPage.UseVisualStyleBackColor = true;
                }
                else
                {
                    tabPage = new TabPage(this.DefaultCategoryName);
                    tabPage.Width = 363;
                    tabPage.UseVisualStyleBackColor = true;
                }

                var displayRect = tabPage.DisplayRectangle;
                Size displayRectSize = displayRect.Size;
                int horizontalSize = displayRectSize.Width - 6;
                int locX = displayRect.X + 1;
                int locY = displayRect.Y + 3;
                // Each tab has its own label width, starting at 110 and capped at 181 on every
                // step, the same range SetLabelAreaWidth enforces.
                int labelWidth = 110;
                foreach (var parameter in parameters)
                {
                    var parameterControl = this.CreateSettingControl(
                        parameter,
                        tabPage,
                        new Point(locX, locY),
                        horizontalSize);
                    labelWidth = Math.Max(parameterControl.PreferredLabelAreaWidth, labelWidth);

                    _controls.Add(parameterControl);

                    locY += parameterControl.Height + 3;
                    labelWidth = Math.Min(labelWidth, 181);
                }

                // Widths are set per tab directly rather than through SetLabelAreaWidth, so the
                // LabelAreaWidth property does not change in tab mode.
                if (AutoSizeLabelWidth)
                {
                    foreach (BaseSettingControl ctl in tabPage.Controls)
                    {
                        ctl.SetLabelAreaWidth(labelWidth);
                    }
                }
                else
                {
                    foreach (BaseSettingControl ctl in tabPage.Controls)
                    {
                        ctl.SetLabelAreaWidth(LabelAreaWidth);
                    }
                }

                // totalHeight ends as the largest locY over all tabs.
                if (locY > totalHeight)
                    totalHeight = locY;

                tabControl.TabPages.Add(tabPage);
            }

            totalHeight -= 6;

            // For example, a TabControl 100 px tall with a 74 px client area has 26 px of chrome,
            // so 200 px of content gives 26 + 6 + 200 = 232.
            int tabControlHeightDifference = tabControl.Height - tabControl.DisplayRectangle.Height + 6 + totalHeight;

            int newHeight = tabControlHeightDifference;
            // When over MaxHeight, the TabControl itself is capped and each page scrolls, rather
            // than this control.
            if (MaxHeight != 0 && newHeight > MaxHeight)
            {
                tabControl.Height = MaxHeight;
                this.Height = MaxHeight;
                _pnlContainer.Size = new Size(Width, MaxHeight);
                foreach (TabPage page in tabControl.TabPages)
                    page.AutoScroll = true;

            }
            else
            {
                tabControl.Height = newHeight;
                this.Height = newHeight;
                _pnlContainer.Size = new Size(Width, newHeight);
            }

            // The TabControl is added only after it has been sized, and EndLoadSettings then
            // resumes the panel's layout.
            _pnlContainer.Controls.Add(tabControl);

            EndLoadSettings();
        }

        /// <summary>
        /// Clamps to 110..181, so 90 becomes 110 and 250 becomes 181, then stores the value and
        /// pushes it to every editor.
        /// </summary>
        private void SetLabelAreaWidth(int labelAreaWidth, bool privateCall)
        {
            if (!privateCall)
                AutoSizeLabelWidth = false;

            const int MIN_LABEL_WIDTH = 110;
            const int MAX_LABEL_WIDTH = 181;

            if (labelAreaWidth < MIN_LABEL_WIDTH) labelAreaWidth = MIN_LABEL_WIDTH;
            else if (labelAreaWidth > MAX_LABEL_WIDTH) labelAreaWidth = MAX_LABEL_WIDTH;

            LabelAreaWidth = labelAreaWidth;

            foreach (BaseSettingControl ctl in _controls)
            {
                ctl.SetLabelAreaWidth(labelAreaWidth);
            }
        }

        /// <summary>
        /// For an editor with children, the tooltip goes on each direct child instead of the
        /// editor; deeper descendants are not covered.
        /// </summary>
        private void SetToolTip(Control control, string toolTip)
        {
            if (control.Controls.Count > 0)
            {
                foreach (Control ctl in control.Controls)
                {
                    _toolTip.SetToolTip(ctl, toolTip);
                }
            }
            else
            {
                _toolTip.SetToolTip(control, toolTip);
            }
        }

        private void OnSettingValueChanged(object sender, EventArgs e)
        {
            // Any editor's value change flags the whole page as modified through the base class.
            this.Modify();
        }

        #region setup designer codes

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // SettingsSetupControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Name = "SettingsSetupControl";
            this.Size = new System.Drawing.Size(373, 295);
            this.ResumeLayout(false);
        }

        #endregion

        #endregion
    }
}
