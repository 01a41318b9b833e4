/*
 * Hosts one setup control in a dialog form with OK, Cancel, Apply and Set Defaults buttons. The
 * constructor sizes the form around the control, docks it into the host panel, subscribes to its
 * Modified event and calls BeforeSetup. OnLoad then loads current values with UpdateControl.
 * Modified events raised outside that refresh enable Apply, and Apply pushes only the controls
 * that report IsModify. Closing calls AfterSetup and then unsubscribes, undoing the constructor's
 * steps in reverse.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Dalledor;
using Dalledor.Localization;
using Dalledor.Localization.WinForms;
using Dalledor.Setup;
using Dalledor.Verify;

namespace Recar2.Algorithms.UI;

/// <summary>Represents custom <see cref="ISetupControl"/> setup form.</summary>
public class AlgorithmsSetupForm: Form
{
    /// <summary>
    /// Used both to localize the form's controls and as the key prefix for the confirmation text in
    /// the Set Defaults handler.
    /// </summary>
    private static LocalizationScope LocalizationScope { get; } = new("Recar2.Algorithms.AlgorithmsSetupForm");

    private IContainer components;
    private Button _btnCancel;
    private Button _btnOK;
    private Button _btnApply;
    private Button _btnSetDefaults;
    /// <summary>
    /// Every routine loops over this list, although the constructor adds exactly one control.
    /// </summary>
    private readonly List<ISetupControl> _setupControls = new();
    private Panel _pnlControlHost;
    private Panel _separator;
    private TableLayoutPanel _tblLayoutAlgSetupForm;
    /// <summary>
    /// Open while UpdateData refreshes the controls, so Modified events raised by that refresh do
    /// not enable Apply.
    /// </summary>
    private readonly UpdateTracker _updateTracker = new();
    private bool IsUpdating => _updateTracker.IsUpdating;

    /// <summary>Initializes a new instance of the <see cref="AlgorithmsSetupForm"/> class.</summary>
    /// <param name="setupControl">The <see cref="ISetupControl"/> to configure.</param>
    /// <exception cref="ArgumentNullException"><paramref name="setupControl"/> is null.</exception>
    public AlgorithmsSetupForm([NotNull] ISetupControl setupControl)
    {
        Argument.IsNotNull(setupControl, nameof(setupControl));
        InitializeComponent();
        this.Localize(LocalizationScope);
        Font = SystemFonts.MessageBoxFont;

        // The setup control must also be a Control, or this cast throws. Sizing runs before
        // docking so that ResizeTo reads the control's own size rather than the docked size.
        var control = (Control)setupControl;
        ResizeTo(control);
        control.Dock = DockStyle.Fill;
        control.Parent = _pnlControlHost;
        _setupControls.Add(setupControl);

        Text = control.Text;

        // Prepare subscribes to Modified before it calls BeforeSetup, so changes raised during
        // BeforeSetup already reach the handler.
        Prepare();
    }

    /// <summary>
    /// Calculates an amount of size for inner client area to fit all provided <paramref name="control"/>
    /// and then resize form to fit control.
    /// </summary>
    /// <param name="control">Control to arrange form for.</param>
    private void ResizeTo([NotNull] Control control)
    {
        Size controlSize = control.Size;
        Size inner = _pnlControlHost.Size;
        Padding padding = _pnlControlHost.Padding;

        inner.Width -= padding.Horizontal;
        inner.Height -= padding.Vertical;

        // Example: a host panel of 848x580 with 8 px padding gives an inner area of 832x564. A
        // 600x400 control then yields a diff of -232x-164, so the 848x621 client area becomes
        // 616x457.
        var diff = new Size(controlSize.Width - inner.Width, controlSize.Height - inner.Height);

        Size size = ClientSize;
        size.Width += diff.Width;
        size.Height += diff.Height;
        ClientSize = size;
    }

    private void Prepare()
    {
        foreach (ISetupControl setupControl in _setupControls)
        {
            setupControl.Modified += SetupControlOnModified;
        }

        foreach (ISetupControl setupControl in _setupControls)
        {
            setupControl.BeforeSetup();
        }
    }

    private void UpdateData()
    {
        using (_updateTracker.BeginUpdate())
        {
            foreach (ISetupControl setupControl in _setupControls)
            {
                setupControl.UpdateControl();
            }
        }
    }

    private void Apply()
    {
        var result = true;

        // Every modified control is applied, even after an earlier one fails. Apply stays enabled
        // if any of them returns false.
        foreach (ISetupControl setupControl in _setupControls.Where(s => s.IsModify))
        {
            if (!setupControl.Apply())
            {
                result = false;
            }
        }

        if (result)
        {
            _btnApply.Enabled = false;
        }
    }

    private void SetDefaults()
    {
        foreach (ISetupControl setupControl in _setupControls)
        {
            setupControl.SetDefaults();
        }
    }

    /// <inheritdoc />
    protected override void OnLoad(EventArgs e)
    {
        UpdateData();

        // Size at this point already fits the hosted control, so the form cannot be shrunk below
        // it.
        MinimumSize = Size;
        _btnApply.Enabled = false;

        base.OnLoad(e);
    }

    /// <inheritdoc />
    protected override void OnClosed(EventArgs e)
    {
        foreach (ISetupControl setupControl in _setupControls)
        {
            setupControl.AfterSetup();
        }

        foreach (ISetupControl setupControl in _setupControls)
        {
            setupControl.Modified -= SetupControlOnModified;
        }

        base.OnClosed(e);
    }

    private void _btnSetDefaults_Click(object sender, EventArgs args)
    {
        var result = MessageBox.Show(this, Locale.Current.GetString(LocalizationScope + "Sure"),
            Locale.Current.GetString("Application"),
            MessageBoxButtons.YesNo, MessageBoxIcon.Question);

        if (result == DialogResult.Yes)
        {
            SetDefaults();
        }
    }

    private void SetupControlOnModified(object sender, ValueModifiedEventArg valueModifiedEventArg)
    {
        if (IsUpdating)
        {
            return;
        }

        // Apply is only enabled here. It is disabled again only by a fully successful Apply or by
        // OnLoad.
        if (((ISetupControl)sender).IsModify)
        {
            _btnApply.Enabled = true;
        }
    }

    private void _btnApply_Click(object sender, EventArgs args)
    {
        Apply();
    }

    private void _btnOK_Click(object sender, EventArgs args)
    {
        // The form closes whether or not Apply succeeded.
        Apply();
        Close();
    }

    private void _btnCancel_Click(object sender, EventArgs e)
    {
        Close();
    }

    /// <inheritdoc />
    protected override void Dispose(bool disposing)
    {
        if (disposing &&
            (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// The buttons and the separator are children of the form itself. The table's second row, fixed
    /// at 41 px, leaves room for them under the host panel. The Font set here is replaced by the
    /// constructor.
    /// </summary>
    private void InitializeComponent()
    {
        this._btnCancel = new System.Windows.Forms.Button();
        this._btnOK = new System.Windows.Forms.Button();
        this._btnApply = new System.Windows.Forms.Button();
        this._btnSetDefaults = new System.Windows.Forms.Button();
        this._pnlControlHost = new System.Windows.Forms.Panel();
        this._separator = new System.Windows.Forms.Panel();
        this._tblLayoutAlgSetupForm = new System.Windows.Forms.TableLayoutPanel();
        this._tblLayoutAlgSetupForm.SuspendLayout();
        this.SuspendLayout();
        // 
        // _btnCancel
        // 
        this._btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
        this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this._btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this._btnCancel.Location = new System.Drawing.Point(675, 590);
        this._btnCancel.Name = "_btnCancel";
        this._btnCancel.Size = new System.Drawing.Size(80, 23);
        this._btnCancel.TabIndex = 3;
        this._btnCancel.Text = "%Cancel%";
        this._btnCancel.UseVisualStyleBackColor = true;
        this._btnCancel.Click += new System.EventHandler(this._btnCancel_Click);
        // 
        // _btnOK
        // 
        this._btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
        this._btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
        this._btnOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this._btnOK.Location = new System.Drawing.Point(589, 590);
        this._btnOK.Name = "_btnOK";
        this._btnOK.Size = new System.Drawing.Size(80, 23);
        this._btnOK.TabIndex = 2;
        this._btnOK.Text = "%OK%";
        this._btnOK.UseVisualStyleBackColor = true;
        this._btnOK.Click += new System.EventHandler(this._btnOK_Click);
        // 
        // _btnApply
        // 
        this._btnApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
        this._btnApply.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this._btnApply.Location = new System.Drawing.Point(761, 590);
        this._btnApply.Name = "_btnApply";
        this._btnApply.Size = new System.Drawing.Size(80, 23);
        this._btnApply.TabIndex = 4;
        this._btnApply.Text = "%Apply%";
        this._btnApply.UseVisualStyleBackColor = true;
        this._btnApply.Click += new System.EventHandler(this._btnApply_Click);
        // 
        // _btnSetDefaults
        // 
        this._btnSetDefaults.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
        this._btnSetDefaults.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this._btnSetDefaults.Location = new System.Drawing.Point(7, 590);
        this._btnSetDefaults.Name = "_btnSetDefaults";
        this._btnSetDefaults.Size = new System.Drawing.Size(100, 23);
        this._btnSetDefaults.TabIndex = 1;
        this._btnSetDefaults.Text = "%SetDefaults%";
        this._btnSetDefaults.UseVisualStyleBackColor = true;
        this._btnSetDefaults.Click += new System.EventHandler(this._btnSetDefaults_Click);
        // 
        // _pnlControlHost
        // 
        this._pnlControlHost.BackColor = System.Drawing.SystemColors.Window;
        this._pnlControlHost.Dock = System.Windows.Forms.DockStyle.Fill;
        this._pnlControlHost.Location = new System.Drawing.Point(0, 0);
        this._pnlControlHost.Margin = new System.Windows.Forms.Padding(0);
        this._pnlControlHost.Name = "_pnlControlHost";
        this._pnlControlHost.Padding = new System.Windows.Forms.Padding(8);
        this._pnlControlHost.Size = new System.Drawing.Size(848, 580);
        this._pnlControlHost.TabIndex = 0;
        // 
        // _separator
        // 
        this._separator.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
        this._separator.BackColor = System.Drawing.SystemColors.ControlLight;
        this._separator.Location = new System.Drawing.Point(0, 581);
        this._separator.Name = "_separator";
        this._separator.Size = new System.Drawing.Size(848, 1);
        this._separator.TabIndex = 5;
        // 
        // _tblLayoutAlgSetupForm
        // 
        this._tblLayoutAlgSetupForm.ColumnCount = 1;
        this._tblLayoutAlgSetupForm.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this._tblLayoutAlgSetupForm.Controls.Add(this._pnlControlHost, 0, 0);
        this._tblLayoutAlgSetupForm.Dock = System.Windows.Forms.DockStyle.Fill;
        this._tblLayoutAlgSetupForm.Location = new System.Drawing.Point(0, 0);
        this._tblLayoutAlgSetupForm.Name = "_tblLayoutAlgSetupForm";
        this._tblLayoutAlgSetupForm.RowCount = 2;
        this._tblLayoutAlgSetupForm.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this._tblLayoutAlgSetupForm.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 41F));
        this._tblLayoutAlgSetupForm.Size = new System.Drawing.Size(848, 621);
        this._tblLayoutAlgSetupForm.TabIndex = 6;
        // 
        // AlgorithmsSetupForm
        // 
        this.AcceptButton = this._btnOK;
        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.CancelButton = this._btnCancel;
        this.ClientSize = new System.Drawing.Size(848, 621);
        this.Controls.Add(this._separator);
        this.Controls.Add(this._btnSetDefaults);
        this.Controls.Add(this._btnApply);
        this.Controls.Add(this._btnOK);
        this.Controls.Add(this._btnCancel);
        this.Controls.Add(this._tblLayoutAlgSetupForm);
        this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 204);
        this.MinimizeBox = false;
        this.Name = "AlgorithmsSetupForm";
        this.ShowIcon = false;
        this.ShowInTaskbar = false;
        this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        this.Text = "AlgorithmsSetupForm";
        this._tblLayoutAlgSetupForm.ResumeLayout(false);
        this.ResumeLayout(false);

    }
}
