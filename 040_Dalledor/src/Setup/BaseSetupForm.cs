/*
 * Runs a settings dialog around a set of setup controls, driving each control through a fixed
 * lifecycle and logging any exception a control throws so that the rest still run. BeforeSetup
 * runs during construction, UpdateControl runs on load, ControlShow and ControlHide run as derived
 * forms activate and deactivate pages, and AfterSetup runs on close. Each control's Modified event
 * enables the Apply button. Apply, OK and Defaults push changes or defaults into the controls; OK
 * closes the form only when applying reports no failure. The Defaults button stays enabled only
 * while some active control supports defaults.
 */
namespace Dalledor.Setup
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;
    using Diagnostics.Logs;
    using Localization;
    using Localization.WinForms;
    using ComponentModel = System.ComponentModel;

    public partial class BaseSetupForm : Form
    {
        /// <summary>
        /// Minimum width that derived forms use when sizing their content area.
        /// </summary>
        protected const int MIN_WIDTH = 340;
        protected static readonly ILog Log = LogManager.GetLog(typeof(BaseSetupForm));
        /// <summary>
        /// Controls currently shown, in activation order; only these receive SetDefaults when the
        /// Defaults button is pressed.
        /// </summary>
        private readonly LinkedList<ISetupControl> _activeControls;

        /// <summary>
        /// Designer-only path: there are no setup controls, so no lifecycle methods or Modified
        /// subscriptions run.
        /// </summary>
        public BaseSetupForm()
        {
            this._activeControls = new LinkedList<ISetupControl>();
            this.InitializeComponent();
            this.Localize(LocalizationScope);
            this.SetupControls = new ISetupControl[0];
        }

        protected BaseSetupForm(IReadOnlyCollection<ISetupControl> controls)
        {
            Verify.Argument.IsNotNull(controls, "controls");

            this.SetupControls = controls;
            this._activeControls = new LinkedList<ISetupControl>();
            this.InitializeComponent();

            this.Localize(LocalizationScope);
            // BeforeSetup runs inside the constructor, before the Modified handlers are attached,
            // so changes a control makes here do not enable Apply.
            this.BeforeSetup();
            var supportsSetDefaults = false;
            foreach (var setupControl in controls)
            {
                if (setupControl == null)
                {
                    continue;
                }
                // Null entries are skipped, but every other entry must also be a WinForms Control,
                // because derived forms host them on pages or panels.
                Verify.Argument.IsTrue(setupControl is Control, "controls", "Controls sequence contains invalid items.");
                setupControl.Modified += this.OnModify;
                supportsSetDefaults |= setupControl.SupportsSetDefaults;
            }
            // The button is hidden for good when no control supports defaults; otherwise
            // visibility stays and only Enabled changes later.
            if (!supportsSetDefaults)
            {
                this._btnDefault.Visible = false;
            }
        }

        /// <summary>
        /// When true, the Defaults button asks for a Yes/No confirmation before resetting.
        /// </summary>
        public bool AskUserOnSetDefaults { get; set; } = true;

        /// <summary>
        /// May contain null entries; every loop over it skips them.
        /// </summary>
        protected IEnumerable<ISetupControl> SetupControls { get; }

        /// <summary>
        /// Combined with key names such as SetDefaultsText to look up localized strings for this
        /// form.
        /// </summary>
        private static LocalizationScope LocalizationScope { get; } = new LocalizationScope("Dalledor.Framework.SetupForm");

        /// <summary>
        /// UpdateControl may raise Modified and enable Apply, so both buttons are reset afterwards.
        /// This handler is attached in the base constructor, so it runs before a derived form's
        /// Load handler, which re-enables Defaults when it activates a control supporting defaults.
        /// </summary>
        private void OnLoad(object sender, EventArgs e)
        {
            this.UpdateControls();
            this._btnApply.Enabled = false;
            this._btnDefault.Enabled = false;
        }

        private void _btnApply_Click(object sender, EventArgs e)
        {
            this.Apply();
        }

        /// <summary>
        /// A failed Apply leaves the dialog open so the user can correct the values.
        /// </summary>
        private void _btnOK_Click(object sender, EventArgs e)
        {
            if (!this.Apply())
            {
                return;
            }

            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void _btnDefault_Click(object sender, EventArgs e)
        {
            if (this.AskUserOnSetDefaults)
            {
                var msg = Locale.Current.GetString(LocalizationScope + "SetDefaultsText");
                var caption = Locale.Current.GetString(LocalizationScope + "SetDefaultsCaption");
                var dr = MessageBox.Show(this, msg, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (dr != DialogResult.Yes)
                {
                    return;
                }
            }

            // Only active (shown) controls are reset; a failure in one is logged and the rest
            // still run.
            foreach (var setupControl in this._activeControls)
            {
                if (!setupControl.SupportsSetDefaults)
                {
                    continue;
                }
                try
                {
                    setupControl.SetDefaults();
                }
                catch (Exception ex)
                {
                    Log.Error($"Ошибка в SetDefaults() контрола {setupControl.GetType()}.", ex);
                }
            }
        }

        /// <summary>
        /// Active controls are hidden first, then handlers are detached, then AfterSetup runs, all
        /// before the base raises Closed.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            // DeactivateControl removes the node, so the loop always takes the current first
            // entry; a foreach here would fail because the list changes under it.
            while (this._activeControls.Count != 0)
            {
                this.DeactivateControl(this._activeControls.First.Value);
            }
            foreach (var setupControl in this.SetupControls)
            {
                if (setupControl != null)
                {
                    setupControl.Modified -= this.OnModify;
                }
            }
            this.AfterSetup();
            base.OnClosed(e);
        }

        /// <summary>
        /// A control whose ControlShow throws is still recorded as active, so it will still be
        /// hidden on close.
        /// </summary>
        protected void ActivateControl(ISetupControl control)
        {
            Verify.Argument.IsNotNull(control, "control");

            try
            {
                control.ControlShow();
            }
            catch (Exception ex)
            {
                Log.Error($"Ошибка в ControlShow() контрола {control}.", ex);
            }
            this._activeControls.AddLast(control);
            if (control.SupportsSetDefaults)
            {
                this._btnDefault.Enabled = true;
            }
        }

        protected void DeactivateControl(ISetupControl control)
        {
            Verify.Argument.IsNotNull(control, "control");

            try
            {
                control.ControlHide();
            }
            catch (Exception ex)
            {
                Log.Error($"Ошибка в ControlHide() контрола {control}.", ex);
            }
            this._activeControls.Remove(control);
            // Recomputed only when the removed control could have been the one keeping Defaults
            // enabled. Example: active [A(defaults), B(no defaults)], deactivate A, no active
            // control supports defaults, so the button is disabled.
            if (control.SupportsSetDefaults)
            {
                var enableSetDefaults = this._activeControls.Any(ctl => ctl.SupportsSetDefaults);
                this._btnDefault.Enabled = enableSetDefaults;
            }
        }

        private void BeforeSetup()
        {
            foreach (var setupControl in this.SetupControls)
            {
                if (setupControl == null)
                {
                    continue;
                }
                try
                {
                    setupControl.BeforeSetup();
                }
                catch (Exception ex)
                {
                    Log.Error($"Ошибка в BeforeSetup() контрола {setupControl}.", ex);
                }
            }
        }

        private void UpdateControls()
        {
            foreach (var setupControl in this.SetupControls)
            {
                if (setupControl == null)
                {
                    continue;
                }
                try
                {
                    setupControl.UpdateControl();
                }
                catch (Exception ex)
                {
                    Log.Error($"Ошибка в UpdateControl() контрола {setupControl}.", ex);
                }
            }
        }

        /// <summary>
        /// The local flag turns true when a modified control's Apply returns false; the method then
        /// returns false and Apply stays enabled. Unmodified controls are not asked to apply.
        /// </summary>
        private bool Apply()
        {
            var success = false;
            foreach (var setupControl in this.SetupControls)
            {
                if (setupControl == null)
                {
                    continue;
                }
                try
                {
                    if (setupControl.IsModify && !setupControl.Apply())
                    {
                        success = true;
                    }
                }
                catch (Exception ex)
                {
                    Log.Error($"Ошибка в Apply() контрола {setupControl}.", ex);
                }
            }
            if (!success)
            {
                this._btnApply.Enabled = false;
            }
            return !success;
        }

        private void AfterSetup()
        {
            foreach (var setupControl in this.SetupControls)
            {
                if (setupControl == null)
                {
                    continue;
                }
                try
                {
                    setupControl.AfterSetup();
                }
                catch (Exception ex)
                {
                    Log.Error($"Ошибка в AfterSetup() контрола {setupControl}.", ex);
                }
                setupControl.Modified -= this.OnModify;
            }
        }

        /// <summary>
        /// Only enables Apply; it is disabled again only by a successful Apply or by the form's
        /// Load handler.
        /// </summary>
        private void OnModify(object sender, ValueModifiedEventArg args)
        {
            if (((ISetupControl)sender).IsModify && !this._btnApply.Enabled)
            {
                this._btnApply.Enabled = true;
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

        /// <summary>
        /// Lays out OK, Cancel, Apply and Defaults along the bottom edge, makes OK and Cancel the
        /// Enter and Escape buttons, and wires the click and Load handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this._btnOK = new Button();
            this._btnCancel = new Button();
            this._btnApply = new Button();
            this._btnDefault = new Button();
            this.help = new HelpProvider();
            this.SuspendLayout();
            // 
            // _btnOK
            // 
            this._btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this._btnOK.FlatStyle = FlatStyle.System;
            this.help.SetHelpString(this._btnOK, "Закрытие диалогового окна с сохранением всех внесенных изменений.");
            this._btnOK.Location = new System.Drawing.Point(120, 357);
            this._btnOK.Name = "_btnOK";
            this.help.SetShowHelp(this._btnOK, true);
            this._btnOK.Size = new System.Drawing.Size(75, 23);
            this._btnOK.TabIndex = 2;
            this._btnOK.Text = "%OK%";
            this._btnOK.UseVisualStyleBackColor = true;
            this._btnOK.Click += this._btnOK_Click;
            // 
            // _btnCancel
            // 
            this._btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this._btnCancel.DialogResult = DialogResult.Cancel;
            this._btnCancel.FlatStyle = FlatStyle.System;
            this.help.SetHelpString(this._btnCancel, "Закрытие диалогового окна без сохранения всех изменений.");
            this._btnCancel.Location = new System.Drawing.Point(201, 357);
            this._btnCancel.Name = "_btnCancel";
            this.help.SetShowHelp(this._btnCancel, true);
            this._btnCancel.Size = new System.Drawing.Size(75, 23);
            this._btnCancel.TabIndex = 3;
            this._btnCancel.Text = "%Cancel%";
            this._btnCancel.UseVisualStyleBackColor = true;
            // 
            // _btnApply
            // 
            this._btnApply.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this._btnApply.Enabled = false;
            this._btnApply.FlatStyle = FlatStyle.System;
            this.help.SetHelpString(this._btnApply, "Сохранение изменений без закрытия диалогового окна.");
            this._btnApply.Location = new System.Drawing.Point(282, 357);
            this._btnApply.Name = "_btnApply";
            this.help.SetShowHelp(this._btnApply, true);
            this._btnApply.Size = new System.Drawing.Size(75, 23);
            this._btnApply.TabIndex = 4;
            this._btnApply.Text = "%Apply%";
            this._btnApply.UseVisualStyleBackColor = true;
            this._btnApply.Click += this._btnApply_Click;
            // 
            // _btnDefault
            // 
            this._btnDefault.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this._btnDefault.FlatStyle = FlatStyle.System;
            this.help.SetHelpString(this._btnDefault, "Сброс настроек на значения по умолчанию.");
            this._btnDefault.Location = new System.Drawing.Point(6, 357);
            this._btnDefault.Name = "_btnDefault";
            this.help.SetShowHelp(this._btnDefault, true);
            this._btnDefault.Size = new System.Drawing.Size(100, 23);
            this._btnDefault.TabIndex = 1;
            this._btnDefault.Text = "%Defaults%";
            this._btnDefault.UseVisualStyleBackColor = true;
            this._btnDefault.Click += this._btnDefault_Click;
            // 
            // BaseSetupForm
            // 
            this.AcceptButton = this._btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.CancelButton = this._btnCancel;
            this.ClientSize = new System.Drawing.Size(363, 387);
            this.Controls.Add(this._btnDefault);
            this.Controls.Add(this._btnApply);
            this.Controls.Add(this._btnCancel);
            this.Controls.Add(this._btnOK);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.HelpButton = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BaseSetupForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "%Title%";
            this.Load += this.OnLoad;
            this.ResumeLayout(false);
        }

        #region Контролы формы

        private ComponentModel.IContainer components;

        private Button _btnOK;
        private Button _btnCancel;
        private Button _btnApply;
        private Button _btnDefault;

        private HelpProvider help;

        #endregion
    }
}
