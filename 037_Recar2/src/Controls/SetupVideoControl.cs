/*
 * Settings page that lists the kernel's video channels in a drop-down and keeps one
 * VideoChannelControl per channel inside a scrolling panel, showing only the one for the chosen
 * channel. The combo items and _subControls are filled in the same loop, so index n of each refers
 * to the same channel. A change in any channel control marks the page modified. Applying writes
 * back only the channel controls that report IsModify, and resetting defaults asks each control
 * that supports it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Dalledor;
using Dalledor.Setup;
using Dalledor.Localization;
using Dalledor.Localization.WinForms;
using Recar2.Core.UI;

namespace Recar2.Controls
{
    internal partial class SetupVideoControl : CommonSetupControl
    {
        private readonly List<VideoChannelControl> _subControls;

        private static LocalizationScope LocalizationScope { get; } = new LocalizationScope("Recar2.Core." + nameof(SetupVideoControl));

        public SetupVideoControl(Core.Kernel kernel, KernelUIConfiguration configuration, [CanBeNull] HelpProvider helpProvider)
        {
            Verify.Argument.IsNotNull(kernel, nameof(kernel));

            InitializeComponent();
            // Set before this.Localize runs, so the call sees the %Title% key already in place
            // alongside the designer's %VideoChannel% label.
            Text = "%Title%";

            this.Localize(LocalizationScope);

            // When a help provider is given, F1 on this page opens the settings.html topic.
            if (helpProvider != null)
            {
                helpProvider.SetHelpNavigator(this, HelpNavigator.Topic);
                helpProvider.SetHelpKeyword(this, "settings.html");
                helpProvider.SetShowHelp(this, true);
            }

            _subControls = new List<VideoChannelControl>();

            // y stays 0, so every channel control sits at the panel's top-left. They overlap, and
            // visibility alone decides which one is seen.
            int y = 0;
            int width = _pnlCameras.ClientSize.Width;

            _pnlCameras.SuspendLayout();
            foreach (var camera in kernel.VideoChannels)
            {
                VideoChannelControl control = new VideoChannelControl(camera, configuration);
                // Adding Right to the anchor makes each control, once given the panel's client
                // width, stretch with the panel.
                control.Anchor |= AnchorStyles.Right;
                control.Location = new System.Drawing.Point(0, y);
                control.Width = width;

                control.Modified += CameraControl_Modified;
                // Controls start hidden; the selection below reveals the first one.
                control.Visible = false;
                control.Parent = _pnlCameras;

                _subControls.Add(control);
                _cmbVideoChannels.Items.Add(camera);

            }
            _pnlCameras.ResumeLayout();

            // With no channels the combo stays empty and no channel control is shown.
            if (_cmbVideoChannels.Items.Count > 0)
            {
                _cmbVideoChannels.SelectedIndex = 0;
                _subControls[0].Visible = true;
            }
        }

        public override bool SupportsSetDefaults => true;

        protected override bool InternalApply()
        {
            // A null list makes apply a no-op that still returns true.
            if (_subControls == null)
            {
                return true;
            }

            foreach (var control in _subControls)
            {
                // Only channels whose controls report IsModify are applied.
                if (control.IsModify)
                {
                    control.Apply();
                }
            }

            return true;
        }

        protected override void InternalSetDefaults()
        {
            foreach (var control in _subControls)
            {
                if (control.SupportsSetDefaults)
                {
                    control.SetDefaults();
                }
            }
        }

        /// <summary>
        /// A change in any channel control is passed on to the page's Modify(), whatever the
        /// argument carries.
        /// </summary>
        private void CameraControl_Modified(object sender, ValueModifiedEventArg args)
        {
            Modify();
        }

        private void _cmbVideoChannels_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The matching control is shown before the others are hidden, all between
            // SuspendLayout and ResumeLayout. Matching is by reference to the channel object
            // stored as the combo item.
            _pnlCameras.SuspendLayout();
            Core.VideoChannel selectedChannel = (Core.VideoChannel)_cmbVideoChannels.SelectedItem;
            foreach (var control in _subControls)
            {
                if (ReferenceEquals(selectedChannel, control.VideoChannel))
                {
                    control.Visible = true;
                    break;
                }
            }

            foreach (var control in _subControls)
            {
                if (!ReferenceEquals(selectedChannel, control.VideoChannel))
                {
                    control.Visible = false;
                }
            }

            _pnlCameras.ResumeLayout();
        }
    }
}
