/*
 * Serves as the setup page for a capture-device video source. When a device is chosen, it shows
 * two stacked settings editors: one for the source's own settings and one for the device's
 * settings. When no device is chosen, it shows a clickable list of the valid devices instead.
 * Picking a list item sets the source's device setting, and the subscribed ValueChanged handler
 * swaps the view, marks the page modified and, when leaving the no-device case, tries to bring the
 * source back to its earlier state. The device and state seen at construction or last apply are
 * kept so that closing the page unapplied can put them back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Dalledor.Diagnostics.Logs;
using Dalledor.Localization;
using Dalledor.Localization.WinForms;
using Dalledor.Setup;
using Dalledor.Setup.Settings;

namespace Dalledor.Video
{
    class DeviceSourceSetupControl : CommonSetupControl
    {
        protected static readonly ILog Log = LogManager.GetLog(typeof(DeviceSourceSetupControl));
        private static LocalizationScope LocalizationScope { get; } = new LocalizationScope("Dalledor.Video.DeviceSourceSetupControl");

        /// <summary>
        /// Set once the device list has been filled and the control resized, so later switches to
        /// no device only show the group again.
        /// </summary>
        private Boolean _deviceListLoaded;
        /// <summary>
        /// Baseline device and state that Cancel and RestoreState return to; InternalApply moves
        /// them forward.
        /// </summary>
        private ICaptureDevice _initial_card;
        private VideoSourceState _initial_state;
        /// <summary>
        /// Maps each valid device that has an icon to the position of that icon in _imgIcons.
        /// </summary>
        private Dictionary<ICaptureDevice, Int32> _iconList;
        private IDeviceVideoSourceProvider _provider;
        private readonly IDeviceVideoSource _source;
        private readonly IRestrictedSetting<ICaptureDevice> _cardSelector;
        private readonly SettingsSetupControl _sourceSetupControl;
        private readonly SettingsSetupControl _settingsSetupControl;
        private readonly Size _initialSize;

        private IContainer components;
        private GroupBox _groupNoCardSelected;
        private ListView _lstDevices;
        private ImageList _imgIcons;
        private Panel _pnlContainer2;
        private Panel _pnlContainer1;
        private ColumnHeader _devColumnName;
        private ColumnHeader _devColumnUsed;

        /// <summary>
        /// Source and filter must not be null; provider may be null, as the other constructors
        /// pass. The designer controls and both editors must exist before the loaders at the end
        /// run, since those loaders resize the panels around the editors.
        /// </summary>
        public DeviceSourceSetupControl(IDeviceVideoSourceProvider provider, IDeviceVideoSource source, ISettingFilter filter)
        {
            Verify.Argument.IsNotNull(source, nameof(source));
            Verify.Argument.IsNotNull(filter, nameof(filter));

            _source = source;
            _provider = provider;

            InitializeComponent();

            // Uses the same %Key% placeholder form as the designer texts, ahead of the Localize
            // call.
            Text = "%Title%";

            this.Localize(LocalizationScope);

            // The column headers get explicit fallbacks, so they read "Name" and "Is in use" when
            // the scope has no entry.
            _devColumnName.Text = Locale.Current.GetString(LocalizationScope + "DeviceName", "Name");
            _devColumnUsed.Text = Locale.Current.GetString(LocalizationScope + "IsInUse", "Is in use");

            // Captured before any loader resizes the control; the no-device view goes back to this
            // size.
            _initialSize = ClientSize;
            // The designer places the group at x=400; moving it to the origin lets it cover the
            // area the two panels use.
            _groupNoCardSelected.Location = new Point(0, 0);
            _sourceSetupControl = new SettingsSetupControl(filter)
            {
                BufferedMode = false,
                Location = new Point(0, 0),
                Width = _pnlContainer1.Width,
                Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right),
                Parent = _pnlContainer1
            };
            _settingsSetupControl = new SettingsSetupControl(filter)
            {
                BufferedMode = false,
                Location = new Point(0, 0),
                Width = _pnlContainer2.Width,
                Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right),
                Parent = _pnlContainer2
            };

            _sourceSetupControl.Modified += OnSettingsSetupControlModified;
            _settingsSetupControl.Modified += OnSettingsSetupControlModified;

            // The property is set directly and the handler is attached afterwards, so the starting
            // device neither reloads nor marks the page modified.
            _initial_card = CaptureDevice = source.CaptureDevice.Value;
            _initial_state = source.State;

            _cardSelector = source.CaptureDevice;
            _cardSelector.ValueChanged += OnCardSelected;

            LoadImageList();
            LoadSourceSettingList();
            LoadCardSettingList();
        }

        public DeviceSourceSetupControl(IDeviceVideoSource source)
            : this(null, source, FilterAllowAll.Instance)
        {
        }

        public DeviceSourceSetupControl(IDeviceVideoSource source, ISettingFilter filter)
            : this(null, source, filter)
        {
        }

        public ICaptureDevice CaptureDevice { get; private set; }

        /// <summary>
        /// Each index is the image count before the Add, which is the slot the icon lands in: the
        /// first icon gets 0 and the second gets 1. Null devices and devices without icons get no
        /// entry. The image list is attached only if at least one icon was added.
        /// </summary>
        private void LoadImageList()
        {
            _iconList = new Dictionary<ICaptureDevice, Int32>();
            _imgIcons.ColorDepth = ColorDepth.Depth32Bit;
            foreach (ICaptureDevice value in _source.CaptureDevice.ValidValues)
            {
                if (value != null)
                {
                    if (value.Icon != null)
                    {
                        Int32 count = _imgIcons.Images.Count;
                        _imgIcons.Images.Add(value.Icon);
                        _iconList.Add(value, count);
                    }
                }
            }
            if (_imgIcons.Images.Count > 0)
            {
                _lstDevices.SmallImageList = _imgIcons;
            }
        }

        /// <summary>
        /// A null device becomes the "NewDevice" row, with no Tag and no in-use column. On a map
        /// miss, TryGetValue leaves iconIndex at 0, so a device without an icon shows the first
        /// image.
        /// </summary>
        private ListViewItem CardToListViewItem(ICaptureDevice device)
        {
            if (device == null)
            {
                return new ListViewItem(Locale.Current.GetString(LocalizationScope + "NewDevice"));
            }
            ListViewItem result = new ListViewItem(device.DisplayName) { Tag = device };
            Int32 iconIndex = 0;
            _iconList.TryGetValue(device, out iconIndex);
            result.ImageIndex = iconIndex;
            result.SubItems.Add(device.UsedBySource ? "+" : "-");
            return result;
        }

        /// <summary>
        /// Grows or shrinks panel 1 to the source editor's height, then moves panel 2 to just below
        /// it and shrinks panel 2 by the same amount, keeping its bottom in place. For example,
        /// with margins of 3 and an editor 100 high: panel 1 ends at 100, delta = 100+3+3-31 = 75,
        /// and panel 2 moves to top 106 with height 213. Redraw stays off while the rows are
        /// rebuilt, then one Refresh repaints.
        /// </summary>
        private void LoadSourceSettingList()
        {
            if (_source != null)
            {
                VideoUtility.EnableWindowRedraw(_sourceSetupControl.Handle, false);
                _sourceSetupControl.SetSettingList(_source.Settings);
                Int32 delta = _sourceSetupControl.Height - _pnlContainer1.Height;
                _pnlContainer1.Height += delta;
                VideoUtility.EnableWindowRedraw(_sourceSetupControl.Handle, true);
                _sourceSetupControl.Refresh();

                // An empty source editor leaves panel 1 at height 0, so margins are skipped and
                // panel 2 starts where panel 1 does.
                if (_pnlContainer1.Height != 0)
                    delta = _pnlContainer1.Bottom + _pnlContainer1.Margin.Bottom + _pnlContainer2.Margin.Top - _pnlContainer2.Top;
                else
                    delta = _pnlContainer1.Bottom - _pnlContainer2.Top;

                _pnlContainer2.Top += delta;
                _pnlContainer2.Height -= delta;
            }
        }

        /// <summary>
        /// With a device, panel 2 and the whole control grow by the device editor's height beyond
        /// the panel. Without one, the group with the device list is shown instead of the panels.
        /// </summary>
        private void LoadCardSettingList()
        {
            if (CaptureDevice != null)
            {
                _pnlContainer1.Visible = true;
                _pnlContainer2.Visible = true;
                VideoUtility.EnableWindowRedraw(_settingsSetupControl.Handle, false);
                _groupNoCardSelected.Visible = false;
                _settingsSetupControl.SetSettingList(_source.DeviceSettings);
                Int32 height = _settingsSetupControl.Height - _pnlContainer2.Height;
                _pnlContainer2.Height += height;
                this.Height += height;
                VideoUtility.EnableWindowRedraw(_settingsSetupControl.Handle, true);
                _settingsSetupControl.Refresh();
            }
            else
            {
                if (_deviceListLoaded == false)
                {
                    _lstDevices.BeginUpdate();
                    _lstDevices.Items.Clear();
                    _lstDevices.Enabled = true;

                    foreach (ICaptureDevice device in _source.CaptureDevice.ValidValues)
                    {
                        _lstDevices.Items.Add(CardToListViewItem(device));
                    }
                    _lstDevices.EndUpdate();

                    {
                        // Returning to the initial client size shrinks the control; panel 2 is
                        // shrunk by the same difference so it does not extend past the new bottom.
                        Int32 old = Height;
                        ClientSize = _initialSize;
                        Int32 delta = (old - Height);

                        _pnlContainer2.Height -= delta;
                    }
                    _deviceListLoaded = true;
                }
                _groupNoCardSelected.Visible = true;
                _pnlContainer1.Visible = false;
                _pnlContainer2.Visible = false;
                _lstDevices.Focus();
            }
        }

        private void OnSettingsSetupControlModified(Object sender, ValueModifiedEventArg e)
        {
            Modify();
        }

        private void OnSettingValueChanged(Object sender, EventArgs e)
        {
            Modify();
        }

        /// <summary>
        /// Returns early when the device is unchanged, which covers a reset to the same value.
        /// Pending edits of the previous device's settings are cancelled before the new device's
        /// list loads. The source state is restored only when coming from no device.
        /// </summary>
        private void OnCardSelected(Object sender, ValueChangedEventArgs<ICaptureDevice> e)
        {
            if (CaptureDevice == e.NewValue)
                return;

            if (_source != null)
            {
                _settingsSetupControl.Cancel();
                CaptureDevice = e.NewValue;
                LoadCardSettingList();

                if (e.OldValue == null)
                    RestoreState();

                Modify();
            }
        }

        /// <summary>
        /// Setting the selector back to the baseline raises ValueChanged. InternalAfterSetup
        /// detaches the handler first, so that reset does not reload the editors.
        /// </summary>
        private void Cancel()
        {
            _settingsSetupControl.Cancel();
            if (_source != null)
            {
                _sourceSetupControl.Cancel();
                _cardSelector.Value = _initial_card;
            }
        }

        /// <summary>
        /// Acts only when the source is below its baseline state and a device is selected. For
        /// example, with a Running baseline and a source below Opened, Open is called, and Start
        /// follows only if the source is then Opened. Failures are logged rather than thrown.
        /// </summary>
        private void RestoreState()
        {
            if (_source.State < _initial_state && _cardSelector.Value != null)
            {
                if (_initial_state >= VideoSourceState.Opened)
                {
                    try
                    {
                        _source.Open();
                    }
                    catch (Exception x)
                    {
                        Log.Error(String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}.Open() failed, unable to restore source state.", _source.GetType().Name), x);
                    }
                }
                if (_source.State == VideoSourceState.Opened && _initial_state == VideoSourceState.Running)
                {
                    try
                    {
                        _source.Start();
                    }
                    catch (Exception x)
                    {
                        Log.Error(String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}.Start() failed, unable to restore source state.", _source.GetType().Name), x);
                    }
                }
            }
        }

        protected override void InternalBeforeSetup()
        {
            _settingsSetupControl.BeforeSetup();
        }

        /// <summary>
        /// The handler is removed first so Cancel's selector reset triggers no reload; unapplied
        /// edits are then reverted and the state restored.
        /// </summary>
        protected override void InternalAfterSetup()
        {
            if (_cardSelector != null)
                _cardSelector.ValueChanged -= OnCardSelected;
            if (IsModify)
                Cancel();
            if (_source != null)
                RestoreState();
        }

        protected override void InternalControlShow()
        {
            _settingsSetupControl.ControlShow();
        }

        protected override void InternalControlHide()
        {
            _settingsSetupControl.ControlHide();
        }

        /// <summary>
        /// Makes the current device and source state the new baseline, so a later
        /// InternalAfterSetup leaves them as they are.
        /// </summary>
        protected override Boolean InternalApply()
        {
            _settingsSetupControl.Apply();
            _initial_card = CaptureDevice;
            if (_source != null)
                _initial_state = _source.State;
            return true;
        }

        public override Boolean SupportsSetDefaults
        {
            get
            {
                return true;
            }
        }

        protected override void InternalSetDefaults()
        {
            _settingsSetupControl.SetDefaults();
        }

        /// <summary>
        /// Activation is one-click. The "NewDevice" row carries a null Tag and sets the selector to
        /// null, which OnCardSelected ignores while no device is selected.
        /// </summary>
        private void _lstDevices_ItemActivate(Object sender, EventArgs e)
        {
            ListViewItem selected = _lstDevices.SelectedItems.Count != 0 ? _lstDevices.SelectedItems[0] : null;
            if (selected == null)
                return;
            ICaptureDevice card = (ICaptureDevice)selected.Tag;
            _cardSelector.Value = card;
        }

        protected override void Dispose(Boolean disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            _devColumnName = new ColumnHeader();
            _devColumnUsed = new ColumnHeader();
            _groupNoCardSelected = new GroupBox();
            _lstDevices = new ListView();
            _imgIcons = new ImageList(components);
            _pnlContainer2 = new Panel();
            _pnlContainer1 = new Panel();
            Label label1 = new Label();
            _groupNoCardSelected.SuspendLayout();
            SuspendLayout();
            //
            // _devColumnName
            //
            _devColumnName.Text = "%DeviceName%";
            _devColumnName.Width = 239;
            //
            // _devColumnUsed
            //
            _devColumnUsed.Text = "%IsInUse%";
            _devColumnUsed.Width = 93;
            //
            // label1
            //
            label1.AutoSize = true;
            label1.Location = new Point(6, 16);
            label1.Name = "label1";
            label1.Size = new Size(105, 13);
            label1.TabIndex = 0;
            label1.Text = "%AvailableDevices%";
            //
            // _groupNoCardSelected
            //
            _groupNoCardSelected.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
            _groupNoCardSelected.Controls.Add(_lstDevices);
            _groupNoCardSelected.Controls.Add(label1);
            _groupNoCardSelected.Location = new Point(400, 0);
            _groupNoCardSelected.Name = "_groupNoCardSelected";
            _groupNoCardSelected.Size = new Size(373, 319);
            _groupNoCardSelected.TabIndex = 1;
            _groupNoCardSelected.TabStop = false;
            _groupNoCardSelected.Text = "%DeviceIsNotSelected%";
            _groupNoCardSelected.Visible = false;
            //
            // _lstDevices
            //
            _lstDevices.Activation = ItemActivation.OneClick;
            _lstDevices.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
            _lstDevices.Columns.AddRange(new ColumnHeader[] { _devColumnName, _devColumnUsed });
            _lstDevices.FullRowSelect = true;
            _lstDevices.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            _lstDevices.HideSelection = false;
            _lstDevices.Location = new Point(6, 32);
            _lstDevices.MultiSelect = false;
            _lstDevices.Name = "_lstDevices";
            _lstDevices.Size = new Size(361, 281);
            _lstDevices.TabIndex = 1;
            _lstDevices.UseCompatibleStateImageBehavior = false;
            _lstDevices.View = View.Details;
            _lstDevices.ItemActivate += _lstDevices_ItemActivate;
            //
            // _imgIcons
            //
            _imgIcons.ColorDepth = ColorDepth.Depth32Bit;
            _imgIcons.ImageSize = new Size(16, 16);
            _imgIcons.TransparentColor = Color.Transparent;
            //
            // _pnlContainer2
            //
            _pnlContainer2.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            _pnlContainer2.Location = new Point(0, 31);
            _pnlContainer2.Name = "_pnlContainer2";
            _pnlContainer2.Size = new Size(373, 288);
            _pnlContainer2.TabIndex = 3;
            //
            // _pnlContainer1
            //
            _pnlContainer1.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            _pnlContainer1.Location = new Point(0, 0);
            _pnlContainer1.Name = "_pnlContainer1";
            _pnlContainer1.Size = new Size(373, 29);
            _pnlContainer1.TabIndex = 4;
            //
            // DeviceSourceSetupControl
            //
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            Controls.Add(_groupNoCardSelected);
            Controls.Add(_pnlContainer2);
            Controls.Add(_pnlContainer1);
            Name = "DeviceSourceSetupControl";
            Size = new Size(373, 319);
            _groupNoCardSelected.ResumeLayout(false);
            _groupNoCardSelected.PerformLayout();
            ResumeLayout(false);
        }
    }
}
