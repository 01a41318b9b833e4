/*
 * Hosts one multi-video control for a single kernel channel, docked to fill a 532 by 400 window
 * with a fixed caption. The constructor builds the control before calling InitializeComponent,
 * because the layout code sets properties on it and adds it to the form.
 */
using System.Drawing;
using System.Windows.Forms;
using Dalledor;
using Dalledor.Localization;

namespace Recar2.Core.Forms
{
    internal class MultiVideoForm : Form
    {
        #region Инициализация и деинициализация

        private readonly Kernel _kernel;
        private readonly int _channelId;

        public MultiVideoForm(Kernel kernel, UI.KernelUIConfiguration configuration, int channelId)
        {
            Verify.Argument.IsNotNull(kernel, "kernel");
            _kernel = kernel;
            _channelId = channelId;

            // Must be created before InitializeComponent, which reads this field and would
            // otherwise dereference null.
            _commonVideoGroupControl = new Recar2.Controls.MultiVideoControl(_kernel, configuration, _channelId);
            
            InitializeComponent();

            Font = SystemFonts.MessageBoxFont;
            ShowIcon = false;
        }

        #endregion

        #region Конструктор формы

        private System.ComponentModel.IContainer components = null;
        private Recar2.Controls.MultiVideoControl _commonVideoGroupControl;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this._commonVideoGroupControl.BackColor = System.Drawing.SystemColors.Control;
            this._commonVideoGroupControl.Dock = DockStyle.Fill;
            this._commonVideoGroupControl.Location = new System.Drawing.Point(0, 0);
            this._commonVideoGroupControl.Name = "_commonVideoGroupControl";
            this._commonVideoGroupControl.Size = new System.Drawing.Size(532, 400);
            this._commonVideoGroupControl.TabIndex = 0;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(532, 400);
            this.Controls.Add(this._commonVideoGroupControl);
            this.Name = "MultiVideoForm";
            this.Text = "Видеокамеры";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
