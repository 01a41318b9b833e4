/*
 * A context menu that drives one video display controller. It toggles the controller's overlay
 * flags, opens setup windows for the current channel, and switches between the channels of that
 * channel's kernel. The constructor builds the fixed items and subscribes to VideoChannelChanged.
 * Each channel change calls UpdateItemStates, which sets Enabled states and rebuilds the
 * channel-selection entries appended after the last separator. OnOpened copies the controller's
 * flags into Checked marks every time the menu opens. Click handlers negate the current value and
 * pass it through protected virtual methods; setup calls log and swallow non-critical exceptions.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Dalledor.Diagnostics.Logs;
using Dalledor.IPL;
using Dalledor.Localization;
using Dalledor.Verify;
using Dalledor.Localization.WinForms;
using Dalledor.Video;
using Recar2.Algorithms;
using Recar2.Algorithms.UI;
using Recar2.Core;
using Recar2.Core.UI;

namespace Recar2.Controls
{
    public class VideoChannelMenu : ContextMenuStrip
    {
        /// <summary>
        /// Supplies the window settings for ShowVideoWindow and the
        /// ConvenientAlgorithmConfiguration used to build the plate-size setup context.
        /// </summary>
        private readonly KernelUIConfiguration _configuration;
        /// <summary>
        /// Kept in a field rather than a property because UpdateItemStates must switch its Enabled
        /// state together with the other items.
        /// </summary>
        private readonly ToolStripMenuItem _itemChannelLog;
        /// <summary>
        /// Holds exactly the channel-selection entries currently appended to Items, so
        /// UpdateItemStates can remove them before rebuilding without touching the fixed items.
        /// </summary>
        private readonly List<ToolStripMenuItem> _videoChannelItems;
        private static readonly ILog Log = LogManager.GetLog(typeof(VideoChannelMenu));
        /// <summary>
        /// Cached result of the "SpeedMeasureFactory" modifier check in UpdateItemStates, reused by
        /// OnOpened. It is only assigned when the channel's process unit exposes an
        /// IModifierDecisionProvider; otherwise it keeps its previous value.
        /// </summary>
        private bool _speedMeasureModifierEnabled;

        public VideoChannelMenu(IVideoDisplayController controller, KernelUIConfiguration configuration)
        {
            // Both arguments are checked before use because the constructor immediately subscribes
            // to the controller, and UpdateItemStates reads both the controller and its channel.
            Argument.IsNotNull(controller, nameof(controller));
            Argument.IsNotNull(configuration, nameof(configuration));
            Controller = controller;
            _configuration = configuration;

            // This subscription is removed in Dispose. While it exists, the controller's event
            // holds a reference to this menu.
            Controller.VideoChannelChanged += OnControllerVideoChannelChanged;

            _videoChannelItems = new List<ToolStripMenuItem>();

            // Properties are assigned inline so they exist before UpdateItemStates runs. The
            // trailing separator divides the fixed entries from the channel entries appended
            // later. CreateOverlaysVisibilityMenu is virtual and called here, so an override runs
            // before any derived constructor body and must not rely on derived fields.
            Items.AddRange
                (
                 new ToolStripItem[]
                 {
                     ShowVideoItem = new ToolStripMenuItem("%DisplayVideo%", null, OnShowVideoChanged),
                     CreateOverlaysVisibilityMenu(controller),
                     new ToolStripSeparator(),
                     SurveillanceOnlyItem = new ToolStripMenuItem("%SurveillanceOnly%", null, OnToggleSurveillanceOnly),
                     SetupVideoSourceItem = new ToolStripMenuItem("%SetupVideoSource%", null, OnSetupSource),
                     SetupVideoTransformationItem = new ToolStripMenuItem("%SetupVideoPreprocessingParameters%", null, OnShowVideoTransformSetup),
                     SetupPlateSizeItem = new ToolStripMenuItem("%SetupRecognitionZone%", null, OnSetupPlateSize),
                     SetupAlgorithmsItem = new ToolStripMenuItem("%SetupRecognitionParameters%", null, OnSetupAlgs),
                     SetupSpeedMeasureItem = new ToolStripMenuItem("%SetupSpeedMeasureOnVideo%", null, OnSetupSpeedMeasure),
                     new ToolStripSeparator(),
                     ShowExtraVideoWindowItem = new ToolStripMenuItem("%ShowAdditionalVideoWindow%", null, OnNewWindow),
                     _itemChannelLog = new ToolStripMenuItem("%ShowVideoChannelLog%", null, OnChannelLog),
                     new ToolStripSeparator(),
                 }
                );

            // Localization runs once, after all fixed items exist, with the static scope declared
            // at the end of the class. Channel entries added afterwards by UpdateItemStates carry
            // raw channel names as their text.
            this.Localize(LocalizationScope);
            // Must come after Items.AddRange, since UpdateItemStates dereferences every item
            // property to set its Enabled state.
            UpdateItemStates();
        }

        protected IVideoDisplayController Controller { get; }
        /// <summary>
        /// Always read through the controller, so it reflects the currently active channel and may
        /// be null.
        /// </summary>
        public IVideoChannel VideoChannel => Controller.VideoChannel;
        /// <summary>
        /// Properties with a private setter are assigned inside CreateOverlaysVisibilityMenu. An
        /// override that does not assign them leaves them null, and both UpdateItemStates and
        /// OnOpened dereference them.
        /// </summary>
        protected ToolStripMenuItem ShowChannelNameItem { get; private set; }
        protected ToolStripMenuItem ShowFpsItem { get; private set; }
        protected ToolStripMenuItem ShowLastRecognizedPlateItem { get; private set; }
        protected ToolStripMenuItem ShowBlockedPlateItem { get; private set; }
        protected ToolStripMenuItem ShowDecisionInfoItem { get; private set; }
        protected ToolStripMenuItem ShowRecognitionStateItem { get; private set; }
        protected ToolStripMenuItem SurveillanceOnlyItem { get; }
        protected ToolStripMenuItem SetupVideoSourceItem { get; }
        protected ToolStripMenuItem SetupPlateSizeItem { get; }
        protected ToolStripMenuItem SetupAlgorithmsItem { get; }
        protected ToolStripMenuItem SetupSpeedMeasureItem { get; }
        protected ToolStripMenuItem SetupVideoTransformationItem { get; }
        protected ToolStripMenuItem ShowExtraVideoWindowItem { get; }
        protected ToolStripMenuItem ShowMotionGraphItem { get; private set; }
        protected ToolStripMenuItem ShowVideoItem { get; }
        protected ToolStripMenuItem ShowWidgetsNeverItem { get; private set; }
        protected ToolStripMenuItem ShowWidgetsOnHoverItem { get; private set; }
        protected ToolStripMenuItem ShowWidgetsAlwaysItem { get; private set; }
        protected IReadOnlyList<ToolStripMenuItem> VideoChannelItems => _videoChannelItems;

        /// <summary>
        /// Builds the overlay submenu with a nested camera-controls submenu of three choices.
        /// OnOpened checks exactly the one that matches the controller's
        /// VideoSourceWidgetsVisibility.
        /// </summary>
        protected virtual ToolStripMenuItem CreateOverlaysVisibilityMenu(IVideoDisplayController controller)
        {
            return
                new ToolStripMenuItem
                    ("%DisplayOverlays%",
                     null,
                     ShowChannelNameItem = new ToolStripMenuItem("%VideoChannelName%", null, OnToggleShowVideoChannelName),
                     ShowFpsItem = new ToolStripMenuItem("%FramesPerSecond%", null, OnToggleShowFps),
                     ShowRecognitionStateItem = new ToolStripMenuItem("%ProcessingState%", null, OnToggleDisplayStage),
                     ShowLastRecognizedPlateItem = new ToolStripMenuItem("%RecognizedPlate%", null, OnShowPlateChanged),
                     ShowBlockedPlateItem = new ToolStripMenuItem("%BlockedPlate%", null, OnShowBlockedPlateChanged),
                     ShowDecisionInfoItem = new ToolStripMenuItem("%DecisionInfo%", null, OnToggleShowDecisionInfo),
                     ShowMotionGraphItem = new ToolStripMenuItem("%MotionGraph%", null, OnToggleShowMotionCoefChanged),
                     new ToolStripMenuItem
                         ("%CameraControls%",
                          null,
                          ShowWidgetsNeverItem = new ToolStripMenuItem("%AlwaysHide%", null, OnShowWidgetsNever),
                          ShowWidgetsOnHoverItem = new ToolStripMenuItem("%ShowOnHover%", null, OnShowWidgetsOnHover),
                          ShowWidgetsAlwaysItem = new ToolStripMenuItem("%AlwaysShow%", null, OnShowWidgetsAlways)
                         )
                    );
        }

        /// <summary>
        /// The channel cast requires the controller's channel to be either null or a concrete
        /// VideoChannel; any other IVideoChannel implementation throws InvalidCastException here.
        /// Removing the old channel entries first keeps repeated channel changes from accumulating
        /// duplicate entries.
        /// </summary>
        private void UpdateItemStates()
        {
            foreach (ToolStripMenuItem item in _videoChannelItems)
            {
                Items.Remove(item);
            }
            _videoChannelItems.Clear();
            var channel = (VideoChannel)VideoChannel;
            // With no channel, every item is disabled and no channel entries are added, so the
            // menu shows only the fixed entries.
            if (channel is null)
            {
                ShowChannelNameItem.Enabled = false;
                ShowFpsItem.Enabled = false;
                ShowDecisionInfoItem.Enabled = false;
                ShowRecognitionStateItem.Enabled = false;
                ShowVideoItem.Enabled = false;
                ShowLastRecognizedPlateItem.Enabled = false;
                // The blocked-plate entry is only usable when the recognized-plate entry is.
                ShowBlockedPlateItem.Enabled = ShowLastRecognizedPlateItem.Enabled;
                ShowMotionGraphItem.Enabled = false;
                SurveillanceOnlyItem.Enabled = false;
                SetupVideoSourceItem.Enabled = false;
                SetupPlateSizeItem.Enabled = false;
                SetupVideoTransformationItem.Enabled = false;
                SetupAlgorithmsItem.Enabled = false;
                SetupSpeedMeasureItem.Enabled = false;
                ShowExtraVideoWindowItem.Enabled = false;
                _itemChannelLog.Enabled = false;
                ShowWidgetsNeverItem.Enabled = false;
                ShowWidgetsOnHoverItem.Enabled = false;
                ShowWidgetsAlwaysItem.Enabled = false;
                return;
            }
            ShowChannelNameItem.Enabled = true;
            ShowFpsItem.Enabled = true;
            ShowDecisionInfoItem.Enabled = true;
            ShowRecognitionStateItem.Enabled = true;
            ShowLastRecognizedPlateItem.Enabled = true;
            ShowBlockedPlateItem.Enabled = ShowLastRecognizedPlateItem.Enabled;
            ShowVideoItem.Enabled = true;
            // For a channel intended only as a video view, the motion graph, surveillance-only,
            // plate size, algorithm setup and speed-measure entries are disabled.
            ShowMotionGraphItem.Enabled = channel.Intended != ChannelIntend.VideoView;
            SurveillanceOnlyItem.Enabled = channel.Intended != ChannelIntend.VideoView;
            SetupVideoSourceItem.Enabled = true;
            SetupPlateSizeItem.Enabled = channel.Intended != ChannelIntend.VideoView;
            SetupVideoTransformationItem.Enabled = true;
            SetupAlgorithmsItem.Enabled = channel.Intended != ChannelIntend.VideoView;
            // Speed measurement is offered only when the decision modifier provider reports the
            // "SpeedMeasureFactory" modifier.
            if (channel?.ProcessUnit?.DecisionModifierProvider is IModifierDecisionProvider modifierDecisionProvider)
            {
                _speedMeasureModifierEnabled = modifierDecisionProvider.CheckModifier<string>("SpeedMeasureFactory");
            }
            // Example: a VideoView channel leaves this disabled regardless of the cached flag. Any
            // other channel enables it only when the cached check returned true.
            SetupSpeedMeasureItem.Enabled = channel.Intended != ChannelIntend.VideoView && _speedMeasureModifierEnabled;
            ShowExtraVideoWindowItem.Enabled = true;
            _itemChannelLog.Enabled = true;
            ShowWidgetsNeverItem.Enabled = true;
            ShowWidgetsOnHoverItem.Enabled = true;
            ShowWidgetsAlwaysItem.Enabled = true;

            // Adds one entry per kernel channel, with the active one checked. Tag keeps the
            // channel for OnSelectVideoChannel and for the name refresh in OnOpened.
            foreach (VideoChannel item in channel.Kernel.VideoChannels)
            {
                var menuItem = new ToolStripMenuItem(item.ChannelName, null, OnSelectVideoChannel)
                {
                    Tag = item,
                    Checked = item == channel
                };
                _videoChannelItems.Add(menuItem);
                Items.Add(menuItem);
            }
        }

        /// <summary>
        /// Check marks are never set by the click handlers. They are re-read from the controller
        /// here on every open. Source-dependent setup entries are narrowed further: a channel whose
        /// ImageSource is null gets the source, transformation and speed-measure entries disabled,
        /// even if UpdateItemStates enabled them.
        /// </summary>
        protected override void OnOpened(EventArgs args)
        {
            bool channelHaveSource = VideoChannel?.ImageSource is not null;
            if (VideoChannel is not null)
            {
                // Skipped when there is no channel, leaving the previous check mark in place.
                SurveillanceOnlyItem.Checked = VideoChannel.SurveillanceOnly;
            }
            SetupVideoSourceItem.Enabled = channelHaveSource;
            SetupVideoTransformationItem.Enabled = channelHaveSource;
            SetupSpeedMeasureItem.Enabled = channelHaveSource && _speedMeasureModifierEnabled;
            // Recomputed without the ImageSource condition; ShowSetupPlateSizeWindow still returns
            // early when the source is missing.
            SetupPlateSizeItem.Enabled = VideoChannel is not null && VideoChannel.Intended != ChannelIntend.VideoView;
            ShowChannelNameItem.Checked = Controller.ShowChannelName;
            ShowLastRecognizedPlateItem.Checked = Controller.ShowRecognizedNumber;
            ShowBlockedPlateItem.Checked = Controller.ShowBlockedNumber;
            ShowDecisionInfoItem.Checked = Controller.ShowDecisionInfo;
            ShowRecognitionStateItem.Checked = Controller.ShowRecognitionStage;
            ShowVideoItem.Checked = Controller.ShowVideoStream;
            ShowMotionGraphItem.Checked = Controller.ShowMotionData;
            ShowFpsItem.Checked = Controller.ShowFps;
            // The three entries compare against a single value, so at most one is checked.
            ShowWidgetsNeverItem.Checked = Controller.VideoSourceWidgetsVisibility == OverlayVisibility.Never;
            ShowWidgetsOnHoverItem.Checked = Controller.VideoSourceWidgetsVisibility == OverlayVisibility.OnHover;
            ShowWidgetsAlwaysItem.Checked = Controller.VideoSourceWidgetsVisibility == OverlayVisibility.Always;

            // Refreshes each entry's text from its tagged channel, so a channel renamed since the
            // last rebuild shows its current name.
            foreach (ToolStripMenuItem menuItem in _videoChannelItems)
            {
                var channel = (IVideoChannel)menuItem.Tag;
                menuItem.Text = channel.ChannelName;
            }
            // Called after the items are updated, so handlers of the Opened event see the
            // synchronized state.
            base.OnOpened(args);
        }

        /// <summary>
        /// Exceptions for which IsCritical() returns false are logged and swallowed; all others
        /// propagate. The setup and window methods below follow the same pattern.
        /// </summary>
        protected virtual void ShowExtraVideoWindow()
        {
            try
            {
                VideoChannel.ShowVideoWindow(_configuration);
            }
            catch (Exception e) when (!e.IsCritical())
            {
                Log.Error("VideoChannel.ShowVideoWindow() failed.", e);
            }
        }

        /// <summary>
        /// Override point for the plate-size setup. Returning null makes ShowSetupPlateSizeWindow
        /// do nothing.
        /// </summary>
        protected virtual ConvenientAlgorithmSetupContext CreateConvenientMatrixPreparationSetupContext()
        {
            return VideoChannel.CreateDefaultCaptureAreaAndPlateSizeSetupContext(_configuration.ConvenientAlgorithmConfiguration);
        }

        /// <summary>
        /// Override point for the transformation setup. Returning null makes
        /// ShowVideoTransformSetupWindow do nothing.
        /// </summary>
        protected virtual ImageTransformSetupContext CreateImageTransformSetupContext()
        {
            return VideoChannel.CreateDefaultImageTransformSetupContext();
        }

        /// <summary>
        /// The Set* methods are the only place where the menu writes controller flags. Each handler
        /// passes the negation of the flag's current value.
        /// </summary>
        protected virtual void SetLastRecognizedPlateVisibility(bool visible)
        {
            Controller.ShowRecognizedNumber = visible;
        }

        protected virtual void SetBlockedPlateVisibility(bool visible)
        {
            Controller.ShowBlockedNumber = visible;
        }

        protected virtual void SetVideoChannelNameVisibility(bool visible)
        {
            Controller.ShowChannelName = visible;
        }

        protected virtual void SetFpsVisibility(bool visible)
        {
            Controller.ShowFps = visible;
        }

        protected virtual void SetDecisionInfoVisibility(bool visible)
        {
            Controller.ShowDecisionInfo = visible;
        }

        protected virtual void SetRecognitionStateVisibility(bool visible)
        {
            Controller.ShowRecognitionStage = visible;
        }

        protected virtual void SetMotionGraphVisibility(bool visible)
        {
            Controller.ShowMotionData = visible;
        }

        protected virtual void SetVideoVisibility(bool visible)
        {
            Controller.ShowVideoStream = visible;
        }

        /// <summary>
        /// Does nothing without a channel; failures in the channel's setter are logged instead of
        /// reaching the menu.
        /// </summary>
        protected virtual void SetSurveillanceOnly(bool surveillanceOnly)
        {
            if (VideoChannel is null)
            {
                return;
            }
            try
            {
                VideoChannel.SurveillanceOnly = surveillanceOnly;
            }
            catch (Exception e) when (!e.IsCritical())
            {
                Log.Error("VideoChannel.SurveillanceOnly setter failed.", e);
            }
        }

        /// <summary>
        /// Requires both a channel and an image source. SourceControl, the control that caused this
        /// menu to be shown, is passed to the setup call.
        /// </summary>
        protected virtual void ShowSetupVideoSourceWindow()
        {
            if (VideoChannel?.ImageSource is null)
            {
                return;
            }
            try
            {
                VideoChannel.SetupVideoSource(SourceControl);
            }
            catch (Exception e) when (!e.IsCritical())
            {
                Log.Error("VideoChannel.SetupVideoSource() failed.", e);
            }
        }

        /// <summary>
        /// The context is built inside the try block, so exceptions from an overriding factory are
        /// logged as well.
        /// </summary>
        protected virtual void ShowSetupPlateSizeWindow()
        {
            if (VideoChannel?.ImageSource is null)
            {
                return;
            }
            try
            {
                ConvenientAlgorithmSetupContext setupContext = CreateConvenientMatrixPreparationSetupContext();
                if (setupContext is null)
                {
                    return;
                }
                VideoChannel.SetupCaptureAreaAndPlateSize(setupContext, SourceControl);
            }
            catch (Exception e) when (!e.IsCritical())
            {
                Log.Error("VideoChannel.SetupCaptureAreaAndPlateSize() failed.", e);
            }
        }

        /// <summary>
        /// Uses the same source precondition as the other source-dependent setups, matching the
        /// Enabled rule in OnOpened.
        /// </summary>
        protected virtual void ShowSetupSpeedMeasure()
        {
            if (VideoChannel?.ImageSource is null)
            {
                return;
            }
            try
            {
                VideoChannel.CreateAreaSpeedMeasure(SourceControl);
            }
            catch (Exception e) when (!e.IsCritical())
            {
                Log.Error("VideoChannel.SetupCaptureAreaAndPlateSize() failed.", e);
            }
        }

        /// <summary>
        /// Needs only a channel, not an image source.
        /// </summary>
        protected virtual void ShowSetupAlgorithmsWindow()
        {
            if (VideoChannel is null)
            {
                return;
            }
            try
            {
                VideoChannel.ShowAlgsSetupForm(SourceControl);
            }
            catch (Exception e) when (!e.IsCritical())
            {
                Log.Error("Ошибка вызова формы настройки алгоритмов.", e);
            }
        }

        protected virtual void ShowVideoChannelLogWindow()
        {
            if (VideoChannel is null)
            {
                return;
            }
            try
            {
                VideoChannel.ShowLogWindow();
            }
            catch (Exception e) when (!e.IsCritical())
            {
                Log.Error("VideoChannel.ShowLogWindow() failed.", e);
            }
        }

        /// <summary>
        /// The context factory runs inside the try block, so its non-critical failures are logged.
        /// </summary>
        protected virtual void ShowVideoTransformSetupWindow()
        {
            try
            {
                ImageTransformSetupContext setupContext = CreateImageTransformSetupContext();
                if (setupContext is null)
                {
                    return;
                }
                VideoChannel.SetupTransformation(setupContext, SourceControl);
            }
            catch (Exception e) when (!e.IsCritical())
            {
                Log.Error("VideoChannel.SetupTransformation() failed.", e);
            }
        }

        /// <summary>
        /// If the controller raises VideoChannelChanged on this assignment, UpdateItemStates
        /// rebuilds the channel entries and their check marks.
        /// </summary>
        protected virtual void SetActiveVideoChannel(IVideoChannel videoChannel)
        {
            Controller.VideoChannel = videoChannel;
        }

        protected virtual void SetVideoSourceWidgetsVisibility(OverlayVisibility overlayVisibility)
        {
            Controller.VideoSourceWidgetsVisibility = overlayVisibility;
        }

        /// <summary>
        /// The three widget handlers each pass one fixed OverlayVisibility value, matching the
        /// labels assigned in CreateOverlaysVisibilityMenu.
        /// </summary>
        private void OnShowWidgetsNever(object sender, EventArgs e)
        {
            SetVideoSourceWidgetsVisibility(OverlayVisibility.Never);
        }

        private void OnShowWidgetsAlways(object sender, EventArgs e)
        {
            SetVideoSourceWidgetsVisibility(OverlayVisibility.Always);
        }

        private void OnShowWidgetsOnHover(object sender, EventArgs e)
        {
            SetVideoSourceWidgetsVisibility(OverlayVisibility.OnHover);
        }

        /// <summary>
        /// Every channel change re-evaluates Enabled states and rebuilds the channel entries.
        /// </summary>
        private void OnControllerVideoChannelChanged(object sender, EventArgs args)
        {
            UpdateItemStates();
        }

        /// <summary>
        /// Example: if ShowRecognizedNumber is true when clicked, it is set to false; the check
        /// mark follows on the next open.
        /// </summary>
        private void OnShowPlateChanged(object sender, EventArgs e)
        {
            SetLastRecognizedPlateVisibility(!Controller.ShowRecognizedNumber);
        }

        private void OnShowBlockedPlateChanged(object sender, EventArgs e)
        {
            SetBlockedPlateVisibility(!Controller.ShowBlockedNumber);
        }

        private void OnToggleShowVideoChannelName(object sender, EventArgs e)
        {
            SetVideoChannelNameVisibility(!Controller.ShowChannelName);
        }

        private void OnToggleShowFps(object sender, EventArgs e)
        {
            SetFpsVisibility(!Controller.ShowFps);
        }

        private void OnToggleShowDecisionInfo(object sender, EventArgs e)
        {
            SetDecisionInfoVisibility(!Controller.ShowDecisionInfo);
        }

        private void OnToggleDisplayStage(object sender, EventArgs e)
        {
            SetRecognitionStateVisibility(!Controller.ShowRecognitionStage);
        }

        private void OnToggleShowMotionCoefChanged(object sender, EventArgs e)
        {
            SetMotionGraphVisibility(!Controller.ShowMotionData);
        }

        /// <summary>
        /// Toggles the channel's own surveillance flag rather than a controller flag.
        /// </summary>
        private void OnToggleSurveillanceOnly(object sender, EventArgs e)
        {
            SetSurveillanceOnly(!VideoChannel.SurveillanceOnly);
        }

        private void OnShowVideoChanged(object sender, EventArgs e)
        {
            SetVideoVisibility(!Controller.ShowVideoStream);
        }

        private void OnSetupSource(object sender, EventArgs e)
        {
            ShowSetupVideoSourceWindow();
        }

        private void OnSetupPlateSize(object sender, EventArgs args)
        {
            ShowSetupPlateSizeWindow();
        }

        private void OnSetupAlgs(object sender, EventArgs e)
        {
            ShowSetupAlgorithmsWindow();
        }

        private void OnSetupSpeedMeasure(object sender, EventArgs args)
        {
            ShowSetupSpeedMeasure();
        }

        private void OnNewWindow(object sender, EventArgs e)
        {
            ShowExtraVideoWindow();
        }

        private void OnChannelLog(object sender, EventArgs e)
        {
            ShowVideoChannelLogWindow();
        }

        private void OnShowVideoTransformSetup(object sender, EventArgs e)
        {
            ShowVideoTransformSetupWindow();
        }

        /// <summary>
        /// The Tag was set to a VideoChannel in UpdateItemStates; that channel becomes the
        /// controller's active one.
        /// </summary>
        private void OnSelectVideoChannel(object sender, EventArgs e)
        {
            var videoChannel = (VideoChannel)((ToolStripMenuItem)sender).Tag;
            SetActiveVideoChannel(videoChannel);
        }

        /// <summary>
        /// Unsubscribes only on explicit disposal; the finalizer path leaves the event untouched.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Controller.VideoChannelChanged -= OnControllerVideoChannelChanged;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// A single static scope shared by all instances, initialized before the first constructor
        /// passes it to Localize.
        /// </summary>
        private static LocalizationScope LocalizationScope { get; } = new LocalizationScope("Recar2.Core.VideoChannelMenu");
    }
}
