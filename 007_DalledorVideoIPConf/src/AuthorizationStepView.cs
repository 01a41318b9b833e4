/*
 * Builds a two-column table with a label and a text box in each row, and exposes the text of the
 * boxes as nullable strings. AuthorizationStep copies the context's credentials into Username and
 * Password when the step is entered, and reads them back when it is left. The context is only
 * checked for null here and is not kept.
 */
using System.Windows.Forms;
using Dalledor.Localization;

namespace Dalledor.Video.IPConf
{
    /// <summary>
    /// The user name and password boxes of the authorization step.
    /// </summary>
    internal class AuthorizationStepView : UserControl
    {
        private static LocalizationScope LocalizationScope { get; } = new LocalizationScope("Video.IPConf.AuthorizationStepView");

        private readonly TextBox _txtUsername;
        private readonly TextBox _txtPassword;

        public AuthorizationStepView(ConfigurationContext context)
        {
            Verify.Argument.IsNotNull(context, nameof(context));

            // The first column sizes to the wider label and the second takes all the remaining
            // width, so both boxes line up and stretch with the view. AutoSize keeps the table
            // only as tall as its two rows.
            var layout = new TableLayoutPanel { Dock = DockStyle.Top, AutoSize = true, ColumnCount = 2 };
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            _txtUsername = new TextBox { Dock = DockStyle.Fill };
            _txtPassword = new TextBox { Dock = DockStyle.Fill, UseSystemPasswordChar = true };
            // The label texts are looked up once, when the view is built.
            layout.Controls.Add(new Label { AutoSize = true, Anchor = AnchorStyles.Left, Text = new LocalizedString(LocalizationScope + "Username").Value }, 0, 0);
            layout.Controls.Add(_txtUsername, 1, 0);
            layout.Controls.Add(new Label { AutoSize = true, Anchor = AnchorStyles.Left, Text = new LocalizedString(LocalizationScope + "Password").Value }, 0, 1);
            layout.Controls.Add(_txtPassword, 1, 1);
            Controls.Add(layout);
        }

        /// <summary>
        /// An empty box gives null, so no credentials are sent.
        /// </summary>
        public string Username
        {
            get => string.IsNullOrEmpty(_txtUsername.Text) ? null : _txtUsername.Text;
            set => _txtUsername.Text = value ?? string.Empty;
        }

        public string Password
        {
            // Null and an empty box mean the same thing, as with Username: setting null or an
            // empty string both read back as null.
            get => string.IsNullOrEmpty(_txtPassword.Text) ? null : _txtPassword.Text;
            set => _txtPassword.Text = value ?? string.Empty;
        }
    }
}
