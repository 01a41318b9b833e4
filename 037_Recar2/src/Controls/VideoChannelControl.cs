/*
 * Builds a WinForms panel that edits one video channel: its video source, color mode, reconnection
 * options, frame-rate limit, processing delay, group, linked channels and vehicle directions. The
 * constructor creates the tab headers, the per-channel check boxes and the frame-rate control,
 * then loads the channel's values into the controls. Each user edit calls Modify, InternalApply
 * writes the controls back to the channel, and InternalSetDefaults fills the controls with default
 * values. Group creation and removal take effect on the kernel's group collection at once, and
 * _createdGroups and _removedGroups record them. On dispose, Cleanup deletes created groups that
 * are still empty and restores removed ones, unless InternalApply has already cleared both lists.
 * Handlers for the kernel's group events keep the group combo box in step with the kernel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Dalledor;
using Dalledor.Diagnostics.Logs;
using Dalledor.Imaging;
using Dalledor.IPL;
using Dalledor.Localization;
using Dalledor.Localization.WinForms;
using Dalledor.Setup;
using Dalledor.Video;
using Recar2.Algorithms;
using Recar2.Algorithms.UI;
using IImageSource = Dalledor.Video.IImageSource;
using Recar2.Controls;
using Recar2.Core;
using Recar2.Core.Forms;
using Recar2.Core.UI;

namespace Recar2.Controls
{
    /// <summary>
    ///     Панель установки параметров канала видеокамеры.
    /// </summary>
    public class VideoChannelControl : CommonSetupControl
    {
        /// <summary>
        /// Returns true, so this control declares that it supports defaults; InternalSetDefaults
        /// below supplies the values.
        /// </summary>
        public override bool SupportsSetDefaults => true;

        /// <summary>
        /// The getter reads the group from the selected combo item. The first item wraps null, so
        /// both the "none" entry and an empty selection give null. The setter looks for the item
        /// whose wrapped group equals the value: null matches the "none" item, and a group with no
        /// item leaves the selection as it is.
        /// </summary>
        [CanBeNull]
        public VideoChannelGroup VideoChannelGroup
        {
            get => (_cmbGroup.SelectedItem as VideoChannelGroupViewModel)?.VideoChannelGroup;
            set
            {
                for (var i = 0; i < _cmbGroup.Items.Count; i++)
                {
                    var currentGroup = _cmbGroup.Items[i] as VideoChannelGroupViewModel;
                    if (currentGroup?.VideoChannelGroup != value)
                        continue;

                    // If the item is already selected, the loop stops without raising
                    // VideoChannelGroupChanged, so repeated assignments of the same group raise no
                    // duplicate events.
                    if (_cmbGroup.SelectedIndex == i)
                        break;

                    // Setting SelectedIndex fires the combo's SelectedIndexChanged, which is wired
                    // to OnModified, so the control becomes modified before
                    // VideoChannelGroupChanged is raised.
                    _cmbGroup.SelectedIndex = i;
                    OnVideoChannelGroupChanged(EventArgs.Empty);
                    break;
                }
            }
        }

        /// <summary>
        /// Exposes the channel under edit. It is the same instance the constructor received, held
        /// as its concrete type.
        /// </summary>
        public IVideoChannel VideoChannel => _videoChannel;

        /// <summary>
        /// This setter is the only place that enables or disables the three source-dependent
        /// buttons. Plate-size setup also needs a channel that is not VideoView. Assigning the same
        /// reference returns early, so nothing is refreshed.
        /// </summary>
        [CanBeNull]
        private IImageSource VideoSource
        {
            get => _videoSource;
            set
            {
                if (_videoSource == value)
                    return;

                _videoSource = value;
                _btnSetupSource.Enabled = _videoSource != null;
                _btnTransform.Enabled = _videoSource != null;
                _btnPlateSizeSetup.Enabled = _videoSource != null && _videoChannel.Intended != ChannelIntend.VideoView;
                UpdateVideoSourceInfo();
            }
        }

        /// <summary>
        /// The setter places the new panel to the right of the tab selector, 5 px higher and 5 px
        /// taller than it. With the designer values (selector at 0,64, size 100x346, client width
        /// 1291) the bounds are (100, 59, 1191, 351). The new panel is shown before the old one is
        /// hidden. Assigning null only hides the old panel.
        /// </summary>
        private Control ActivePanel
        {
            get => _activePanel;
            set
            {
                if (_activePanel == value)
                    return;

                var oldPanel = _activePanel;
                _activePanel = value;
                if (_activePanel != null)
                {
                    var clientSize    = ClientSize;
                    _activePanel.Bounds = new Rectangle(_tabSelector.Right, _tabSelector.Top - 5,
                        clientSize.Width - _tabSelector.Right, _tabSelector.Height + 5);
                    _activePanel.Anchor  = AnchorStyles.Bottom | AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                    _activePanel.Visible = true;
                }

                if (oldPanel != null)
                    oldPanel.Visible = false;
            }
        }

        /// <summary>
        ///     Конструктор.
        /// </summary>
        public VideoChannelControl([NotNull] IVideoChannel videoChannel, [NotNull] KernelUIConfiguration configuration)
        {
            // Both arguments must be non-null; the Verify calls check this before any field is
            // set.
            Verify.Argument.IsNotNull(videoChannel, nameof(videoChannel));
            Verify.Argument.IsNotNull(configuration, nameof(configuration));

            _configuration = configuration;
            _createdGroups = new List<VideoChannelGroup>();
            _removedGroups = new List<RemovedVideoChannelGroup>();

            // The channel is cast to the concrete VideoChannel to reach its Kernel, so any other
            // IVideoChannel implementation fails here with InvalidCastException. Cleanup removes
            // the two group handlers subscribed below.
            _kernel = ((VideoChannel) videoChannel).Kernel;
            _kernel.VideoChannelGroups.VideoChannelGroupCreated += OnVideoChannelGroupCreated;
            _kernel.VideoChannelGroups.VideoChannelGroupRemoved += OnVideoChannelGroupRemoved;

            // The designer controls must exist before anything below touches them. Localize then
            // applies this control's localization scope to them.
            InitializeComponent();
            this.Localize(LocalizationScope);

            _videoChannel = (VideoChannel) videoChannel;
            // The menu lists the kernel's video sources. A pick reaches SelectVideoSource through
            // OnVideoSourceSelected.
            _sourcesMenu  = new VideoSourcesMenu(_kernel, _kernel.AdvancedMode);
            _sourcesMenu.SelectedVideoSourceChanged += OnVideoSourceSelected;

            // VideoView channels cannot open algorithm setup or change the surveillance-only flag.
            _btnSetupAlgs.Enabled         = videoChannel.Intended != ChannelIntend.VideoView;
            _chkSurveillanceOnly.Enabled = videoChannel.Intended != ChannelIntend.VideoView;

            // The feature may be absent. In that case the reconnection controls are neither loaded
            // nor applied.
            _reconnectionFeature = _videoChannel.Features.Get<ReconnectionFeature>();

            // All four headers are created up front, so the _panels map below can key on every one
            // of them, even those the tab list leaves out.
            var videoTabHeader = new TabHeader(
                new LocalizedString(LocalizationScope + "Video"), Properties.Resources.ImgVideo);
            var recognitionTabHeader = new TabHeader(
                new LocalizedString(LocalizationScope + "Recognition"), Properties.Resources.ImgRecognition);
            var directionsTabHeader = new TabHeader(
                new LocalizedString(LocalizationScope + "Directions"), Properties.Resources.ImgDirections);
            var otherChannelTabHeader = new TabHeader(
                new LocalizedString(LocalizationScope + "OtherChannels"), Properties.Resources.ImgOtherChannels);

            var tabHeaders = new List<TabHeader>
                {
                    videoTabHeader,
                    recognitionTabHeader
                };

            // The linked-channels tab appears only when other channels exist. The directions tab
            // appears only for non-parking channels that have direction data. The _panels
            // map lists all four panels, so missing headers just never look them up.
            if (_kernel.VideoChannels.Count > 1)
                tabHeaders.Add(otherChannelTabHeader);

            if (videoChannel.VehicleDirections != null && videoChannel.Intended != ChannelIntend.ParkingMonitoring)
                tabHeaders.Add(directionsTabHeader);

            // The selector shows only the headers chosen above. The handler below re-resolves the
            // panel whenever the user switches tabs.
            _tabSelector.TabHeaders = tabHeaders;
            _panels = new Dictionary<TabHeader, Control>
                {
                    {videoTabHeader, _pnlVideo},
                    {recognitionTabHeader, _pnlRecognition},
                    {otherChannelTabHeader, _pnlOtherChannles},
                    {directionsTabHeader, _pnlDirections}
                };
            _tabSelector.SelectedTabChanged += (s, e) => ActivateSelectedPanel();

            // Builds one check box per other channel and stacks them with a 4 px gap. For example,
            // with check boxes 20 px high they sit at y = 0, 24, 48. Except removes the edited
            // channel itself.
            var offset = 0;
            foreach (var channel in _kernel.VideoChannels.Except(new[] {_videoChannel}))
            {
                var checkBox = new CheckBox {Text = channel.ChannelName, Location = new Point(0, offset), AutoSize = true};
                checkBox.CheckedChanged += (sender, args) => Modify();
                _linkedChannelsControls.Add(channel, checkBox);
                offset += checkBox.Height + 4;
                _pnlChannelsList.Controls.Add(checkBox);
            }

            // The three combos are filled only when the channel has direction data.
            // InternalUpdateControl and InternalApply skip them under the same condition.
            if (videoChannel.VehicleDirections != null)
            {
                SetupVehicleDirectionComboBoxItems(_cmbUndefinedDirection, videoChannel.VehicleDirections.Undefined);
                SetupVehicleDirectionComboBoxItems(_cmbBottomToTopDirection, videoChannel.VehicleDirections.Up);
                SetupVehicleDirectionComboBoxItems(_cmbTopToBottomDirection, videoChannel.VehicleDirections.Down);
            }

            // The "..." button shows this menu. Opening enables Delete only while a real group is
            // selected.
            _mnuVideoChannelGroup = new ContextMenuStrip();
            _mnuVideoChannelGroup.Items.Add(_mnuCreateVideoChannelGroup = new ToolStripMenuItem("%Create%", null, OnCreateVideoChannelGroupClick));
            _mnuVideoChannelGroup.Items.Add(_mnuRemoveVideoChannelGroup = new ToolStripMenuItem("%Delete%", null, OnRemoveVideoChannelGroupClick));
            _mnuVideoChannelGroup.Opening += (s, e) => _mnuRemoveVideoChannelGroup.Enabled = VideoChannelGroup != null;
            _mnuVideoChannelGroup.Localize(new LocalizationScope(LocalizationScope + "Group"));

            // Parking monitoring channels get the frame period input. All other channels get the
            // frame rate input.
            _frameRateControl = new FrameRateControl(VideoChannel.Intended == ChannelIntend.ParkingMonitoring ? FrameRateControlMode.Period : FrameRateControlMode.Rate)
                {
                    Dock   = DockStyle.Fill,
                    Parent = _pnlFrameRate
                };
            // Edits in the frame-rate control mark this panel as modified.
            _frameRateControl.Modified += OnFrameRateControlModified;

            // Fills the controls from the channel, then shows the panel of the initially selected
            // tab. Both calls need every control created above.
            UpdateControl();
            ActivateSelectedPanel();
        }

        /// <summary>
        /// Copies every channel setting into the controls, overwriting any unapplied edits. It ends
        /// with SourceTypeUpdated, which also calls Modify.
        /// </summary>
        protected override void InternalUpdateControl()
        {
            // The pending source info is reset to the channel's own. InternalApply and
            // SourceTypeUpdated read this field.
            _videoSourceInfo             = _videoChannel.VideoSourceInfo;
            _sourcesMenu.SelectedVideoSource = _videoChannel.VideoSourceInfo;
            VideoSource                  = _videoChannel.ImageSource;
            _chkSurveillanceOnly.Checked = _videoChannel.SurveillanceOnly;

            if (_reconnectionFeature != null)
                DisplayParameters(_reconnectionFeature.Parameters);

            _txtChannelName.Text = _videoChannel.ChannelName;

            // Any other color mode leaves both radio buttons as they are.
            switch (_videoChannel.ColorMode)
            {
                case VideoChannelColorMode.Auto:
                    _radColorModeAuto.Checked = true;
                    break;
                case VideoChannelColorMode.ForceHalftone:
                    _radColorModeForceHalftone.Checked = true;
                    break;
            }

            // A channel-imposed maximum disables the limit option and caps the rate at that value.
            // Without one, the option stays enabled with a 60 fps cap.
            if (_videoChannel.MaxProcessingFpsLimit.HasValue)
            {
                _frameRateControl.LimitEnabled = false;
                _frameRateControl.MaxRate = (decimal) _videoChannel.MaxProcessingFpsLimit.Value;
            }
            else
            {
                _frameRateControl.LimitEnabled = true;
                _frameRateControl.MaxRate = 60.0m;
            }

            // The check box shows whether a limit is set. Rate is written only when a limit
            // exists, so otherwise it keeps its previous value.
            _frameRateControl.LimitChecked = _videoChannel.ProcessingFpsLimit.HasValue;
            if (_videoChannel.ProcessingFpsLimit.HasValue)
                _frameRateControl.Rate = (decimal) _videoChannel.ProcessingFpsLimit.Value;

            // The designer limits this box to 0 through 60 with two decimal places and a 0.5 step.
            _numProcessingDelay.Value = (decimal) _videoChannel.ProcessingDelay.TotalSeconds;

            // Rebuilds the group list. Index 0 is the "none" entry wrapping null, and the kernel's
            // groups follow in enumeration order. Clearing the items also clears the selection, so
            // the setter below always finds a changed index when the group has an item.
            _cmbGroup.Items.Clear();
            _cmbGroup.Items.Add(new VideoChannelGroupViewModel(null));
            foreach (var group in _kernel.VideoChannelGroups)
                _cmbGroup.Items.Add(new VideoChannelGroupViewModel(group));
            VideoChannelGroup = _videoChannel.Group;

            // Linked channels are matched by Id, not by reference.
            var linkedChannels = _videoChannel.LinkedChannels;
            foreach (var control in _linkedChannelsControls)
                control.Value.Checked =  linkedChannels.Any(c => c.Id == control.Key.Id);

            if (_videoChannel.VehicleDirections != null)
            {
                SelectVehicleDirection(_cmbUndefinedDirection, _videoChannel.VehicleDirections.Undefined);
                SelectVehicleDirection(_cmbBottomToTopDirection, _videoChannel.VehicleDirections.Up);
                SelectVehicleDirection(_cmbTopToBottomDirection, _videoChannel.VehicleDirections.Down);
            }

            if (_videoChannel.VehicleDirectionName != null)
            {
                _txtNameUndefinedDirection.Text = _videoChannel.VehicleDirectionName.Undefined;
                _txtNameUpDirection.Text        = _videoChannel.VehicleDirectionName.Up;
                _txtNameDownDirectionName.Text = _videoChannel.VehicleDirectionName.Down;
            }

            // Refreshes the source labels from the reloaded info. It also calls Modify.
            SourceTypeUpdated();
        }

        /// <summary>
        /// Writes every control value back to the channel. It always returns true.
        /// </summary>
        protected override bool InternalApply()
        {
            // Clearing both lists commits the group changes made in this session, so a later
            // Cleanup neither deletes the created groups nor restores the removed ones.
            _createdGroups.Clear();
            _removedGroups.Clear();

            _videoChannel.SurveillanceOnly = _chkSurveillanceOnly.Checked;
            _videoChannel.SetVideoSource(_videoSourceInfo, VideoSource);

            if (_radColorModeAuto.Checked)
                _videoChannel.ColorMode = VideoChannelColorMode.Auto;
            else if (_radColorModeForceHalftone.Checked)
                _videoChannel.ColorMode = VideoChannelColorMode.ForceHalftone;

            // A group the kernel has since removed is not assigned. No group (null) is assigned,
            // because null?.IsRemoved is null, which is not equal to true.
            var selectedGroup = VideoChannelGroup;
            if (selectedGroup?.IsRemoved != true)
                _videoChannel.Group = selectedGroup;

            // An unchecked limit stores null, and a checked one stores the rate as a double.
            _videoChannel.ProcessingFpsLimit = _frameRateControl.LimitChecked ? (double?) _frameRateControl.Rate : null;
            _videoChannel.ProcessingDelay = TimeSpan.FromSeconds((double) _numProcessingDelay.Value);

            if (_reconnectionFeature != null)
                _reconnectionFeature.Parameters = GetReconnectionFeatureParameters();

            // LinkChannel changes the channel's list only where a check box differs from it, so
            // applying twice adds nothing twice.
            foreach (var control in _linkedChannelsControls)
                LinkChannel(control.Key, control.Value.Checked);

            var channelName = _txtChannelName.Text;
            VehicleDirections vehicleDirections = null;
            if (_videoChannel.VehicleDirections != null)
            {
                // The combos map in order to Undefined, Up (bottom-to-top) and Down
                // (top-to-bottom), the same pairing the constructor used when filling them.
                vehicleDirections = new VehicleDirections(
                    GetVehicleDirection(_cmbUndefinedDirection),
                    GetVehicleDirection(_cmbBottomToTopDirection),
                    GetVehicleDirection(_cmbTopToBottomDirection));
            }

            // The name and the directions are stored together in one new properties object. The
            // directions are null for channels without direction data.
            _videoChannel.VideoChannelProperties = new VideoChannelProperties(channelName, vehicleDirections);

            // Если пользователи оставили строку направления пустой - установим там данные по умолчанию
            if (_videoChannel.VehicleDirectionName != null)
            {
                // A fresh object supplies the default names for any blank field.
                var defaultVehicleDirectionName = new VehicleDirectionName();
                defaultVehicleDirectionName.SetDefaults();
                if (String.IsNullOrWhiteSpace(_txtNameUndefinedDirection.Text))
                    _txtNameUndefinedDirection.Text = defaultVehicleDirectionName.Undefined;
                if (String.IsNullOrWhiteSpace(_txtNameUpDirection.Text))
                    _txtNameUpDirection.Text = defaultVehicleDirectionName.Up;
                if (String.IsNullOrWhiteSpace(_txtNameDownDirectionName.Text))
                    _txtNameDownDirectionName.Text = defaultVehicleDirectionName.Down;

                // The text boxes, now holding defaults in place of blanks, are copied to the
                // channel's direction names.
                _videoChannel.VehicleDirectionName.Undefined = _txtNameUndefinedDirection.Text;
                _videoChannel.VehicleDirectionName.Up        = _txtNameUpDirection.Text;
                _videoChannel.VehicleDirectionName.Down      = _txtNameDownDirectionName.Text;
            }

            return true;
        }

        /// <summary>
        /// Puts default values into the controls. The channel itself changes only on apply, except
        /// for the direction names (see below).
        /// </summary>
        protected override void InternalSetDefaults()
        {
            // The kernel's default source may be null, and so may its Factory; either way
            // VideoSource becomes null.
            _videoSourceInfo = _kernel.VideoManager.DefaultVideoSource;
            _sourcesMenu.SelectedVideoSource = _videoSourceInfo;
            VideoSource      = _videoSourceInfo?.Factory?.Create();
            Modify();
            SourceTypeUpdated();

            _chkSurveillanceOnly.Checked = false;
            _txtChannelName.Text          = _videoChannel.LocalizedDefaultChannelName;
            _numProcessingDelay.Value     = 0;

            if (_reconnectionFeature != null)
                DisplayParameters(ReconnectionFeatureParameters.Defaults);

            if (_videoChannel.VehicleDirections != null)
            {
                // The defaults map bottom-to-top to Exit and top-to-bottom to Entry.
                SelectVehicleDirection(_cmbUndefinedDirection, VehicleDirection.Undefined);
                SelectVehicleDirection(_cmbBottomToTopDirection, VehicleDirection.Exit);
                SelectVehicleDirection(_cmbTopToBottomDirection, VehicleDirection.Entry);
            }

            if (_videoChannel.VehicleDirectionName != null)
            {
                // This resets the names on the channel's own object at once, not at apply, then
                // shows them.
                _videoChannel.VehicleDirectionName.SetDefaults();
                _txtNameUndefinedDirection.Text = _videoChannel.VehicleDirectionName.Undefined;
                _txtNameUpDirection.Text        = _videoChannel.VehicleDirectionName.Up;
                _txtNameDownDirectionName.Text = _videoChannel.VehicleDirectionName.Down;
            }

            // Selects the "none" group entry, which raises VideoChannelGroupChanged if the
            // selection changes.
            VideoChannelGroup = null;
            Modify();
        }

        private void ActivateSelectedPanel()
        {
            // A header with no mapped panel leaves panel null, so ActivePanel only hides the
            // current one.
            _panels.TryGetValue(_tabSelector.SelectedTabHeader, out var panel);
            ActivePanel = panel;
        }

        /// <summary>
        /// Fills the combo with the three shared Known entries (Undefined, Entry, Exit) and selects
        /// the one that matches. If none matches, nothing is selected. BeginUpdate and EndUpdate
        /// keep the combo from redrawing during the fill.
        /// </summary>
        private static void SetupVehicleDirectionComboBoxItems(ComboBox comboBox, VehicleDirection selectedDirection)
        {
            comboBox.BeginUpdate();
            comboBox.Items.Clear();
            foreach (var knownDirection in VehicleDirectionViewModel.Known)
            {
                comboBox.Items.Add(knownDirection);
                if (knownDirection.VehicleDirection == selectedDirection)
                    comboBox.SelectedIndex = comboBox.Items.Count - 1;
            }
            comboBox.EndUpdate();
        }

        /// <summary>
        /// Selects the first item whose direction matches, by linear search. For example, Exit
        /// gives index 2. With no match the current selection stays.
        /// </summary>
        private static void SelectVehicleDirection(ComboBox comboBox, VehicleDirection selectedDirection)
        {
            var comboBoxIndex = 0;
            foreach (var item in comboBox.Items)
            {
                var direction = item as VehicleDirectionViewModel;
                if (direction?.VehicleDirection == selectedDirection)
                {
                    comboBox.SelectedIndex = comboBoxIndex;
                    return;
                }
                comboBoxIndex++;
            }
        }

        private static VehicleDirection GetVehicleDirection(ComboBox comboBox)
        {
            // With no selection the result is Undefined.
            return ((VehicleDirectionViewModel) comboBox.SelectedItem)?.VehicleDirection ?? VehicleDirection.Undefined;
        }

        /// <summary>
        /// The frame-wait timeout and reconnect interval are shown in seconds and the timer
        /// interval in minutes, matching the unit labels. The designer allows 1 through 999 in each
        /// box.
        /// </summary>
        private void DisplayParameters(ReconnectionFeatureParameters parameters)
        {
            _chkReconnectOnSignalLoss.Checked = parameters.Reconnection;
            _chkReconnectOnTimer.Checked      = parameters.CyclicReconnection;
            _numFrameWaitTimeout.Value        = Convert.ToDecimal(parameters.UpdateMatrixTimeout.TotalSeconds);
            _numReconnectTimerInterval.Value  = Convert.ToDecimal(parameters.CyclicReconnectionTimeout.TotalMinutes);
            _numReconnectInterval.Value       = Convert.ToDecimal(parameters.ReconnectionTimeout.TotalSeconds);
        }

        private ReconnectionFeatureParameters GetReconnectionFeatureParameters()
        {
            // The constructor takes, in order: the timer flag, the timer interval, the signal-loss
            // flag, the frame-wait timeout and the reconnect interval. A timer box of 5 becomes 5
            // minutes, and a frame-wait box of 5 becomes 5 seconds.
            return new ReconnectionFeatureParameters(_chkReconnectOnTimer.Checked,
                                                     TimeSpan.FromMinutes(Convert.ToDouble(_numReconnectTimerInterval.Value)),
                                                     _chkReconnectOnSignalLoss.Checked,
                                                     TimeSpan.FromSeconds(Convert.ToDouble(_numFrameWaitTimeout.Value)),
                                                     TimeSpan.FromSeconds(Convert.ToDouble(_numReconnectInterval.Value)));
        }

        /// <summary>
        /// Undoes the uncommitted group changes when the control is disposed.
        /// </summary>
        private void Cleanup()
        {
            // The handlers are removed first, so the removals and restores below do not touch the
            // combo box of a control being disposed.
            _kernel.VideoChannelGroups.VideoChannelGroupCreated -= OnVideoChannelGroupCreated;
            _kernel.VideoChannelGroups.VideoChannelGroupRemoved -= OnVideoChannelGroupRemoved;

            if (_createdGroups.Count != 0)
            {
                // A created group that the kernel has already removed is skipped. One that has
                // since received channels is kept; only groups still without channels are removed.
                foreach (var createdGroup in _createdGroups)
                {
                    if (createdGroup.IsRemoved)
                        continue;

                    if (!createdGroup.VideoChannels.Any())
                        _kernel.VideoChannelGroups.Remove(createdGroup);
                }
                _createdGroups.Clear();
            }

            if (_removedGroups.Count != 0)
            {
                // Each removed group is recreated, and its former channels rejoin it.
                foreach (var removedGroup in _removedGroups)
                    removedGroup.Restore();
                _removedGroups.Clear();
            }
        }

        /// <summary>
        /// Records a newly picked source. If no instance is supplied, it reuses the channel's
        /// current source when the info is the channel's own, and otherwise creates one from the
        /// info's factory. Re-picking the current info without an instance returns early and skips
        /// Modify. Every other path, including a logged failure, ends in Modify. If the factory
        /// throws, _videoSourceInfo is already updated while VideoSource keeps its previous value.
        /// </summary>
        private void SelectVideoSource([CanBeNull] VideoSourceInfo vsi, [CanBeNull] IImageSource videoSource)
        {
            try
            {
                if (vsi == _videoSourceInfo && videoSource == null)
                    return;

                _videoSourceInfo = vsi;
                if (videoSource != null)
                {
                    VideoSource = videoSource;
                }
                else
                {
                    VideoSource = _videoChannel.VideoSourceInfo == _videoSourceInfo
                                      ? _videoChannel.ImageSource
                                      : _videoSourceInfo.Factory.Create();
                }

                SourceTypeUpdated();
            }
            catch (Exception exception) when (!exception.IsCritical())
            {
                Log.Error("VideoChannelControl.SelectVideoSource() failed.", exception);
            }

            Modify();
        }

        [CanBeNull]
        protected virtual ConvenientAlgorithmSetupContext CreateConvenientMatrixPreparationSetupContext()
        {
            // Without a ProcessUnit there is no context, and the plate-size click handler returns
            // without doing anything.
            if (_videoChannel.ProcessUnit == null)
                return null;

            var settings = _configuration.ConvenientAlgorithmConfiguration;
            return _videoChannel.CreateDefaultCaptureAreaAndPlateSizeSetupContext(settings);
        }

        /// <summary>
        /// Virtual, so a subclass can supply another context. A null result makes the transform
        /// click do nothing.
        /// </summary>
        [CanBeNull]
        protected virtual ImageTransformSetupContext CreateImageTransformSetupContext()
        {
            return _videoChannel.CreateDefaultImageTransformSetupContext();
        }

        private void UpdateVideoSourceInfo()
        {
            if (VideoSource != null)
            {
                try
                {
                    // The source's description can throw. The error is logged, and the label is
                    // cleared.
                    _txtSourceInfo.Text = VideoSource.Description.DisplayName.ToString();
                }
                catch (Exception exception) when (!exception.IsCritical())
                {
                    Log.Error($"{VideoSource.GetType().Name}.Name_get() failed.", exception);
                    _txtSourceInfo.Text = string.Empty;
                }
            }
            else
            {
                _txtSourceInfo.Text = string.Empty;
            }
        }

        /// <summary>
        /// The signal-loss option enables the frame-wait timeout, and the timer option enables the
        /// timer interval. The reconnect interval is enabled when either option is checked. For
        /// example, timer on and signal loss off gives: frame wait disabled, timer interval
        /// enabled, reconnect interval enabled.
        /// </summary>
        private void UpdateReconnectControls()
        {
            var enableSignalLossControls = _chkReconnectOnSignalLoss.Checked;
            var enableTimerControls      = _chkReconnectOnTimer.Checked;

            _lblFrameWaitTimeout.Enabled       = enableSignalLossControls;
            _lblFrameWaitTimeoutUnits.Enabled  = enableSignalLossControls;
            _numFrameWaitTimeout.Enabled       = enableSignalLossControls;
            _lblReconnectTimerInterval.Enabled = enableTimerControls;
            _lblReconnectTimerIntervalUnits.Enabled  = enableTimerControls;
            _numReconnectTimerInterval.Enabled = enableTimerControls;
            _lblReconnectInterval.Enabled      = enableSignalLossControls || enableTimerControls;
            _numReconnectInterval.Enabled      = enableSignalLossControls || enableTimerControls;
            _lblReconnectIntervalUnits.Enabled = enableSignalLossControls || enableTimerControls;
        }

        private void LinkChannel(IVideoChannel videoChannel, bool isLinked)
        {
            // Nothing is done when the list already agrees with the requested state. This prevents
            // duplicate adds and removals of absent channels.
            if (_videoChannel.LinkedChannels.Contains(videoChannel) == isLinked)
                return;

            if (isLinked)
                _videoChannel.LinkedChannels.Add(videoChannel);
            else
                _videoChannel.LinkedChannels.Remove(videoChannel);
        }

        private void OnModified(object sender, EventArgs args)
        {
            Modify();
        }

        /// <summary>
        /// Drops the removed group's item. If that item was selected, the selection first moves to
        /// "none" through the setter, which raises VideoChannelGroupChanged. Only the first
        /// matching item is removed.
        /// </summary>
        private void OnVideoChannelGroupRemoved(object sender, VideoChannelGroupEventArgs args)
        {
            for (var i = 0; i < _cmbGroup.Items.Count; i++)
            {
                var viewModel = _cmbGroup.Items[i] as VideoChannelGroupViewModel;
                if (viewModel?.VideoChannelGroup == args.VideoChannelGroup)
                {
                    if (_cmbGroup.Items[i] == _cmbGroup.SelectedItem)
                        VideoChannelGroup = null;

                    _cmbGroup.Items.RemoveAt(i);
                    break;
                }
            }
        }

        /// <summary>
        /// Inserts the new group before the first group with a larger Id, or at the end. The "none"
        /// item is skipped because it wraps null. For example, items [none, 1, 4] with new Id 3
        /// give index 2. The list stays in Id order only if the kernel enumerated its groups in
        /// that order.
        /// </summary>
        private void OnVideoChannelGroupCreated(object sender, VideoChannelGroupEventArgs args)
        {
            var index = _cmbGroup.Items.Count;
            for (var i = 0; i < _cmbGroup.Items.Count; i++)
            {
                var item = _cmbGroup.Items[i] as VideoChannelGroupViewModel;
                if (item?.VideoChannelGroup != null && item.VideoChannelGroup.Id > args.VideoChannelGroup.Id)
                {
                    index = i;
                    break;
                }
            }

            _cmbGroup.Items.Insert(index, new VideoChannelGroupViewModel(args.VideoChannelGroup));
        }

        private void OnVideoSourceSelected(object sender, VideoSourceSelectedEventArgs e)
        {
            // Events with no source info are ignored.
            if (e.VideoSourceInfo != null)
                SelectVideoSource(e.VideoSourceInfo, e.VideoSource);
        }

        /// <summary>
        /// Refreshes the source type and description labels. Appending string.Empty turns a null
        /// DisplayName or Description into an empty label. It also refreshes the source info label
        /// and calls Modify.
        /// </summary>
        private void SourceTypeUpdated()
        {
            if (_videoSourceInfo != null)
            {
                _txtSourceType.Text     = _videoSourceInfo.DisplayName + string.Empty;
                _txtSourceTypeDesc.Text = _videoSourceInfo.Description + string.Empty;
            }
            else
            {
                _txtSourceType.Text     = GetLocalizedString("NoSource", "Source: <none>");
                _txtSourceTypeDesc.Text = string.Empty;
            }

            UpdateVideoSourceInfo();
            Modify();
        }

        /// <summary>
        /// The string id is this control's scope followed by stringId. The fallback is passed to
        /// Locale.Current.GetString.
        /// </summary>
        private static string GetLocalizedString(string stringId, string fallback = null)
            => Locale.Current.GetString(LocalizationScope + stringId, fallback);

        /// <summary>
        /// The handlers live in the component's Events list, keyed by the static
        /// VideoChannelGroupChangedEvent object.
        /// </summary>
        public event EventHandler VideoChannelGroupChanged
        {
            add    => Events.AddHandler(VideoChannelGroupChangedEvent, value);
            remove => Events.RemoveHandler(VideoChannelGroupChangedEvent, value);
        }

        /// <summary>
        /// Raised only by the VideoChannelGroup setter, and only when the selected index actually
        /// changes.
        /// </summary>
        protected virtual void OnVideoChannelGroupChanged(EventArgs args)
        {
            (Events[VideoChannelGroupChangedEvent] as EventHandler)?.Invoke(this, args);
        }

        #region Обработчики событий формы

        // ReSharper disable InconsistentNaming

        private void btnSelectSource_Click(object sender, EventArgs args)
        {
            // The menu opens just below the button. A pick arrives later through
            // SelectedVideoSourceChanged. Modify runs at once, even if nothing is picked.
            _sourcesMenu.Show(btnSelectSource, new Point(0, btnSelectSource.Height));
            Modify();
        }

        private void btnSetupSource_Click(object sender, EventArgs args)
        {
            // Both the info and a live source instance are required.
            if (_videoSourceInfo == null || VideoSource == null)
                return;

            try
            {
                // A failure is logged at Debug level. Either way the label is refreshed
                // afterwards, since the setup dialog may change the source's description.
                VideoSource.ShowSetupDialog(null);
            }
            catch (Exception exception) when (!exception.IsCritical())
            {
                Log.Debug("VideoChannelControl.btnSetupSource_Click() failed.", exception);
            }

            UpdateVideoSourceInfo();
            Modify();
        }

        private void _btnTransform_Click(object sender, EventArgs args)
        {
            // Modify runs only when the setup reports updated parameters. An exception leaves the
            // flag false, and a null context returns before anything is called.
            var parametersAreUpdated = false;
            try
            {
                var context = CreateImageTransformSetupContext();
                if (context == null)
                    return;
                var result = _videoChannel.SetupTransformation(context, this);
                parametersAreUpdated = result.ParametersWereUpdated;
            }
            catch (Exception exception) when (!exception.IsCritical())
            {
                Log.Error("VideoChannel.SetupTransformation() failed.", exception);
            }
            
            if (parametersAreUpdated)
                Modify();
        }

        private void btnSetupAlgs_Click(object sender, EventArgs args)
        {
            var parametersAreUpdated = false;
            try
            {
                // The setup counts as changed only when the form closes with OK.
                parametersAreUpdated = _videoChannel.ShowAlgsSetupForm(this) == DialogResult.OK;
            }
            catch (Exception exception) when (!exception.IsCritical())
            {
                Log.Error("VideoChannel.ShowAlgsSetupForm() failed.", exception);
            }
            if (parametersAreUpdated)
                Modify();
        }

        private void _btnPlateSizeSetup_Click(object sender, EventArgs args)
        {
            // Same flow as the transform button, with a context that needs a ProcessUnit.
            var parametersAreUpdated = false;
            try
            {
                var context = CreateConvenientMatrixPreparationSetupContext();
                if (context == null)
                    return;
                var result = _videoChannel.SetupCaptureAreaAndPlateSize(context, this);
                parametersAreUpdated = result.ParametersWereUpdated;
            }
            catch (Exception exception) when (!exception.IsCritical())
            {
                Log.Error("VideoChannel.SetupCaptureAreaAndPlateSize() failed.", exception);
            }
            if (parametersAreUpdated)
                Modify();
        }

        private void OnFrameRateControlModified(object sender, EventArgs args)
        {
            Modify();
        }

        private void _numProcessingDelay_ValueChanged(object sender, EventArgs args)
        {
            Modify();
        }

        /// <summary>
        /// Typed text in a NumericUpDown does not reach Value until it is committed, so any key
        /// press marks the control modified at once.
        /// </summary>
        private void _numProcessingDelay_KeyDown(object sender, KeyEventArgs args)
        {
            Modify();
        }

        private void OnCreateVideoChannelGroupClick(object sender, EventArgs args)
        {
            // The form works on the kernel's group collection. The new group is recorded so
            // Cleanup can delete it if it is still empty when the control is disposed without an
            // apply. Selecting it works only if OnVideoChannelGroupCreated has already added its
            // item; otherwise the setter leaves the selection unchanged.
            using (var form = new CreateVideoChannelGroupForm(_kernel.VideoChannelGroups))
            {
                if (form.ShowDialog(this) != DialogResult.OK)
                    return;

                _createdGroups.Add(form.CreatedGroup);
                VideoChannelGroup = form.CreatedGroup;
            }
        }

        private void OnRemoveVideoChannelGroupClick(object sender, EventArgs args)
        {
            // Asks for confirmation, then removes the selected group from the kernel at once.
            var selectedGroup = VideoChannelGroup;
            if (selectedGroup == null)
                return;

            var message = String.Format(Locale.Current.Culture,
                                         GetLocalizedString("RemoveGroupMessage", "Remove group '{0}'?"),
                                         selectedGroup.Name);
            var title = GetLocalizedString("RemoveGroupTitle", "Removing Video Channel Group");
            if (MessageBox.Show(this, message, title,
                                MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            {
                return;
            }

            // The selection moves to "none" first. The snapshot is built before Remove, so it
            // holds the channel list as it was. Remove then raises the kernel event that drops the
            // combo item.
            VideoChannelGroup = null;
            _removedGroups.Add(new RemovedVideoChannelGroup(_kernel, selectedGroup));
            _kernel.VideoChannelGroups.Remove(selectedGroup);
        }

        private void OnVideoChannelGroupOptionsClick(object sender, EventArgs args)
        {
            var button = (Control) sender;
            // The menu opens 1 px in from the button's left edge, at its bottom. The point is in
            // the coordinates of the button passed to Show, while button.Bottom is measured in its
            // parent.
            var location = new Point(1, button.Bottom);
            _mnuVideoChannelGroup.Show(button, location);
        }

        private void _cmbUndefinedDirection_SelectedIndexChanged(object sender, EventArgs e)
        {
            Modify();
        }

        private void _cmbTopToBottomDirection_SelectedIndexChanged(object sender, EventArgs e)
        {
            Modify();
        }

        private void _cmbBottomToTopDirection_SelectedIndexChanged(object sender, EventArgs e)
        {
            Modify();
        }

        private void _txtNameUndefinedDirection_TextChanged(object sender, EventArgs e)
        {
            Modify();
        }

        private void _txtNameUpDirection_TextChanged(object sender, EventArgs e)
        {
            Modify();
        }

        private void _txtNameDownDirectionName_TextChanged(object sender, EventArgs e)
        {
            Modify();
        }

        private void _chkReconnectOnSignalLoss_CheckedChanged(object sender, EventArgs e)
        {
            // The dependent timeout controls are enabled or disabled before the change is
            // recorded.
            UpdateReconnectControls();
            Modify();
        }

        private void _chkReconnectOnTimer_CheckedChanged(object sender, EventArgs e)
        {
            UpdateReconnectControls();
            Modify();
        }

        private void _numFrameWaitTimeout_ValueChanged(object sender, EventArgs e)
        {
            Modify();
        }

        private void _numReconnectTimerInterval_ValueChanged(object sender, EventArgs e)
        {
            Modify();
        }

        private void _numReconnectAttempts_ValueChanged(object sender, EventArgs e)
        {
            Modify();
        }

        private void _numReconnectInterval_ValueChanged(object sender, EventArgs e)
        {
            Modify();
        }

        private void _radColorModeAuto_CheckedChanged(object sender, EventArgs e)
        {
            Modify();
        }

        private void _radColorModeForceHalftone_CheckedChanged(object sender, EventArgs e)
        {
            Modify();
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Cleanup runs only on explicit disposal, before the base class disposes the child
                // controls.
                Cleanup();
                if (components != null)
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
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(VideoChannelControl));
            this._btnSetupSource = new System.Windows.Forms.Button();
            this._txtSourceInfo = new System.Windows.Forms.Label();
            this._txtSourceTypeDesc = new System.Windows.Forms.Label();
            this.btnSelectSource = new System.Windows.Forms.Button();
            this._txtSourceType = new System.Windows.Forms.Label();
            this._btnTransform = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this._pnlRecognition = new System.Windows.Forms.Panel();
            this._pnlFrameRate = new System.Windows.Forms.Panel();
            this.label16 = new System.Windows.Forms.Label();
            this._btnPlateSizeSetup = new System.Windows.Forms.Button();
            this._btnSetupAlgs = new System.Windows.Forms.Button();
            this._numProcessingDelay = new System.Windows.Forms.NumericUpDown();
            this.label6 = new System.Windows.Forms.Label();
            this._chkSurveillanceOnly = new System.Windows.Forms.CheckBox();
            this._txtChannelName = new System.Windows.Forms.TextBox();
            this._cmbGroup = new System.Windows.Forms.ComboBox();
            this.label8 = new System.Windows.Forms.Label();
            this._btnChannelGroupOptions = new System.Windows.Forms.Button();
            this._pnlVideo = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this._radColorModeForceHalftone = new System.Windows.Forms.RadioButton();
            this._radColorModeAuto = new System.Windows.Forms.RadioButton();
            this._lblFrameWaitTimeoutUnits = new System.Windows.Forms.Label();
            this._lblReconnectTimerIntervalUnits = new System.Windows.Forms.Label();
            this._lblReconnectIntervalUnits = new System.Windows.Forms.Label();
            this._numFrameWaitTimeout = new System.Windows.Forms.NumericUpDown();
            this._numReconnectTimerInterval = new System.Windows.Forms.NumericUpDown();
            this._numReconnectInterval = new System.Windows.Forms.NumericUpDown();
            this._lblReconnectInterval = new System.Windows.Forms.Label();
            this._lblFrameWaitTimeout = new System.Windows.Forms.Label();
            this._lblReconnectTimerInterval = new System.Windows.Forms.Label();
            this._chkReconnectOnTimer = new System.Windows.Forms.CheckBox();
            this._chkReconnectOnSignalLoss = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this._pnlDirections = new System.Windows.Forms.Panel();
            this._txtNameDownDirectionName = new System.Windows.Forms.TextBox();
            this._txtNameUpDirection = new System.Windows.Forms.TextBox();
            this._txtNameUndefinedDirection = new System.Windows.Forms.TextBox();
            this._cmbUndefinedDirection = new System.Windows.Forms.ComboBox();
            this._cmbTopToBottomDirection = new System.Windows.Forms.ComboBox();
            this._cmbBottomToTopDirection = new System.Windows.Forms.ComboBox();
            this._pnlOtherChannles = new System.Windows.Forms.Panel();
            this._pnlChannelsList = new System.Windows.Forms.Panel();
            this._tabSelector = new Recar2.Controls.TabSelectorControl();
            var label2 = new System.Windows.Forms.Label();
            var label10 = new System.Windows.Forms.Label();
            var panel3 = new System.Windows.Forms.Panel();
            var panel5 = new System.Windows.Forms.Panel();
            var panel6 = new System.Windows.Forms.Panel();
            var panel7 = new System.Windows.Forms.Panel();
            var pictureBox40 = new System.Windows.Forms.PictureBox();
            var label45 = new System.Windows.Forms.Label();
            var label3 = new System.Windows.Forms.Label();
            var pictureBox4 = new System.Windows.Forms.PictureBox();
            var pictureBox5 = new System.Windows.Forms.PictureBox();
            var pictureBox6 = new System.Windows.Forms.PictureBox();
            var label5 = new System.Windows.Forms.Label();
            var label7 = new System.Windows.Forms.Label();
            var label12 = new System.Windows.Forms.Label();
            var label13 = new System.Windows.Forms.Label();
            var label14 = new System.Windows.Forms.Label();
            var label15 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(pictureBox40)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(pictureBox4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(pictureBox5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(pictureBox6)).BeginInit();
            this._pnlRecognition.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numProcessingDelay)).BeginInit();
            this._pnlVideo.SuspendLayout();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numFrameWaitTimeout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numReconnectTimerInterval)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numReconnectInterval)).BeginInit();
            this._pnlDirections.SuspendLayout();
            this._pnlOtherChannles.SuspendLayout();
            this.SuspendLayout();
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(-3, 30);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(59, 15);
            label2.TabIndex = 16;
            label2.Text = "%Name%";
            // 
            // label10
            // 
            label10.AutoSize = true;
            label10.Location = new System.Drawing.Point(3, 28);
            label10.Name = "label10";
            label10.Size = new System.Drawing.Size(118, 15);
            label10.TabIndex = 8;
            label10.Text = "%RecognitionZone%";
            // 
            // panel3
            // 
            panel3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            panel3.BackColor = System.Drawing.SystemColors.ControlDark;
            panel3.Location = new System.Drawing.Point(11, 11);
            panel3.Name = "_separator0";
            panel3.Size = new System.Drawing.Size(317, 1);
            panel3.TabIndex = 21;
            // 
            // panel5
            // 
            panel5.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            panel5.BackColor = System.Drawing.SystemColors.ControlDark;
            panel5.Location = new System.Drawing.Point(11, 118);
            panel5.Name = "_separator1";
            panel5.Size = new System.Drawing.Size(317, 1);
            panel5.TabIndex = 23;
            // 
            // panel6
            // 
            panel6.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            panel6.BackColor = System.Drawing.SystemColors.ControlLight;
            panel6.Location = new System.Drawing.Point(0, 56);
            panel6.Name = "_generator";
            panel6.Size = new System.Drawing.Size(1292, 1);
            panel6.TabIndex = 21;
            // 
            // panel7
            // 
            panel7.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            panel7.BackColor = System.Drawing.SystemColors.ControlDark;
            panel7.Location = new System.Drawing.Point(11, 168);
            panel7.Name = "panel1";
            panel7.Size = new System.Drawing.Size(317, 1);
            panel7.TabIndex = 25;
            // 
            // pictureBox40
            // 
            pictureBox40.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox40.Image")));
            pictureBox40.Location = new System.Drawing.Point(6, 193);
            pictureBox40.Name = "pictureBox40";
            pictureBox40.Size = new System.Drawing.Size(16, 16);
            pictureBox40.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            pictureBox40.TabIndex = 8;
            pictureBox40.TabStop = false;
            // 
            // label45
            // 
            label45.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            label45.Location = new System.Drawing.Point(24, 193);
            label45.Name = "label45";
            label45.Size = new System.Drawing.Size(251, 150);
            label45.TabIndex = 7;
            label45.Text = "%VehicleDirectionsTip%";
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new System.Drawing.Point(3, 5);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(160, 15);
            label3.TabIndex = 7;
            label3.Text = "%OtherChannelsComment%";
            // 
            // pictureBox4
            // 
            pictureBox4.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox4.Image")));
            pictureBox4.Location = new System.Drawing.Point(6, 134);
            pictureBox4.Name = "pictureBox4";
            pictureBox4.Size = new System.Drawing.Size(16, 16);
            pictureBox4.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            pictureBox4.TabIndex = 14;
            pictureBox4.TabStop = false;
            // 
            // pictureBox5
            // 
            pictureBox5.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox5.Image")));
            pictureBox5.Location = new System.Drawing.Point(6, 80);
            pictureBox5.Name = "pictureBox5";
            pictureBox5.Size = new System.Drawing.Size(16, 16);
            pictureBox5.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            pictureBox5.TabIndex = 15;
            pictureBox5.TabStop = false;
            // 
            // pictureBox6
            // 
            pictureBox6.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox6.Image")));
            pictureBox6.Location = new System.Drawing.Point(6, 26);
            pictureBox6.Name = "pictureBox6";
            pictureBox6.Size = new System.Drawing.Size(16, 16);
            pictureBox6.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            pictureBox6.TabIndex = 16;
            pictureBox6.TabStop = false;
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.Location = new System.Drawing.Point(3, 3);
            label5.Name = "label5";
            label5.Size = new System.Drawing.Size(117, 15);
            label5.TabIndex = 13;
            label5.Text = "%VehicleDirections%";
            // 
            // label7
            // 
            label7.AutoSize = true;
            label7.Location = new System.Drawing.Point(24, 27);
            label7.Name = "label7";
            label7.Size = new System.Drawing.Size(82, 15);
            label7.TabIndex = 10;
            label7.Text = "%Undefined%";
            // 
            // label12
            // 
            label12.AutoSize = true;
            label12.Location = new System.Drawing.Point(24, 81);
            label12.Name = "label12";
            label12.Size = new System.Drawing.Size(42, 15);
            label12.TabIndex = 11;
            label12.Text = "%Up%";
            // 
            // label13
            // 
            label13.AutoSize = true;
            label13.Location = new System.Drawing.Point(24, 135);
            label13.Name = "label13";
            label13.Size = new System.Drawing.Size(58, 15);
            label13.TabIndex = 12;
            label13.Text = "%Down%";
            // 
            // label14
            // 
            label14.AutoSize = true;
            label14.Location = new System.Drawing.Point(3, 81);
            label14.Name = "label14";
            label14.Size = new System.Drawing.Size(56, 15);
            label14.TabIndex = 32;
            label14.Text = "%Color%";
            // 
            // label15
            // 
            label15.AutoSize = true;
            label15.Location = new System.Drawing.Point(3, 107);
            label15.Name = "label15";
            label15.Size = new System.Drawing.Size(113, 15);
            label15.TabIndex = 13;
            label15.Text = "%ProcessingDelay%";
            // 
            // _btnSetupSource
            // 
            this._btnSetupSource.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._btnSetupSource.BackColor = System.Drawing.SystemColors.Control;
            this._btnSetupSource.Enabled = false;
            this._btnSetupSource.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._btnSetupSource.Location = new System.Drawing.Point(234, 51);
            this._btnSetupSource.Name = "_btnSetupSource";
            this._btnSetupSource.Size = new System.Drawing.Size(95, 23);
            this._btnSetupSource.TabIndex = 4;
            this._btnSetupSource.Text = "%SetupVideoSource%";
            this._btnSetupSource.UseVisualStyleBackColor = true;
            this._btnSetupSource.Click += new System.EventHandler(this.btnSetupSource_Click);
            // 
            // _txtSourceInfo
            // 
            this._txtSourceInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._txtSourceInfo.AutoEllipsis = true;
            this._txtSourceInfo.Location = new System.Drawing.Point(3, 58);
            this._txtSourceInfo.Name = "_txtSourceInfo";
            this._txtSourceInfo.Size = new System.Drawing.Size(225, 15);
            this._txtSourceInfo.TabIndex = 11;
            this._txtSourceInfo.Text = "[SOURCE_INFO]";
            // 
            // _txtSourceTypeDesc
            // 
            this._txtSourceTypeDesc.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._txtSourceTypeDesc.AutoEllipsis = true;
            this._txtSourceTypeDesc.Location = new System.Drawing.Point(3, 41);
            this._txtSourceTypeDesc.Name = "_txtSourceTypeDesc";
            this._txtSourceTypeDesc.Size = new System.Drawing.Size(225, 15);
            this._txtSourceTypeDesc.TabIndex = 10;
            this._txtSourceTypeDesc.Text = "[SOURCE_DESCRIPTION]";
            // 
            // btnSelectSource
            // 
            this.btnSelectSource.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSelectSource.BackColor = System.Drawing.SystemColors.Control;
            this.btnSelectSource.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnSelectSource.Location = new System.Drawing.Point(234, 24);
            this.btnSelectSource.Name = "btnSelectSource";
            this.btnSelectSource.Size = new System.Drawing.Size(95, 23);
            this.btnSelectSource.TabIndex = 3;
            this.btnSelectSource.Text = "%SelectVideoSource%";
            this.btnSelectSource.UseVisualStyleBackColor = true;
            this.btnSelectSource.Click += new System.EventHandler(this.btnSelectSource_Click);
            // 
            // _txtSourceType
            // 
            this._txtSourceType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._txtSourceType.AutoEllipsis = true;
            this._txtSourceType.Location = new System.Drawing.Point(3, 24);
            this._txtSourceType.Name = "_txtSourceType";
            this._txtSourceType.Size = new System.Drawing.Size(225, 15);
            this._txtSourceType.TabIndex = 8;
            this._txtSourceType.Text = "[SOURCE_TYPE]";
            // 
            // _btnTransform
            // 
            this._btnTransform.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._btnTransform.Enabled = false;
            this._btnTransform.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._btnTransform.Location = new System.Drawing.Point(234, 129);
            this._btnTransform.Name = "_btnTransform";
            this._btnTransform.Size = new System.Drawing.Size(95, 23);
            this._btnTransform.TabIndex = 6;
            this._btnTransform.Text = "%SetupVideoPreprocessingParameters%";
            this._btnTransform.UseVisualStyleBackColor = true;
            this._btnTransform.Click += new System.EventHandler(this._btnTransform_Click);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(3, 133);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(190, 15);
            this.label4.TabIndex = 9;
            this.label4.Text = "%VideoPreprocessingParameters%";
            // 
            // _pnlRecognition
            // 
            this._pnlRecognition.BackColor = System.Drawing.Color.Transparent;
            this._pnlRecognition.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this._pnlRecognition.Controls.Add(this._pnlFrameRate);
            this._pnlRecognition.Controls.Add(this.label16);
            this._pnlRecognition.Controls.Add(label15);
            this._pnlRecognition.Controls.Add(this._btnPlateSizeSetup);
            this._pnlRecognition.Controls.Add(this._btnSetupAlgs);
            this._pnlRecognition.Controls.Add(this._numProcessingDelay);
            this._pnlRecognition.Controls.Add(label10);
            this._pnlRecognition.Controls.Add(this.label6);
            this._pnlRecognition.Controls.Add(this._chkSurveillanceOnly);
            this._pnlRecognition.Location = new System.Drawing.Point(444, 64);
            this._pnlRecognition.Name = "_pnlRecognition";
            this._pnlRecognition.Size = new System.Drawing.Size(273, 345);
            this._pnlRecognition.TabIndex = 5;
            this._pnlRecognition.Visible = false;
            // 
            // _pnlFrameRate
            // 
            this._pnlFrameRate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._pnlFrameRate.Location = new System.Drawing.Point(6, 79);
            this._pnlFrameRate.Name = "_pnlFrameRate";
            this._pnlFrameRate.Size = new System.Drawing.Size(326, 23);
            this._pnlFrameRate.TabIndex = 12;
            // 
            // label16
            // 
            this.label16.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(264, 107);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(71, 15);
            this.label16.TabIndex = 15;
            this.label16.Text = "%Seconds%";
            // 
            // _btnPlateSizeSetup
            // 
            this._btnPlateSizeSetup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._btnPlateSizeSetup.BackColor = System.Drawing.SystemColors.Control;
            this._btnPlateSizeSetup.Enabled = false;
            this._btnPlateSizeSetup.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._btnPlateSizeSetup.Location = new System.Drawing.Point(179, 24);
            this._btnPlateSizeSetup.Name = "_btnPlateSizeSetup";
            this._btnPlateSizeSetup.Size = new System.Drawing.Size(95, 23);
            this._btnPlateSizeSetup.TabIndex = 9;
            this._btnPlateSizeSetup.Text = "%SetupRecognitionZone%";
            this._btnPlateSizeSetup.UseVisualStyleBackColor = true;
            this._btnPlateSizeSetup.Click += new System.EventHandler(this._btnPlateSizeSetup_Click);
            // 
            // _btnSetupAlgs
            // 
            this._btnSetupAlgs.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._btnSetupAlgs.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._btnSetupAlgs.Location = new System.Drawing.Point(179, 51);
            this._btnSetupAlgs.Name = "_btnSetupAlgs";
            this._btnSetupAlgs.Size = new System.Drawing.Size(95, 23);
            this._btnSetupAlgs.TabIndex = 11;
            this._btnSetupAlgs.Text = "%SetupRecognitionParameters%";
            this._btnSetupAlgs.UseVisualStyleBackColor = true;
            this._btnSetupAlgs.Click += new System.EventHandler(this.btnSetupAlgs_Click);
            // 
            // _numProcessingDelay
            // 
            this._numProcessingDelay.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._numProcessingDelay.DecimalPlaces = 2;
            this._numProcessingDelay.Increment = new decimal(new int[] {
            5,
            0,
            0,
            65536});
            this._numProcessingDelay.Location = new System.Drawing.Point(195, 105);
            this._numProcessingDelay.Maximum = new decimal(new int[] {
            60,
            0,
            0,
            0});
            this._numProcessingDelay.Name = "_numProcessingDelay";
            this._numProcessingDelay.Size = new System.Drawing.Size(63, 23);
            this._numProcessingDelay.TabIndex = 14;
            this._numProcessingDelay.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this._numProcessingDelay.ValueChanged += new System.EventHandler(this._numProcessingDelay_ValueChanged);
            this._numProcessingDelay.KeyDown += new System.Windows.Forms.KeyEventHandler(this._numProcessingDelay_KeyDown);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(3, 55);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(150, 15);
            this.label6.TabIndex = 10;
            this.label6.Text = "%RecognitionParameters%";
            // 
            // _chkSurveillanceOnly
            // 
            this._chkSurveillanceOnly.AutoSize = true;
            this._chkSurveillanceOnly.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._chkSurveillanceOnly.Location = new System.Drawing.Point(6, 2);
            this._chkSurveillanceOnly.Name = "_chkSurveillanceOnly";
            this._chkSurveillanceOnly.Size = new System.Drawing.Size(140, 20);
            this._chkSurveillanceOnly.TabIndex = 7;
            this._chkSurveillanceOnly.Text = "%SurveillanceOnly%";
            this._chkSurveillanceOnly.UseVisualStyleBackColor = true;
            this._chkSurveillanceOnly.CheckedChanged += new System.EventHandler(this.OnModified);
            // 
            // _txtChannelName
            // 
            this._txtChannelName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._txtChannelName.Location = new System.Drawing.Point(106, 27);
            this._txtChannelName.MaxLength = 40;
            this._txtChannelName.Name = "_txtChannelName";
            this._txtChannelName.Size = new System.Drawing.Size(1185, 23);
            this._txtChannelName.TabIndex = 2;
            this._txtChannelName.TextChanged += new System.EventHandler(this.OnModified);
            // 
            // _cmbGroup
            // 
            this._cmbGroup.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._cmbGroup.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cmbGroup.FormattingEnabled = true;
            this._cmbGroup.Location = new System.Drawing.Point(106, 0);
            this._cmbGroup.Name = "_cmbGroup";
            this._cmbGroup.Size = new System.Drawing.Size(1147, 23);
            this._cmbGroup.TabIndex = 0;
            this._cmbGroup.SelectedIndexChanged += new System.EventHandler(this.OnModified);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(-3, 3);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(60, 15);
            this.label8.TabIndex = 18;
            this.label8.Text = "%Group%";
            // 
            // _btnChannelGroupOptions
            // 
            this._btnChannelGroupOptions.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._btnChannelGroupOptions.Location = new System.Drawing.Point(1256, -1);
            this._btnChannelGroupOptions.Name = "_btnChannelGroupOptions";
            this._btnChannelGroupOptions.Size = new System.Drawing.Size(36, 25);
            this._btnChannelGroupOptions.TabIndex = 1;
            this._btnChannelGroupOptions.Text = "...";
            this._btnChannelGroupOptions.UseVisualStyleBackColor = true;
            this._btnChannelGroupOptions.Click += new System.EventHandler(this.OnVideoChannelGroupOptionsClick);
            // 
            // _pnlVideo
            // 
            this._pnlVideo.Controls.Add(this.panel2);
            this._pnlVideo.Controls.Add(label14);
            this._pnlVideo.Controls.Add(this._lblFrameWaitTimeoutUnits);
            this._pnlVideo.Controls.Add(this._lblReconnectTimerIntervalUnits);
            this._pnlVideo.Controls.Add(this._lblReconnectIntervalUnits);
            this._pnlVideo.Controls.Add(this._numFrameWaitTimeout);
            this._pnlVideo.Controls.Add(this._numReconnectTimerInterval);
            this._pnlVideo.Controls.Add(this._numReconnectInterval);
            this._pnlVideo.Controls.Add(this._lblReconnectInterval);
            this._pnlVideo.Controls.Add(this._lblFrameWaitTimeout);
            this._pnlVideo.Controls.Add(this._lblReconnectTimerInterval);
            this._pnlVideo.Controls.Add(this._chkReconnectOnTimer);
            this._pnlVideo.Controls.Add(this._chkReconnectOnSignalLoss);
            this._pnlVideo.Controls.Add(this.label1);
            this._pnlVideo.Controls.Add(panel7);
            this._pnlVideo.Controls.Add(this._btnTransform);
            this._pnlVideo.Controls.Add(this.label11);
            this._pnlVideo.Controls.Add(this.label4);
            this._pnlVideo.Controls.Add(panel5);
            this._pnlVideo.Controls.Add(this._btnSetupSource);
            this._pnlVideo.Controls.Add(this.label9);
            this._pnlVideo.Controls.Add(this._txtSourceInfo);
            this._pnlVideo.Controls.Add(panel3);
            this._pnlVideo.Controls.Add(this.btnSelectSource);
            this._pnlVideo.Controls.Add(this._txtSourceTypeDesc);
            this._pnlVideo.Controls.Add(this._txtSourceType);
            this._pnlVideo.Location = new System.Drawing.Point(106, 64);
            this._pnlVideo.Name = "_pnlVideo";
            this._pnlVideo.Size = new System.Drawing.Size(328, 345);
            this._pnlVideo.TabIndex = 20;
            this._pnlVideo.Visible = false;
            // 
            // panel2
            // 
            this.panel2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel2.Controls.Add(this._radColorModeForceHalftone);
            this.panel2.Controls.Add(this._radColorModeAuto);
            this.panel2.Location = new System.Drawing.Point(51, 80);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(277, 22);
            this.panel2.TabIndex = 6;
            // 
            // _radColorModeForceHalftone
            // 
            this._radColorModeForceHalftone.AutoSize = true;
            this._radColorModeForceHalftone.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._radColorModeForceHalftone.Location = new System.Drawing.Point(58, 0);
            this._radColorModeForceHalftone.Name = "_radColorModeForceHalftone";
            this._radColorModeForceHalftone.Size = new System.Drawing.Size(126, 20);
            this._radColorModeForceHalftone.TabIndex = 2;
            this._radColorModeForceHalftone.Text = "%ForceHalftone%";
            this._radColorModeForceHalftone.UseVisualStyleBackColor = true;
            this._radColorModeForceHalftone.CheckedChanged += new System.EventHandler(this._radColorModeForceHalftone_CheckedChanged);
            // 
            // _radColorModeAuto
            // 
            this._radColorModeAuto.AutoSize = true;
            this._radColorModeAuto.Checked = true;
            this._radColorModeAuto.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._radColorModeAuto.Location = new System.Drawing.Point(0, 0);
            this._radColorModeAuto.Name = "_radColorModeAuto";
            this._radColorModeAuto.Size = new System.Drawing.Size(77, 20);
            this._radColorModeAuto.TabIndex = 1;
            this._radColorModeAuto.TabStop = true;
            this._radColorModeAuto.Text = "%Auto%";
            this._radColorModeAuto.UseVisualStyleBackColor = true;
            this._radColorModeAuto.CheckedChanged += new System.EventHandler(this._radColorModeAuto_CheckedChanged);
            // 
            // _lblFrameWaitTimeoutUnits
            // 
            this._lblFrameWaitTimeoutUnits.AutoSize = true;
            this._lblFrameWaitTimeoutUnits.Enabled = false;
            this._lblFrameWaitTimeoutUnits.Location = new System.Drawing.Point(252, 250);
            this._lblFrameWaitTimeoutUnits.Name = "_lblFrameWaitTimeoutUnits";
            this._lblFrameWaitTimeoutUnits.Size = new System.Drawing.Size(71, 15);
            this._lblFrameWaitTimeoutUnits.TabIndex = 31;
            this._lblFrameWaitTimeoutUnits.Text = "%Seconds%";
            // 
            // _lblReconnectTimerIntervalUnits
            // 
            this._lblReconnectTimerIntervalUnits.AutoSize = true;
            this._lblReconnectTimerIntervalUnits.Enabled = false;
            this._lblReconnectTimerIntervalUnits.Location = new System.Drawing.Point(252, 204);
            this._lblReconnectTimerIntervalUnits.Name = "_lblReconnectTimerIntervalUnits";
            this._lblReconnectTimerIntervalUnits.Size = new System.Drawing.Size(70, 15);
            this._lblReconnectTimerIntervalUnits.TabIndex = 31;
            this._lblReconnectTimerIntervalUnits.Text = "%Minutes%";
            // 
            // _lblReconnectIntervalUnits
            // 
            this._lblReconnectIntervalUnits.AutoSize = true;
            this._lblReconnectIntervalUnits.Enabled = false;
            this._lblReconnectIntervalUnits.Location = new System.Drawing.Point(252, 276);
            this._lblReconnectIntervalUnits.Name = "_lblReconnectIntervalUnits";
            this._lblReconnectIntervalUnits.Size = new System.Drawing.Size(71, 15);
            this._lblReconnectIntervalUnits.TabIndex = 31;
            this._lblReconnectIntervalUnits.Text = "%Seconds%";
            // 
            // _numFrameWaitTimeout
            // 
            this._numFrameWaitTimeout.Enabled = false;
            this._numFrameWaitTimeout.Location = new System.Drawing.Point(201, 248);
            this._numFrameWaitTimeout.Maximum = new decimal(new int[] {
            999,
            0,
            0,
            0});
            this._numFrameWaitTimeout.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._numFrameWaitTimeout.Name = "_numFrameWaitTimeout";
            this._numFrameWaitTimeout.Size = new System.Drawing.Size(49, 23);
            this._numFrameWaitTimeout.TabIndex = 27;
            this._numFrameWaitTimeout.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._numFrameWaitTimeout.ValueChanged += new System.EventHandler(this._numFrameWaitTimeout_ValueChanged);
            // 
            // _numReconnectTimerInterval
            // 
            this._numReconnectTimerInterval.Enabled = false;
            this._numReconnectTimerInterval.Location = new System.Drawing.Point(201, 202);
            this._numReconnectTimerInterval.Maximum = new decimal(new int[] {
            999,
            0,
            0,
            0});
            this._numReconnectTimerInterval.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._numReconnectTimerInterval.Name = "_numReconnectTimerInterval";
            this._numReconnectTimerInterval.Size = new System.Drawing.Size(49, 23);
            this._numReconnectTimerInterval.TabIndex = 29;
            this._numReconnectTimerInterval.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._numReconnectTimerInterval.ValueChanged += new System.EventHandler(this._numReconnectTimerInterval_ValueChanged);
            // 
            // _numReconnectInterval
            // 
            this._numReconnectInterval.Enabled = false;
            this._numReconnectInterval.Location = new System.Drawing.Point(201, 274);
            this._numReconnectInterval.Maximum = new decimal(new int[] {
            999,
            0,
            0,
            0});
            this._numReconnectInterval.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._numReconnectInterval.Name = "_numReconnectInterval";
            this._numReconnectInterval.Size = new System.Drawing.Size(49, 23);
            this._numReconnectInterval.TabIndex = 31;
            this._numReconnectInterval.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._numReconnectInterval.ValueChanged += new System.EventHandler(this._numReconnectInterval_ValueChanged);
            // 
            // _lblReconnectInterval
            // 
            this._lblReconnectInterval.AutoSize = true;
            this._lblReconnectInterval.Enabled = false;
            this._lblReconnectInterval.Location = new System.Drawing.Point(22, 276);
            this._lblReconnectInterval.Name = "_lblReconnectInterval";
            this._lblReconnectInterval.Size = new System.Drawing.Size(171, 15);
            this._lblReconnectInterval.TabIndex = 29;
            this._lblReconnectInterval.Text = "%ReconnectAttemptsInterval%";
            // 
            // _lblFrameWaitTimeout
            // 
            this._lblFrameWaitTimeout.AutoSize = true;
            this._lblFrameWaitTimeout.Enabled = false;
            this._lblFrameWaitTimeout.Location = new System.Drawing.Point(22, 250);
            this._lblFrameWaitTimeout.Name = "_lblFrameWaitTimeout";
            this._lblFrameWaitTimeout.Size = new System.Drawing.Size(128, 15);
            this._lblFrameWaitTimeout.TabIndex = 28;
            this._lblFrameWaitTimeout.Text = "%FrameWaitTimeout%";
            // 
            // _lblReconnectTimerInterval
            // 
            this._lblReconnectTimerInterval.AutoSize = true;
            this._lblReconnectTimerInterval.Enabled = false;
            this._lblReconnectTimerInterval.Location = new System.Drawing.Point(22, 204);
            this._lblReconnectTimerInterval.Name = "_lblReconnectTimerInterval";
            this._lblReconnectTimerInterval.Size = new System.Drawing.Size(152, 15);
            this._lblReconnectTimerInterval.TabIndex = 28;
            this._lblReconnectTimerInterval.Text = "%ReconnectTimerInterval%";
            // 
            // _chkReconnectOnTimer
            // 
            this._chkReconnectOnTimer.AutoSize = true;
            this._chkReconnectOnTimer.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._chkReconnectOnTimer.Location = new System.Drawing.Point(6, 182);
            this._chkReconnectOnTimer.Name = "_chkReconnectOnTimer";
            this._chkReconnectOnTimer.Size = new System.Drawing.Size(180, 20);
            this._chkReconnectOnTimer.TabIndex = 28;
            this._chkReconnectOnTimer.Text = "%AutoReconnectOnTimer%";
            this._chkReconnectOnTimer.UseVisualStyleBackColor = true;
            this._chkReconnectOnTimer.CheckedChanged += new System.EventHandler(this._chkReconnectOnTimer_CheckedChanged);
            // 
            // _chkReconnectOnSignalLoss
            // 
            this._chkReconnectOnSignalLoss.AutoSize = true;
            this._chkReconnectOnSignalLoss.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._chkReconnectOnSignalLoss.Location = new System.Drawing.Point(6, 228);
            this._chkReconnectOnSignalLoss.Name = "_chkReconnectOnSignalLoss";
            this._chkReconnectOnSignalLoss.Size = new System.Drawing.Size(205, 20);
            this._chkReconnectOnSignalLoss.TabIndex = 26;
            this._chkReconnectOnSignalLoss.Text = "%AutoReconnectOnSignalLoss%";
            this._chkReconnectOnSignalLoss.UseVisualStyleBackColor = true;
            this._chkReconnectOnSignalLoss.CheckedChanged += new System.EventHandler(this._chkReconnectOnSignalLoss_CheckedChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 160);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(109, 15);
            this.label1.TabIndex = 24;
            this.label1.Text = "%AutoReconnect%";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(3, 110);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(131, 15);
            this.label11.TabIndex = 22;
            this.label11.Text = "%VideoPreprocessing%";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(3, 3);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(93, 15);
            this.label9.TabIndex = 20;
            this.label9.Text = "%VideoSource%";
            // 
            // _pnlDirections
            // 
            this._pnlDirections.Controls.Add(this._txtNameDownDirectionName);
            this._pnlDirections.Controls.Add(this._txtNameUpDirection);
            this._pnlDirections.Controls.Add(this._txtNameUndefinedDirection);
            this._pnlDirections.Controls.Add(pictureBox4);
            this._pnlDirections.Controls.Add(pictureBox5);
            this._pnlDirections.Controls.Add(pictureBox6);
            this._pnlDirections.Controls.Add(label5);
            this._pnlDirections.Controls.Add(label7);
            this._pnlDirections.Controls.Add(label12);
            this._pnlDirections.Controls.Add(label13);
            this._pnlDirections.Controls.Add(pictureBox40);
            this._pnlDirections.Controls.Add(label45);
            this._pnlDirections.Controls.Add(this._cmbUndefinedDirection);
            this._pnlDirections.Controls.Add(this._cmbTopToBottomDirection);
            this._pnlDirections.Controls.Add(this._cmbBottomToTopDirection);
            this._pnlDirections.Location = new System.Drawing.Point(724, 64);
            this._pnlDirections.Name = "_pnlDirections";
            this._pnlDirections.Size = new System.Drawing.Size(278, 345);
            this._pnlDirections.TabIndex = 22;
            this._pnlDirections.Visible = false;
            // 
            // _txtNameDownDirectionName
            // 
            this._txtNameDownDirectionName.Location = new System.Drawing.Point(6, 158);
            this._txtNameDownDirectionName.Name = "_txtNameDownDirectionName";
            this._txtNameDownDirectionName.Size = new System.Drawing.Size(148, 23);
            this._txtNameDownDirectionName.TabIndex = 19;
            this._txtNameDownDirectionName.TextChanged += new System.EventHandler(this._txtNameDownDirectionName_TextChanged);
            // 
            // _txtNameUpDirection
            // 
            this._txtNameUpDirection.Location = new System.Drawing.Point(6, 104);
            this._txtNameUpDirection.Name = "_txtNameUpDirection";
            this._txtNameUpDirection.Size = new System.Drawing.Size(148, 23);
            this._txtNameUpDirection.TabIndex = 18;
            this._txtNameUpDirection.TextChanged += new System.EventHandler(this._txtNameUpDirection_TextChanged);
            // 
            // _txtNameUndefinedDirection
            // 
            this._txtNameUndefinedDirection.Location = new System.Drawing.Point(6, 50);
            this._txtNameUndefinedDirection.Name = "_txtNameUndefinedDirection";
            this._txtNameUndefinedDirection.Size = new System.Drawing.Size(149, 23);
            this._txtNameUndefinedDirection.TabIndex = 17;
            this._txtNameUndefinedDirection.TextChanged += new System.EventHandler(this._txtNameUndefinedDirection_TextChanged);
            // 
            // _cmbUndefinedDirection
            // 
            this._cmbUndefinedDirection.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._cmbUndefinedDirection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cmbUndefinedDirection.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._cmbUndefinedDirection.FormattingEnabled = true;
            this._cmbUndefinedDirection.Location = new System.Drawing.Point(161, 50);
            this._cmbUndefinedDirection.Name = "_cmbUndefinedDirection";
            this._cmbUndefinedDirection.Size = new System.Drawing.Size(114, 23);
            this._cmbUndefinedDirection.TabIndex = 3;
            this._cmbUndefinedDirection.SelectedIndexChanged += new System.EventHandler(this._cmbUndefinedDirection_SelectedIndexChanged);
            // 
            // _cmbTopToBottomDirection
            // 
            this._cmbTopToBottomDirection.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._cmbTopToBottomDirection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cmbTopToBottomDirection.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._cmbTopToBottomDirection.FormattingEnabled = true;
            this._cmbTopToBottomDirection.Location = new System.Drawing.Point(161, 158);
            this._cmbTopToBottomDirection.Name = "_cmbTopToBottomDirection";
            this._cmbTopToBottomDirection.Size = new System.Drawing.Size(114, 23);
            this._cmbTopToBottomDirection.TabIndex = 5;
            this._cmbTopToBottomDirection.SelectedIndexChanged += new System.EventHandler(this._cmbBottomToTopDirection_SelectedIndexChanged);
            // 
            // _cmbBottomToTopDirection
            // 
            this._cmbBottomToTopDirection.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._cmbBottomToTopDirection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cmbBottomToTopDirection.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._cmbBottomToTopDirection.FormattingEnabled = true;
            this._cmbBottomToTopDirection.Location = new System.Drawing.Point(161, 104);
            this._cmbBottomToTopDirection.Name = "_cmbBottomToTopDirection";
            this._cmbBottomToTopDirection.Size = new System.Drawing.Size(114, 23);
            this._cmbBottomToTopDirection.TabIndex = 4;
            this._cmbBottomToTopDirection.SelectedIndexChanged += new System.EventHandler(this._cmbTopToBottomDirection_SelectedIndexChanged);
            // 
            // _pnlOtherChannles
            // 
            this._pnlOtherChannles.BackColor = System.Drawing.Color.Transparent;
            this._pnlOtherChannles.Controls.Add(this._pnlChannelsList);
            this._pnlOtherChannles.Controls.Add(label3);
            this._pnlOtherChannles.Location = new System.Drawing.Point(1008, 63);
            this._pnlOtherChannles.Name = "_pnlOtherChannles";
            this._pnlOtherChannles.Size = new System.Drawing.Size(278, 345);
            this._pnlOtherChannles.TabIndex = 23;
            this._pnlOtherChannles.Visible = false;
            // 
            // _pnlChannelsList
            // 
            this._pnlChannelsList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._pnlChannelsList.AutoScroll = true;
            this._pnlChannelsList.Location = new System.Drawing.Point(6, 31);
            this._pnlChannelsList.Name = "_pnlChannelsList";
            this._pnlChannelsList.Size = new System.Drawing.Size(269, 311);
            this._pnlChannelsList.TabIndex = 8;
            // 
            // _tabSelector
            // 
            this._tabSelector.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this._tabSelector.Location = new System.Drawing.Point(0, 64);
            this._tabSelector.Name = "_tabSelector";
            this._tabSelector.Size = new System.Drawing.Size(100, 346);
            this._tabSelector.TabIndex = 19;
            // 
            // VideoChannelControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this._pnlOtherChannles);
            this.Controls.Add(this._pnlDirections);
            this.Controls.Add(panel6);
            this.Controls.Add(this._pnlVideo);
            this.Controls.Add(this._tabSelector);
            this.Controls.Add(this._btnChannelGroupOptions);
            this.Controls.Add(this.label8);
            this.Controls.Add(this._cmbGroup);
            this.Controls.Add(this._txtChannelName);
            this.Controls.Add(label2);
            this.Controls.Add(this._pnlRecognition);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.Name = "VideoChannelControl";
            this.Size = new System.Drawing.Size(1291, 413);
            ((System.ComponentModel.ISupportInitialize)(pictureBox40)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(pictureBox4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(pictureBox5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(pictureBox6)).EndInit();
            this._pnlRecognition.ResumeLayout(false);
            this._pnlRecognition.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numProcessingDelay)).EndInit();
            this._pnlVideo.ResumeLayout(false);
            this._pnlVideo.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numFrameWaitTimeout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numReconnectTimerInterval)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numReconnectInterval)).EndInit();
            this._pnlDirections.ResumeLayout(false);
            this._pnlDirections.PerformLayout();
            this._pnlOtherChannles.ResumeLayout(false);
            this._pnlOtherChannles.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel _pnlRecognition;
        private System.Windows.Forms.CheckBox _chkSurveillanceOnly;
        private System.Windows.Forms.Button _btnSetupAlgs;
        private System.Windows.Forms.Button _btnTransform;
        private System.Windows.Forms.Button _btnSetupSource;
        private System.Windows.Forms.Label _txtSourceInfo;
        private System.Windows.Forms.Label _txtSourceTypeDesc;
        private System.Windows.Forms.Button btnSelectSource;
        private System.Windows.Forms.Label _txtSourceType;
        private System.Windows.Forms.TextBox _txtChannelName;
        private System.Windows.Forms.Button _btnPlateSizeSetup;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ComboBox _cmbGroup;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Button _btnChannelGroupOptions;
        /// <summary>
        /// The tab header column. ActivePanel places every panel to its right.
        /// </summary>
        private TabSelectorControl _tabSelector;
        private System.Windows.Forms.Panel _pnlVideo;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox _chkReconnectOnTimer;
        private System.Windows.Forms.CheckBox _chkReconnectOnSignalLoss;
        private System.Windows.Forms.Label _lblReconnectIntervalUnits;
        private System.Windows.Forms.Label _lblReconnectInterval;
        private System.Windows.Forms.Label _lblReconnectTimerInterval;
        private System.Windows.Forms.Label _lblFrameWaitTimeoutUnits;
        private System.Windows.Forms.Label _lblReconnectTimerIntervalUnits;
        private System.Windows.Forms.NumericUpDown _numFrameWaitTimeout;
        private System.Windows.Forms.NumericUpDown _numReconnectTimerInterval;
        private System.Windows.Forms.Label _lblFrameWaitTimeout;
        private System.Windows.Forms.NumericUpDown _numReconnectInterval;
        private System.Windows.Forms.Panel _pnlDirections;
        private System.Windows.Forms.ComboBox _cmbUndefinedDirection;
        private System.Windows.Forms.ComboBox _cmbTopToBottomDirection;
        private System.Windows.Forms.ComboBox _cmbBottomToTopDirection;
        private System.Windows.Forms.Panel _pnlOtherChannles;
        private System.Windows.Forms.Panel _pnlChannelsList;
        private System.Windows.Forms.TextBox _txtNameDownDirectionName;
        private System.Windows.Forms.TextBox _txtNameUpDirection;
        private System.Windows.Forms.TextBox _txtNameUndefinedDirection;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.RadioButton _radColorModeAuto;
        private System.Windows.Forms.RadioButton _radColorModeForceHalftone;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.NumericUpDown _numProcessingDelay;
        private System.Windows.Forms.Panel _pnlFrameRate;

        #endregion

        /// <summary>
        /// A combo box item for one group. The "none" entry wraps null and shows the localized
        /// Group.None string. ToString supplies the text the combo box displays.
        /// </summary>
        private sealed class VideoChannelGroupViewModel
        {
            public VideoChannelGroupViewModel(VideoChannelGroup videoChannelGroup)
            {
                VideoChannelGroup = videoChannelGroup;
            }

            public VideoChannelGroup VideoChannelGroup { get; }

            public override string ToString()
            {
                return VideoChannelGroup != null ? VideoChannelGroup.Name : Locale.Current.GetString(LocalizationScope.GetFullStringId("Group.None"), null);
            }
        }

        private sealed class VehicleDirectionViewModel
        {
            /// <summary>
            /// The three shared entries that every direction combo box holds. The constructor is
            /// private, so these are the only instances.
            /// </summary>
            public static IReadOnlyList<VehicleDirectionViewModel> Known { get; } = Array.AsReadOnly(
                new[]
                {
                    new VehicleDirectionViewModel(VehicleDirection.Undefined),
                    new VehicleDirectionViewModel(VehicleDirection.Entry),
                    new VehicleDirectionViewModel(VehicleDirection.Exit),
                });

            private VehicleDirectionViewModel(VehicleDirection vehicleDirection)
            {
                VehicleDirection = vehicleDirection;
                // The display name is resolved once, when each entry is created.
                DisplayName = vehicleDirection.GetDisplayName();
            }

            public VehicleDirection VehicleDirection { get; }

            public IStringSource DisplayName { get; }

            public override string ToString()
            {
                return DisplayName?.ToString();
            }
        }

        /// <summary>
        /// The prefix for every localized string id in this control, including the sub-scope of the
        /// group menu.
        /// </summary>
        private static LocalizationScope LocalizationScope { get; } = new LocalizationScope("Recar2.Core.VideoChannelControl");

        private readonly Kernel _kernel;
        [NotNull]
        private readonly VideoChannel _videoChannel;
        private readonly KernelUIConfiguration _configuration;
        
        /// <summary>
        /// The source the user has picked but not yet applied. It can differ from the channel's own
        /// until InternalApply passes it to SetVideoSource.
        /// </summary>
        private VideoSourceInfo _videoSourceInfo;

        /// <summary>Видеоисточник</summary>
        private IImageSource _videoSource;

        private readonly VideoSourcesMenu _sourcesMenu;

        /// <summary>
        /// Groups created in this session and not yet committed. Cleanup deletes those still empty,
        /// and InternalApply clears the list.
        /// </summary>
        private readonly List<VideoChannelGroup> _createdGroups;
        /// <summary>
        /// Snapshots of groups removed in this session. Cleanup restores them unless InternalApply
        /// has cleared the list.
        /// </summary>
        private readonly List<RemovedVideoChannelGroup> _removedGroups;

        private readonly ContextMenuStrip _mnuVideoChannelGroup;
        private ToolStripMenuItem _mnuCreateVideoChannelGroup;
        private readonly ToolStripMenuItem _mnuRemoveVideoChannelGroup;
        
        /// <summary>
        /// Maps each other channel to its check box. Compared with the channel's LinkedChannels in
        /// both load and apply.
        /// </summary>
        private readonly Dictionary<IVideoChannel, CheckBox> _linkedChannelsControls = new Dictionary<IVideoChannel, CheckBox>();
        /// <summary>
        /// Holds all four panels, including those whose headers were left out of the tab list.
        /// </summary>
        private readonly Dictionary<TabHeader, Control> _panels;
        private Control _activePanel;

        /// <summary>
        /// Null when the channel lacks this feature. Every use checks for null.
        /// </summary>
        private readonly ReconnectionFeature _reconnectionFeature;

        private readonly FrameRateControl _frameRateControl;

        private static readonly ILog Log = LogManager.GetLog(typeof(VideoChannelControl));
        /// <summary>
        /// The key of the VideoChannelGroupChanged handlers in Events.
        /// </summary>
        private static readonly object VideoChannelGroupChangedEvent = new object();

        /// <summary>
        /// Remembers a removed group and its channels so it can be recreated. Restore creates a new
        /// group with the same Id and Name. It reassigns only channels that still have no group, so
        /// channels moved to another group meanwhile stay there.
        /// </summary>
        private sealed class RemovedVideoChannelGroup
        {
            private readonly Kernel _kernel;

            private readonly VideoChannelGroup _videoChannelGroup;
            private readonly List<IVideoChannel> _videoChannels;

            public RemovedVideoChannelGroup(Kernel kernel, VideoChannelGroup videoChannelGroup)
            {
                _kernel = kernel;
                _videoChannelGroup = videoChannelGroup;
                // ToList copies the channel list at construction, before the group is removed from
                // the kernel.
                _videoChannels = videoChannelGroup.VideoChannels.ToList();
            }

            public void Restore()
            {
                var group = _kernel.VideoChannelGroups.Create(_videoChannelGroup.Id, _videoChannelGroup.Name);
                foreach (var videoChannel in _videoChannels)
                {
                    if (videoChannel.Group == null)
                        ((VideoChannel) videoChannel).Group = group;
                }
            }
        }
    }
}
