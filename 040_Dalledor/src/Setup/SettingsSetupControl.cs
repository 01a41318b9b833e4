/*
 * Builds a panel of editor controls for a list of named parameters and tracks edits through the
 * modify and apply cycle of CommonSetupControl. LoadSettingList runs FilterParameters to keep the
 * parameters the filter accepts, grouped by category. It then lays out one BaseSettingControl per
 * parameter, in group boxes or tab pages, inside a single panel. This runs on load and again
 * whenever the list, the filter or an already built display style is replaced. Each built
 * control's ValueChanged calls Modify, so an edit sets IsModify and raises Modified unless modify
 * is suspended. Apply stores the current values and pushes the buffered ones, while Cancel, or
 * AfterSetup without an Apply, reloads the saved values.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Dalledor.Setup.Controls;
using Dalledor.Setup.Settings;

namespace Dalledor.Setup
{
    public class SettingsSetupControl : CommonSetupControl
    {
        /// <summary>
        /// Gap in pixels between consecutive setting controls. It is doubled between category
        /// containers, and in tab mode it also enters the height of the tallest tab.
        /// </summary>
        private const int VERTICAL_SPACING = 3;
        /// <summary>
        /// Left inset of each setting control inside a group box or a plain panel container; tab
        /// pages use a literal 1 instead.
        /// </summary>
        private const int HORIZONTAL_SPACING = 1;
        private const AnchorStyles DEFAULT_ANCHOR = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

        /// <summary>
        /// Every setting control currently built, in the order it was laid out. BeginLoadSettings
        /// disposes and clears them, each rebuild refills them, and ReCreateSettingControl swaps
        /// one in place, so the index order follows the layout order.
        /// </summary>
        [CLSCompliant( false )]
        protected readonly List<BaseSettingControl> _controls;

        [CLSCompliant( false )]
        protected ISettingFilter _filter;

        /// <summary>
        /// Null when the control is built with only a filter, in which case LoadSettingList just
        /// empties the panel. The IGeneralSetting overloads store a copied list, while the
        /// INamedParameter overloads keep the given sequence, which is enumerated again on each
        /// rebuild.
        /// </summary>
        [CLSCompliant( false )]
        protected IEnumerable<INamedParameter> _settings;

        private readonly ToolTip _toolTip;
        /// <summary>
        /// The single child that holds every container. It is attached to this control in OnLoad,
        /// so its contents appear only after the first load.
        /// </summary>
        private readonly Panel _pnlContainer = new Panel(){ Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right };
        private bool _bufferedMode;
        private CategoryDisplayStyle _categoryDisplayStyle;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// The name of the Category associated with the settings without category explicitly specified.
        /// </summary>
        public string DefaultCategoryName
        {
            get;
            set;
        }

        /// <summary>
        /// How should categories be displayed
        /// </summary>
        public CategoryDisplayStyle CategoryDisplayStyle
        {
            get
            {
                return _categoryDisplayStyle;
            }

            set
            {
                // Rebuilds only when the panel already holds something. Setting the style before
                // the first load just records it, and OnLoad then does the building.
                _categoryDisplayStyle = value;
                if( _pnlContainer.Controls.Count != 0 )
                    LoadSettingList();
            }
        }

        /// <summary>
        /// Maximum height of the control.
        /// </summary>
        public int MaxHeight
        {
            get;
            set;
        }

        /// <summary>
        /// Whether the width of the area containing labels for the setting controls is chosen automatically.
        /// </summary>
        public bool AutoSizeLabelWidth
        {
            get;
            set;
        }

        /// <summary>
        /// if true all of the setting controls on the setup control will use a buffer that they update and the setup control applies when true otherwise they will immediately apply.
        /// </summary>
        public bool BufferedMode
        {
            get
            {
                return _bufferedMode;
            }

            set
            {
                // Only controls whose options say Inherit follow this flag; ForceBuffered and
                // ForceImmediate controls keep the mode CreateSettingControl gave them. Controls
                // built later read _bufferedMode in CreateSettingControl.
                if( _bufferedMode == value )
                    return;
                _bufferedMode = value;
                foreach( BaseSettingControl control in _controls )
                {
                    if( control.NamedParameter.SettingControlOptions.BufferMode == ControlBufferMode.Inherit )
                        control.BufferedMode = _bufferedMode;
                }
            }
        }

        public IEnumerable<INamedParameter> Settings
        {
            get
            {
                return _settings;
            }
        }

        public ISettingFilter SettingFilter
        {
            get
            {
                return _filter;
            }
        }

        /// <summary>
        /// Starts at 110. Every later write goes through SetLabelAreaWidth, which keeps the value
        /// between 110 and 181. Tab layout does not update it.
        /// </summary>
        public int LabelAreaWidth
        {
            get;
            private set;
        }

        public override bool SupportsSetDefaults
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Leaves _settings null, so until SetSettingList is called a load produces an empty panel.
        /// InitializeComponent runs before any field is set.
        /// </summary>
        public SettingsSetupControl( ISettingFilter filter )
        {
            Verify.Argument.IsNotNull( filter, "filter" );
            InitializeComponent();
            _controls = new List<BaseSettingControl>();
            _filter = filter;
            _toolTip = new ToolTip();
            AutoSizeLabelWidth = true;
            LabelAreaWidth = 110;
        }

        /// <summary>
        /// Accepts every parameter through FilterAllowAll.
        /// </summary>
        public SettingsSetupControl() : this( FilterAllowAll.Instance )
        {
        }

        public SettingsSetupControl( IEnumerable<INamedParameter> settings, ISettingFilter filter )
        {
            Verify.Argument.IsNotNull( settings, "settings" );
            Verify.Argument.IsNotNull( filter, "filter" );
            InitializeComponent();
            _controls = new List<BaseSettingControl>();
            _settings = settings;
            _filter = filter;
            _toolTip = new ToolTip();
            AutoSizeLabelWidth = true;
            LabelAreaWidth = 110;
        }

        public SettingsSetupControl( IEnumerable<INamedParameter> settings ) : this( settings, FilterAllowAll.Instance )
        {
        }

        public SettingsSetupControl( IEnumerable<IGeneralSetting> settings, ISettingFilter filter )
        {
            Verify.Argument.IsNotNull( settings, "settings" );
            Verify.Argument.IsNotNull( filter, "filter" );
            InitializeComponent();
            _controls = new List<BaseSettingControl>();
            // Copies the sequence into a list of INamedParameter, so later changes to the caller's
            // sequence are not seen. ToList forces the cast here, so an item that is not an
            // INamedParameter throws at construction.
            _settings = settings.Cast<INamedParameter>().ToList();
            _filter = filter;
            _toolTip = new ToolTip();
            AutoSizeLabelWidth = true;
            LabelAreaWidth = 110;
        }

        public SettingsSetupControl( IEnumerable<IGeneralSetting> settings ) : this( settings, FilterAllowAll.Instance )
        {
        }

        /// <summary>
        /// Sets the <see cref="INamedParameter">INamedParameters</see> to be used by the SettingsSetupControl and refreshes the controls.
        /// </summary>
        /// <param name="settings">The <see cref="INamedParameter">INamedParameters</see> to load into the SettingsSetupControl.</param>
        public void SetSettingList( IEnumerable<IGeneralSetting> settings )
        {
            Verify.Argument.IsNotNull( settings, "settings" );
            _controls.ForEach( ( control ) => control.LoadSavedValue() ); // Cancel any changes made in the unchanged controls since no value was loaded for previous settings.
            _settings = settings.Cast<INamedParameter>().ToList();
            LoadSettingList();
        }

        /// <summary>
        /// Sets the <see cref="INamedParameter">INamedParameters</see> to be used by the SettingsSetupControl and refreshes the controls.
        /// </summary>
        /// <param name="settings">The <see cref="INamedParameter">INamedParameters</see> to load into the SettingsSetupControl.</param>
        public void SetSettingList( IEnumerable<INamedParameter> settings )
        {
            Verify.Argument.IsNotNull( settings, "settings" );
            _controls.ForEach( ( control ) => control.LoadSavedValue() ); // Cancel any changes made in the unchanged controls since they no value was loaded for previous settings.
            _settings = settings;
            LoadSettingList();
        }

        /// <summary>
        /// Sets the <see cref="INamedParameter">INamedParameters</see> to be used by the SettingsSetupControl and refreshes the controls.
        /// </summary>
        /// <param name="settings">The <see cref="INamedParameter">INamedParameters</see> to load into the SettingsSetupControl.</param>
        public void SetSettingList( IEnumerable<INamedParameter> settings, ISettingFilter filter )
        {
            Verify.Argument.IsNotNull( settings, "settings" );
            Verify.Argument.IsNotNull( filter, "filter" );
            // The filter is stored before delegating, so the rebuild inside SetSettingList already
            // uses it.
            _filter = filter;
            SetSettingList( settings );
        }

        /// <summary>
        /// Sets the <see cref="INamedParameter">INamedParameters</see> to be used by the SettingsSetupControl and refreshes the controls.
        /// </summary>
        /// <param name="settings">The <see cref="INamedParameter">INamedParameters</see> to load into the SettingsSetupControl.</param>
        public void SetSettingList( IEnumerable<IGeneralSetting> settings, ISettingFilter filter )
        {
            Verify.Argument.IsNotNull( settings, "settings" );
            Verify.Argument.IsNotNull( filter, "filter" );
            _filter = filter;
            SetSettingList( settings );
        }

        /// <summary>
        /// Sets the width of the area containing labels for the setting controls.
        /// </summary>
        /// <param name="labelAreaWidth">New width of the area containing labels for the setting controls.</param>
        public void SetLabelAreaWidth( int labelAreaWidth )
        {
            // Passes false, which turns AutoSizeLabelWidth off. Later group-box rebuilds therefore
            // keep this fixed width instead of measuring the labels.
            SetLabelAreaWidth( labelAreaWidth, false );
        }

        /// <summary>
        /// Searches for the SettingControl which is associated with the specified <see cref="INamedParameter">INamedParameter</see> name.
        /// </summary>
        /// <param name="parameter">The INamedParameter whose SettingControl should be found.</param>
        /// <returns>A <see cref="BaseSettingControl">BaseSettingControl</see> containing the <see cref="INamedParameter">INamedParameter</see>
        /// specified or null if it is not present.</returns>
        public BaseSettingControl GetParameterControl( INamedParameter parameter )
        {
            Verify.Argument.IsNotNull( parameter, "parameter" );
            // Matches by Name, not by reference, so a different INamedParameter instance with the
            // same name finds the control. The first match wins, and null means no control was
            // built for that name, for instance because the filter rejected it.
            return _controls.FirstOrDefault( ( ctl ) => ctl.NamedParameter.Name == parameter.Name );
        }

        /// <summary>
        /// Recreates the setting control associated with the specified param name
        /// </summary>
        /// <param name="parameter">The INamedParameter whose SettingControl should be recreated.</param>
        public void ReCreateSettingControl( INamedParameter parameter )
        {
            Verify.Argument.IsNotNull( parameter, "parameter" );

            // The index is counted alongside the search so that the replacement can take the same
            // slot in _controls. If no name matches, nothing changes.
            BaseSettingControl oldControl = null;
            int oldControlIndex = 0;
            foreach( BaseSettingControl control in _controls )
            {
                if( control.NamedParameter.Name == parameter.Name )
                {
                    oldControl = control;
                    break;
                }
                ++oldControlIndex;
            }

            if( oldControl != null )
            {
                SettingControlOptions options = parameter.SettingControlOptions;
                // The new control takes over the old one's bounds, anchor, container and buffer
                // mode, so the layout is kept without a full rebuild.
                BaseSettingControl newControl = parameter.CreateSettingControl();
                newControl.Bounds = oldControl.Bounds;
                newControl.Anchor = oldControl.Anchor;
                newControl.Parent = oldControl.Parent;
                newControl.BufferedMode = oldControl.BufferedMode;
                if( !string.IsNullOrEmpty( options.ToolTip ) )
                    SetToolTip( newControl, options.ToolTip );
                // Subscribed like any built control, so the replacement reports its edits through
                // Modify.
                newControl.ValueChanged += new EventHandler( OnSettingValueChanged );

                oldControl.Parent = null;
                // A new delegate for the same target and method compares equal, so this removes
                // the handler that was added when the old control was built.
                oldControl.ValueChanged -= new EventHandler( OnSettingValueChanged );
                oldControl.Dispose();

                _controls[oldControlIndex] = newControl;
            }
        }

        /// <summary>
        /// Cancels any changes made to the setup control by reloading the values from the <see cref="INamedParameter">INamedParameters</see>.
        /// </summary>
        public void Cancel()
        {
            // Reloads every control through LoadSavedValue. IsModify is not cleared here, and
            // modify is not suspended, so any ValueChanged raised during the reload calls Modify.
            _controls.ForEach( ( control ) => control.LoadSavedValue() );
        }

        protected override void OnLoad( EventArgs e )
        {
            // Attaches the panel only once; later loads reuse the panel that is already attached.
            if( _pnlContainer.Parent == null )
                _pnlContainer.Parent = this;
            base.OnLoad( e );
            // Runs after base.OnLoad, so a display style set by a Load handler is already in
            // effect for the first build.
            LoadSettingList();
        }

        protected override void InternalUpdateControl()
        {
            // Each control reloads its value and then stores it as the saved one, so a later
            // Cancel returns to these values. The base UpdateControl wraps this in SuspendModify
            // and then clears IsModify, so these reloads do not count as edits.
            foreach( BaseSettingControl control in _controls )
            {
                control.RefreshValue();
                control.SaveCurrentValue();
            }

        }

        protected override void InternalAfterSetup()
        {
            // IsModify is still true only when a change came after the last successful Apply,
            // which clears it, and such unapplied edits are rolled back. The base AfterSetup
            // suspends modify around this call, so the reload does not raise Modified.
            if( IsModify )
                Cancel();
            base.InternalAfterSetup();
        }

        protected override bool InternalApply()
        {
            foreach( BaseSettingControl control in _controls )
            {
                // Every control stores its current value, but only buffered controls get
                // ApplyValue here. Returning true lets the base Apply clear IsModify.
                control.SaveCurrentValue();
                if( control.BufferedMode )
                    control.ApplyValue();
            }
            return true;
        }

        protected override void InternalSetDefaults()
        {
            // The base SetDefaults has already checked SupportsSetDefaults, which is true here.
            // Modify is not suspended, so any ValueChanged a control raises while resetting marks
            // the setup as modified.
            _controls.ForEach( ( control ) => control.SetDefaultValue() );
        }

        private void LoadSettingListWithGroupBoxes()
        {
            // Disposes the previous controls and suspends the panel's layout until
            // EndLoadSettings.
            BeginLoadSettings();

            var settingsByCategory = FilterParameters( _settings, _filter );

            // Create the NamedParameter controls, separated into GroupBoxes.
            int verticalOffset = 0;
            // Starts from a floor of 110 and grows to the widest preferred label width over all
            // categories. SetLabelAreaWidth later caps the result at 181, and one width is used
            // for every category.
            int typicalLabelAreaWidth = 110;

            foreach( var categoryGroup in settingsByCategory )
            {
                var parameters = categoryGroup.Value;
                Control groupContainer;

                // Create the GroupBoxes
                if( categoryGroup.Key != SettingCategory.Default )
                {
                    // A non-default category gets a GroupBox captioned with its display name. The
                    // default category gets a GroupBox captioned with DefaultCategoryName when
                    // that is set, and otherwise a captionless Panel.
                    groupContainer = new GroupBox()
                    {
                        Text = categoryGroup.Key.DisplayName,
                        Width = _pnlContainer.Width,
                        Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right,
                        Location = new Point( 0, verticalOffset ),
                        Parent = _pnlContainer
                    };
                }
                else if( !String.IsNullOrEmpty( DefaultCategoryName ) )
                {
                    groupContainer = new GroupBox()
                    {
                        Text = DefaultCategoryName,
                        Width = _pnlContainer.Width,
                        Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right,
                        Location = new Point( 0, verticalOffset ),
                        Parent = _pnlContainer
                    };
                }
                else
                {
                    groupContainer = new Panel()
                    {
                        Width = _pnlContainer.Width,
                        Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right,
                        Location = new Point( 0, verticalOffset ),
                        Parent = _pnlContainer
                    };
                }

                // The container's layout stays suspended while its controls are added, and resumes
                // after its height is fixed.
                groupContainer.SuspendLayout();

                // Size the GroupBox and populate with the Controls representing the Setting
                int horizontalOffset = groupContainer.DisplayRectangle.X + HORIZONTAL_SPACING;
                int internalVerticalOffset = groupContainer.DisplayRectangle.Y + VERTICAL_SPACING;
                // Controls start inside the container's DisplayRectangle, which for a GroupBox
                // excludes the caption and border. They are offset by 1 and made 2 pixels narrower
                // than that interior, which leaves 1 pixel on each side.
                int interiorWidth = groupContainer.DisplayRectangle.Size.Width - 2;
                foreach( INamedParameter param in parameters )
                {
                    BaseSettingControl control = CreateSettingControl( param, groupContainer, new Point( horizontalOffset, internalVerticalOffset ), interiorWidth );
                    typicalLabelAreaWidth = Math.Max( control.PreferredLabelAreaWidth, typicalLabelAreaWidth );
                    _controls.Add( control );
                    // Each row advances by the control's height plus VERTICAL_SPACING, so after
                    // the loop the offset sits one spacing below the last control.
                    internalVerticalOffset = internalVerticalOffset + control.Height + VERTICAL_SPACING;
                }

                // Resize the GroupBox
                groupContainer.Height = internalVerticalOffset + ( groupContainer.Height - ( groupContainer.DisplayRectangle.Bottom - 1 ) );

                // The height set just above adds the frame lying under the DisplayRectangle below
                // the last row. For example, if a box 100 high has a DisplayRectangle with Bottom
                // 97, 4 pixels are added, so rows ending at offset 75 give a box 79 high. Boxes
                // are then stacked with a gap of twice VERTICAL_SPACING.
                verticalOffset += groupContainer.Height + ( VERTICAL_SPACING * 2 );

                groupContainer.ResumeLayout( true );
            }

            // Removes the gap added after the last container, so the total counts only the
            // container heights and the gaps between them.
            verticalOffset -= VERTICAL_SPACING * 2;

            // Resize the SettingSetupControl to fit the max number of settings.
            int combinedHeight = verticalOffset;

            // A MaxHeight of 0 means no limit. When the limit is exceeded, the panel keeps its
            // full height and this control is cut to MaxHeight with AutoScroll on, so the panel
            // scrolls inside it. Otherwise the control grows to fit.
            if( MaxHeight != 0 && combinedHeight > MaxHeight )
            {
                _pnlContainer.Size = new Size( Width, combinedHeight );
                Height = MaxHeight;
                AutoScroll = true;
            }
            else
            {
                _pnlContainer.Size = new Size( Width, combinedHeight );
                Height = combinedHeight;
            }

            EndLoadSettings();

            // Runs after all controls exist, so the chosen width reaches every one; passing true
            // leaves AutoSizeLabelWidth unchanged. When AutoSizeLabelWidth is off, the stored
            // LabelAreaWidth is applied again.
            SetLabelAreaWidth( AutoSizeLabelWidth ? typicalLabelAreaWidth : LabelAreaWidth, true );
        }

        /// <summary>
        /// Keeps only the parameters the filter accepts and groups them by Category, with each
        /// category's parameters in input order. A category with no accepted parameter gets no
        /// entry, so no empty container is built for it.
        /// </summary>
        private static Dictionary<SettingCategory, LinkedList<INamedParameter>> FilterParameters( IEnumerable<INamedParameter> parameters, ISettingFilter filter )
        {
            Verify.Argument.IsNotNull( parameters, "parameters" );
            Verify.Argument.IsNotNull( filter, "filter" );

            var settingsByCategory = new Dictionary<SettingCategory, LinkedList<INamedParameter>>();

            foreach( INamedParameter param in parameters )
            {
                if( filter.Filter( param ) )
                {
                    LinkedList<INamedParameter> categoryList;
                    if( !settingsByCategory.TryGetValue( param.Category, out categoryList ) )
                    {
                        categoryList = new LinkedList<INamedParameter>();
                        settingsByCategory.Add( param.Category, categoryList );
                    }
                    categoryList.AddLast( param );
                }
            }
            return settingsByCategory;
        }

        private void BeginLoadSettings()
        {
            _pnlContainer.SuspendLayout();
            // Clearing the panel detaches the old containers. Each old setting control has its
            // handler removed before it is disposed, so it no longer reports to this control.
            _pnlContainer.Controls.Clear();
            foreach( BaseSettingControl control in _controls )
            {
                control.ValueChanged -= new EventHandler( OnSettingValueChanged );
                control.Dispose();
            }
            _controls.Clear();
            // Drops every tooltip association, since all controls that carried one are being
            // replaced.
            _toolTip.RemoveAll();
        }

        private void EndLoadSettings()
        {
            _pnlContainer.ResumeLayout( true );
        }

        private void LoadSettingList()
        {
            // With no list there is nothing to group, but the old controls are still cleared.
            if( _settings == null )
            {
                BeginLoadSettings();
                EndLoadSettings();
                return;
            }

            switch( _categoryDisplayStyle )
            {
                case CategoryDisplayStyle.GroupBoxes:
                    LoadSettingListWithGroupBoxes();
                    break;
                case CategoryDisplayStyle.Tabs:
                    LoadSettingListWithTabs();
                    break;
            }
        }

        private BaseSettingControl CreateSettingControl( INamedParameter parameter, Control parentControl, Point location, int width )
        {
            BaseSettingControl control = parameter.CreateSettingControl();
            var settingOpts = parameter.SettingControlOptions;
            // Inherit and any unlisted value follow _bufferedMode, while the Force values fix the
            // mode regardless of it. The BufferedMode setter later leaves these forced controls
            // alone.
            switch( settingOpts.BufferMode )
            {
                case ControlBufferMode.Inherit:
                    control.BufferedMode = _bufferedMode;
                    break;
                case ControlBufferMode.ForceBuffered:
                    control.BufferedMode = true;
                    break;
                case ControlBufferMode.ForceImmediate:
                    control.BufferedMode = false;
                    break;
                default:
                    control.BufferedMode = _bufferedMode;
                    break;
            }
            // Tooltips are set before the control is parented. SetToolTip spreads the tooltip over
            // the control's children when it has any.
            if( !String.IsNullOrEmpty( settingOpts.ToolTip ) )
                SetToolTip( control, settingOpts.ToolTip );
            control.Location = location;
            control.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            control.Width = width;
            control.Parent = parentControl;
            // Every built control reports its edits through OnSettingValueChanged, which calls
            // Modify.
            control.ValueChanged += new EventHandler( OnSettingValueChanged );
            return control;
        }

        private void LoadSettingListWithTabs()
        {
            BeginLoadSettings();

            var settingsByCategory = FilterParameters( _settings, _filter );

            // Create the NamedParameter controls, separated into TabPages.
            int longestTabHeight = 0;
            // Starts 100 high only so that its DisplayRectangle can be measured; the real height
            // is set after all tabs are built.
            TabControl tabs = new TabControl()
            {
                Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right,
                Width = ClientSize.Width,
                Height = 100
            };

            foreach( var categoryGroup in settingsByCategory )
            {
                var parameters = categoryGroup.Value;
                TabPage tab;
                // Create the TabPages
                if( categoryGroup.Key != SettingCategory.Default || String.IsNullOrEmpty( DefaultCategoryName ) )
                {
                    // A tab uses the category's display name unless it is the default category and
                    // DefaultCategoryName is set. Unlike group-box mode, every category, the
                    // default one included, gets its own page.
                    tab = new TabPage( categoryGroup.Key.DisplayName )
                    {
                        Width = 363,
                        UseVisualStyleBackColor = true,
                    };
                }
                else
                {
                    tab = new TabPage( DefaultCategoryName )
                    {
                        Width = 363,
                        UseVisualStyleBackColor = true,
                    };
                }

                // Size the TabPage and populate with the Controls representing the Setting
                Size interiorSize = tab.DisplayRectangle.Size;
                // Pages get width 363 before they are measured. Controls are then 6 pixels
                // narrower than that interior and start 1 pixel in.
                int width = interiorSize.Width - 6;
                int horizontalOffset = tab.DisplayRectangle.X + 1;
                int verticalOffset = tab.DisplayRectangle.Y + VERTICAL_SPACING;
                // Each tab measures its own label width, starting at 110 and capped at 181 after
                // every control, so different tabs can use different widths.
                int typicalLabelAreaWidth = 110;
                foreach( INamedParameter param in parameters )
                {
                    BaseSettingControl control = CreateSettingControl( param, tab, new Point( horizontalOffset, verticalOffset ), width );
                    typicalLabelAreaWidth = Math.Max( control.PreferredLabelAreaWidth, typicalLabelAreaWidth );
                    _controls.Add( control );
                    verticalOffset += control.Height + VERTICAL_SPACING;
                    typicalLabelAreaWidth = Math.Min( typicalLabelAreaWidth, 181 );
                }

                // Tab mode sets widths directly on each page's controls and never calls
                // SetLabelAreaWidth, so LabelAreaWidth is not changed. The cast in these loops
                // holds because every child of a page was added by CreateSettingControl.
                if( AutoSizeLabelWidth )
                {
                    foreach( BaseSettingControl control in tab.Controls )
                    {
                        control.SetLabelAreaWidth( typicalLabelAreaWidth );
                    }
                }
                else
                {
                    foreach( BaseSettingControl control in tab.Controls )
                    {
                        control.SetLabelAreaWidth( LabelAreaWidth );
                    }
                }

                // Check to see if this is the tallest tab
                if( verticalOffset > longestTabHeight )
                    longestTabHeight = verticalOffset;

                // Add the tab to the tab control.
                tabs.TabPages.Add( tab );
            }

            // Resize the tab control (to the tallest tab) and pnlContainer (to the tab control).
            longestTabHeight -= VERTICAL_SPACING * 2;
            // Adds the tab control's chrome (its height minus its DisplayRectangle height) to the
            // tallest tab's content. For example, with 26 pixels of chrome and a tallest offset of
            // 200, the subtraction above makes it 194 and the total is 26 + 6 + 194 = 226.
            int combinedHeight = tabs.Height - tabs.DisplayRectangle.Height + ( VERTICAL_SPACING * 2 ) + longestTabHeight;
            // Over MaxHeight, the tab control, this control and the panel are all capped, and each
            // page scrolls its own contents. Otherwise all three take the computed height.
            if( MaxHeight != 0 && combinedHeight > MaxHeight )
            {
                tabs.Height = MaxHeight;
                Height = MaxHeight;
                _pnlContainer.Size = new Size( Width, MaxHeight );
                foreach( TabPage page in tabs.TabPages )
                {
                    page.AutoScroll = true;
                }
            }
            else
            {
                tabs.Height = combinedHeight;
                Height = combinedHeight;
                _pnlContainer.Size = new Size( Width, combinedHeight );
            }

            // The tab control is added only after sizing, while the panel's layout is still
            // suspended.
            _pnlContainer.Controls.Add( tabs );

            EndLoadSettings();
        }

        private void SetLabelAreaWidth( int labelAreaWidth, bool privateCall )
        {
            // A caller-supplied width switches automatic sizing off for later rebuilds; internal
            // calls leave it as is.
            if( !privateCall )
                AutoSizeLabelWidth = false;
            // Clamped to 110 through 181: for example, 250 becomes 181 and 50 becomes 110.
            if( labelAreaWidth < 110 )
                labelAreaWidth = 110;
            else if( labelAreaWidth > 181 )
                labelAreaWidth = 181;
            LabelAreaWidth = labelAreaWidth;

            foreach( BaseSettingControl control in _controls )
            {
                control.SetLabelAreaWidth( labelAreaWidth );
            }
        }

        private void SetToolTip( Control control, String toolTip )
        {
            // For a composite control the tooltip goes on each direct child, because the mouse is
            // over those children rather than over the control itself. Deeper descendants get no
            // tooltip.
            if( control.Controls.Count > 0 )
            {
                foreach( Control innerControl in control.Controls )
                {
                    _toolTip.SetToolTip( innerControl, toolTip );
                }
            }
            else
            {
                _toolTip.SetToolTip( control, toolTip );
            }
        }

        private void OnSettingValueChanged( object sender, EventArgs e )
        {
            // Routes every setting edit into the base modify tracking, which ignores it while
            // modify is suspended.
            Modify();
        }

        protected override void Dispose( bool disposing )
        {
            if( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Designer setup: DPI-based autoscaling and a default size of 373 by 295, whose height the
        /// layout methods later overwrite.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // SettingsSetupControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF( 96F, 96F );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Name = "SettingsSetupControl";
            this.Size = new System.Drawing.Size( 373, 295 );
            this.ResumeLayout( false );

        }
    }
}
