/*
 * Modal dialog that asks for a group name and creates the group in the given collection on OK. The
 * OK handler creates the group and then sets DialogResult, which closes the form. Cancel closes it
 * through its DialogResult without a handler, so CreatedGroup stays null. Enter and Esc map to
 * these buttons, and the caller reads CreatedGroup after the dialog returns.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Dalledor;
using Dalledor.Localization;
using Recar2.Core;

namespace Recar2.Controls
{
    /// <summary>
    /// Asks for the name of a new video channel group and creates the group in the collection when
    /// the user confirms. A blank name leaves the collection's default name ("Group N").
    /// </summary>
    internal sealed class CreateVideoChannelGroupForm : Form
    {
        /// <summary>
        /// Prefix for the form's resource keys. Each lookup below falls back to its English text.
        /// </summary>
        private static LocalizationScope LocalizationScope { get; } = new LocalizationScope("Recar2.Core.CreateVideoChannelGroupForm");

        private readonly VideoChannelGroupsCollection _groups;
        private readonly TextBox _txtName;

        public CreateVideoChannelGroupForm([NotNull] VideoChannelGroupsCollection groups)
        {
            // Checked first, so a null collection throws before any control is built.
            Verify.Argument.IsNotNull(groups, nameof(groups));
            _groups = groups;

            Font = SystemFonts.MessageBoxFont;
            Text = Locale.Current.GetString(LocalizationScope + "Title", "New Video Channel Group");
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            AutoScaleMode = AutoScaleMode.Dpi;
            ClientSize = new Size(320, 96);

            var lblName = new Label
            {
                Text = Locale.Current.GetString(LocalizationScope + "Name", "Name:"),
                Location = new Point(12, 15),
                AutoSize = true
            };
            _txtName = new TextBox
            {
                Location = new Point(80, 12),
                Width = 228,
                Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right
            };
            // OK has no DialogResult of its own, so the form closes only once Create has returned
            // in OnOkClick.
            var btnOk = new Button
            {
                Text = Locale.Current.GetString(LocalizationScope + "OK", "OK"),
                Location = new Point(152, 56),
                Size = new Size(75, 26)
            };
            // Closes the form with Cancel without running any code, so no group is created.
            var btnCancel = new Button
            {
                Text = Locale.Current.GetString(LocalizationScope + "Cancel", "Cancel"),
                Location = new Point(233, 56),
                Size = new Size(75, 26),
                DialogResult = DialogResult.Cancel
            };
            btnOk.Click += OnOkClick;

            Controls.AddRange(new Control[] { lblName, _txtName, btnOk, btnCancel });
            // Enter runs the OK handler and Esc acts as Cancel.
            AcceptButton = btnOk;
            CancelButton = btnCancel;
        }

        /// <summary>
        /// The group created on OK; null until then.
        /// </summary>
        [CanBeNull]
        public VideoChannelGroup CreatedGroup { get; private set; }

        private void OnOkClick(object sender, EventArgs e)
        {
            // Trimmed, so "  " counts as blank and is passed as null (the collection's default
            // name), while " Lobby " becomes "Lobby".
            var name = _txtName.Text.Trim();
            CreatedGroup = _groups.Create(name: name.Length != 0 ? name : null);
            // Setting DialogResult on a modal form closes it.
            DialogResult = DialogResult.OK;
        }
    }
}
