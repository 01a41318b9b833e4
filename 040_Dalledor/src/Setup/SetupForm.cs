/*
 * Shows each setup control on its own tab page and sizes the dialog so the largest control fits
 * the tab area. Switching tabs hides the previous page's control and shows the new one through the
 * base activation methods, with _prevTab remembering which page was last shown.
 */
namespace Dalledor.Setup
{
    using ComponentModel = System.ComponentModel;
    using System;
    using System.Collections.ObjectModel;
    using System.Collections.Generic;
    using System.Windows.Forms;

    public partial class SetupForm : BaseSetupForm
    {
        private const int MIN_HEIGHT = 200;

        private TabPage _prevTab;
        private ISetupControl _currentControl;

        public SetupForm(IReadOnlyCollection<ISetupControl> controls)
            : base(controls)
        {
            // The base constructor has already run BeforeSetup and verified that every non-null
            // entry is a Control, which makes the cast in the loop below valid.
            this.InitializeComponent();

            var initializedControls = new Collection<ISetupControl>();

            // Start at the minimums and grow to the largest control's width and height.
            var width = MIN_WIDTH;
            var height = MIN_HEIGHT;

            foreach (Control control in controls)
            {
                if (control == null)
                {
                    continue;
                }

                if (control.Width > width)
                {
                    width = control.Width;
                }
                if (control.Height > height)
                {
                    height = control.Height;
                }

                control.Show();

                // The tab caption and page name come from the control's own Text and Name.
                var opt = new TabPage(control.Text);
                opt.SuspendLayout();
                opt.BackColor = DefaultBackColor;
                opt.UseVisualStyleBackColor = true;
                opt.Controls.Add(control);
                control.Dock = DockStyle.Fill;
                opt.Name = control.Name;
                this._tabControl.TabPages.Add(opt);
                opt.ResumeLayout(false);
            }
            foreach (var ctl in controls)
            {
                if (ctl != null)
                {
                    initializedControls.Add(ctl);
                }
            }

            // Height taken by the tab strip, i.e. the tab control's height minus its display area.
            var fltHeight = this._tabControl.Height - this._tabControl.DisplayRectangle.Height;

            // Adds everything outside the tab display area (tab strip, margins, the button row) so
            // the largest control's size becomes the display area size.
            width += this.ClientSize.Width - this._tabControl.DisplayRectangle.Width;
            height += this.ClientSize.Height - this._tabControl.DisplayRectangle.Height;

            this.ClientSize = new System.Drawing.Size(width, height);

            // With multiline tabs a new width can change the number of tab rows; the height then
            // gains the change in strip height, e.g. strip 22 becomes 44, so height grows by 22.
            if (fltHeight != this._tabControl.Height - this._tabControl.DisplayRectangle.Height)
            {
                height += this._tabControl.Height - this._tabControl.DisplayRectangle.Height - fltHeight;
                this.ClientSize = new System.Drawing.Size(width, height);
            }
        }

        /// <summary>
        /// Arrays implement IReadOnlyCollection, so the cast simply forwards to the main
        /// constructor.
        /// </summary>
        public SetupForm(params ISetupControl[] controls)
            : this((IReadOnlyCollection<ISetupControl>)controls)
        {
        }

        /// <summary>
        /// Setting this while the form is visible triggers the selection handler, which hides the
        /// old page's control and shows the new one.
        /// </summary>
        public int SelectedSetupPageIndex
        {
            get
            {
                return this._tabControl.SelectedIndex;
            }
            set
            {
                this._tabControl.SelectedIndex = value;
            }
        }

        private void _tabControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Selection changes made before the form is shown are ignored; the Load handler
            // activates the initial tab instead.
            if (!Visible)
            {
                return;
            }
            this.ControlHideHelper(this._prevTab);
            this.ControlShowHelper(this._tabControl.SelectedTab);
        }

        private void SetupForm_Load(object sender, EventArgs e)
        {
            this.ControlShowHelper(this._tabControl.SelectedTab);
        }

        /// <summary>
        /// Records the selected tab as the page to hide on the next switch, then activates the
        /// control hosted as the page's first child.
        /// </summary>
        private void ControlShowHelper(TabPage page)
        {
            this._prevTab = this._tabControl.SelectedTab;
            if (page == null)
            {
                // no tab is selected.
                return;
            }
            try
            {
                this._currentControl = (ISetupControl)page.Controls[0];
            }
            catch (Exception ex)
            {
                Log.Error("Отсутствует или некорректный SetupControl", ex);
            }
            this.ActivateControl(this._currentControl);
        }

        /// <summary>
        /// Deactivation is skipped when the page holds no setup control; the failure is only
        /// logged.
        /// </summary>
        private void ControlHideHelper(TabPage page)
        {
            if (page == null)
            {
                // no tab is selected.
                return;
            }

            ISetupControl ctl = null;
            try
            {
                ctl = (ISetupControl)page.Controls[0];
            }
            catch (Exception ex)
            {
                Log.Error("Отсутствует или некорректный SetupControl.", ex);
            }

            if (ctl != null)
            {
                this.DeactivateControl(ctl);
            }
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
            this._tabControl = new TabControl();
            this.SuspendLayout();
            // 
            // _tabControl
            // 
            this._tabControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this._tabControl.Location = new System.Drawing.Point(6, 7);
            this._tabControl.Multiline = true;
            this._tabControl.Name = "_tabControl";
            this._tabControl.SelectedIndex = 0;
            this._tabControl.Size = new System.Drawing.Size(351, 344);
            this._tabControl.SizeMode = TabSizeMode.FillToRight;
            this._tabControl.TabIndex = 0;
            this._tabControl.SelectedIndexChanged += this._tabControl_SelectedIndexChanged;
            // 
            // SetupForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(363, 387);
            this.Controls.Add(this._tabControl);
            this.Name = "SetupForm";
            this.Load += this.SetupForm_Load;
            this.Controls.SetChildIndex(this._tabControl, 0);
            this.ResumeLayout(false);
        }

        #region Контролы формы

        private ComponentModel.IContainer components;

        private TabControl _tabControl;

        #endregion
    }
}
