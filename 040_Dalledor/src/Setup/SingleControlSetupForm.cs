/*
 * Hosts a single setup control inside a panel and keeps the dialog's client size in step with the
 * control's size, activating and focusing the control when the form loads.
 */
namespace Dalledor.Setup
{
    using System;
    using System.Windows.Forms;
    using ComponentModel = System.ComponentModel;

    public partial class SingleControlSetupForm : BaseSetupForm
    {
        /// <summary>
        /// Minimum content height; width uses the base MIN_WIDTH.
        /// </summary>
        private const int MIN_HEIGHT = 10;
        private readonly ISetupControl _control;

        public SingleControlSetupForm(ISetupControl setupControl)
            : base(new[] { setupControl })
        {
            // The base constructor skips a null entry, so the null check here is what rejects one.
            Verify.Argument.IsNotNull(setupControl, "setupControl");
            Verify.Argument.IsTrue(setupControl is Control, "setupControl", "setupControl must be derived from Control class.");

            var setupControlControl = (Control)setupControl;
            this.InitializeComponent();
            this.Text = setupControlControl.Text;
            this.ResizeFormBy(setupControlControl);
            // Later size changes of the control resize the form as well.
            setupControlControl.Resize += this.OnControlResize;

            this._container.SuspendLayout();
            this._container.Controls.Add(setupControlControl);
            this._container.ResumeLayout(false);
            // Sizing is repeated once the control sits inside the panel.
            this.ResizeFormBy(setupControlControl);
            this._control = setupControl;
        }

        private void OnControlResize(object sender, EventArgs e)
        {
            var setupControl = (Control)sender;
            this.ResizeFormBy(setupControl);
        }

        private void SetupForm_Load(object sender, EventArgs e)
        {
            this.ControlShowHelper();
        }

        /// <summary>
        /// Example: a control of 300 by 120 gives width 340 (the minimum) and height 120, and then
        /// the space outside the panel's display area is added so the control fits exactly. If
        /// resizing changes the panel's non-display height, the height is corrected by that
        /// difference and applied again.
        /// </summary>
        private void ResizeFormBy(Control control)
        {
            var width = Math.Max(MIN_WIDTH, control.Width);
            var height = Math.Max(MIN_HEIGHT, control.Height);

            width += this.ClientSize.Width - this._container.DisplayRectangle.Width;
            height += this.ClientSize.Height - this._container.DisplayRectangle.Height;

            var fltHeight = this._container.Height - this._container.DisplayRectangle.Height;

            this.ClientSize = new System.Drawing.Size(width, height);

            if (fltHeight != this._container.Height - this._container.DisplayRectangle.Height)
            {
                height += this._container.Height - this._container.DisplayRectangle.Height - fltHeight;
                this.ClientSize = new System.Drawing.Size(width, height);
            }
        }

        /// <summary>
        /// The control is activated before focusing; an exception from Focus is logged and does not
        /// stop loading.
        /// </summary>
        private void ControlShowHelper()
        {
            this.ActivateControl(this._control);
            try
            {
                ((Control)this._control).Focus();
            }
            catch (Exception ex)
            {
                Log.Error("Отсутствует или некорректный SetupControl.", ex);
            }
        }

        private void ControlHideHelper()
        {
            this.DeactivateControl(this._control);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this._container = new Panel();
            this.SuspendLayout();
            // 
            // _container
            // 
            this._container.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this._container.Location = new System.Drawing.Point(6, 12);
            this._container.Name = "_container";
            this._container.Size = new System.Drawing.Size(351, 339);
            this._container.TabIndex = 5;
            // 
            // SingleControlSetupForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(363, 387);
            this.Controls.Add(this._container);
            this.Name = "SingleControlSetupForm";
            this.ShowIcon = false;
            this.Load += this.SetupForm_Load;
            this.Controls.SetChildIndex(this._container, 0);
            this.ResumeLayout(false);
        }

        #region Контролы формы

        private ComponentModel.IContainer components;

        private Panel _container;

        #endregion
    }
}
