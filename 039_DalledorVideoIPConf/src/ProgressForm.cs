/*
 * Shows a small dialog with a message line, a progress bar and a Cancel button, but no control
 * box, icon or taskbar entry. Callers drive it through properties that forward straight to the
 * child controls. A click on Cancel, or Esc through CancelButton, disables the button and raises
 * CancellationRequested. The form also sets DialogResult.Cancel, which closes it when it is shown
 * modally.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Dalledor.Localization;
using Dalledor.Localization.WinForms;

namespace Dalledor.Video.IPConf
{
    class ProgressForm : Form
    {
        private IContainer components;
        private Button _btnCancel;
        private ProgressBar _progressBar;
        private Label _lblMessage;
        private Panel _pnlHeader;

        /// <summary>
        /// Handlers live in the Form's shared Events list under a static key, so a form with no
        /// subscribers stores no delegate.
        /// </summary>
        public event EventHandler CancellationRequested
        {
            add { Events.AddHandler(CancellationRequestedEvent, value); }
            remove { Events.RemoveHandler(CancellationRequestedEvent, value); }
        }

        static LocalizationScope LocalizationScope { get; } = new LocalizationScope("Video.IPConf.ProgressForm");

        static readonly Object CancellationRequestedEvent = new Object();

        public ProgressForm()
        {
            InitializeComponent();

            // Set after InitializeComponent so that child controls without their own font take the
            // system message box font.
            Font = SystemFonts.MessageBoxFont;

            // Called last, once the controls exist and the font is set.
            this.Localize(LocalizationScope);
        }

        public Int32 Minimum { get => _progressBar.Minimum; set => _progressBar.Minimum = value; }

        public Int32 Maximum { get => _progressBar.Maximum; set => _progressBar.Maximum = value; }

        /// <summary>
        /// ProgressBar throws ArgumentOutOfRangeException for a value outside Minimum..Maximum, so
        /// set the range before the value.
        /// </summary>
        public Int32 Value { get => _progressBar.Value; set => _progressBar.Value = value; }

        public String Message { get => _lblMessage.Text; set => _lblMessage.Text = value; }

        public ProgressBarStyle ProgressBarStyle { get => _progressBar.Style; set => _progressBar.Style = value; }

        /// <summary>
        /// Reads the button's Enabled state, so after a Cancel click this reports false until a
        /// caller sets it back.
        /// </summary>
        public Boolean CanCancel { get => _btnCancel.Enabled; set => _btnCancel.Enabled = value; }

        /// <summary>
        /// With no subscribers the lookup is null and nothing is raised.
        /// </summary>
        void OnCancellationRequested(EventArgs e) => (Events[CancellationRequestedEvent] as EventHandler)?.Invoke(this, e);

        void _btnCancel_Click(Object sender, EventArgs e)
        {
            // Disabling first means a second click or Esc cannot raise the request again.
            _btnCancel.Enabled = false;

            OnCancellationRequested(e);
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
            _btnCancel = new Button();
            _progressBar = new ProgressBar();
            _lblMessage = new Label();
            _pnlHeader = new Panel();
            var _pnlDialogButtons = new Panel();
            var panel1 = new Panel();
            _pnlDialogButtons.SuspendLayout();
            _pnlHeader.SuspendLayout();
            SuspendLayout();
            // 
            // _pnlDialogButtons
            // 
            _pnlDialogButtons.BackColor = SystemColors.Control;
            _pnlDialogButtons.Controls.Add(_btnCancel);
            _pnlDialogButtons.Controls.Add(panel1);
            _pnlDialogButtons.Dock = DockStyle.Bottom;
            _pnlDialogButtons.Location = new Point(0, 72);
            _pnlDialogButtons.Name = "_pnlDialogButtons";
            _pnlDialogButtons.Size = new Size(466, 40);
            _pnlDialogButtons.TabIndex = 0;
            // 
            // _btnCancel
            // 
            _btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            _btnCancel.DialogResult = DialogResult.Cancel;
            _btnCancel.FlatStyle = FlatStyle.System;
            _btnCancel.Location = new Point(383, 8);
            _btnCancel.Name = "_btnCancel";
            _btnCancel.Size = new Size(75, 23);
            _btnCancel.TabIndex = 1;
            _btnCancel.Text = "%Cancel%";
            _btnCancel.UseVisualStyleBackColor = true;
            _btnCancel.Click += _btnCancel_Click;
            // 
            // panel1
            // 
            panel1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            panel1.BackColor = SystemColors.ControlLight;
            panel1.Location = new Point(0, 0);
            panel1.Name = "panel1";
            panel1.Size = new Size(466, 1);
            panel1.TabIndex = 0;
            // 
            // _progressBar
            // 
            _progressBar.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            _progressBar.Location = new Point(12, 35);
            _progressBar.Name = "_progressBar";
            _progressBar.Size = new Size(442, 23);
            _progressBar.TabIndex = 1;
            // 
            // _lblMessage
            // 
            _lblMessage.AutoEllipsis = true;
            _lblMessage.Location = new Point(9, 17);
            _lblMessage.Name = "_lblMessage";
            _lblMessage.Size = new Size(445, 17);
            _lblMessage.TabIndex = 2;
            _lblMessage.Text = "//MESSAGE//";
            // 
            // _pnlHeader
            // 
            _pnlHeader.Controls.Add(_lblMessage);
            _pnlHeader.Controls.Add(_progressBar);
            _pnlHeader.Dock = DockStyle.Top;
            _pnlHeader.Location = new Point(0, 0);
            _pnlHeader.Name = "_pnlHeader";
            _pnlHeader.Size = new Size(466, 74);
            _pnlHeader.TabIndex = 3;
            // 
            // ProgressForm
            // 
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            BackColor = SystemColors.Window;
            CancelButton = _btnCancel;
            ClientSize = new Size(466, 112);
            ControlBox = false;
            Controls.Add(_pnlDialogButtons);
            Controls.Add(_pnlHeader);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ProgressForm";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "ProgressForm";
            _pnlDialogButtons.ResumeLayout(false);
            _pnlHeader.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
