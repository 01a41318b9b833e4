/*
 * Lets the user pick which of a MultiCompressor's inner compressors becomes its default, and shows
 * that compressor's own setup control in the panel under the drop-down. The constructor fills the
 * list, selects the current default and subscribes to DefaultCompressorChanged; Dispose
 * unsubscribes. Choosing an item rebuilds the inner panel and marks this control modified.
 * Applying runs every hosted setup's Apply, then stores the chosen item as the compressor's
 * default.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Dalledor.Setup;

namespace Dalledor.Imaging.Compressors
{
    public class MultiCompressorSetupControl : CommonSetupControl
    {
        private readonly MultiCompressor _compressor;

        private IContainer components;
        private ComboBox _cmbCompressFormat;
        private Label label1;
        private Panel _pnlInnerCompressorSetup;

        public MultiCompressorSetupControl(MultiCompressor compressor)
        {
            Verify.Argument.IsNotNull(compressor, "compressor");
            _compressor = compressor;

            InitializeComponent();
            _cmbCompressFormat.Items.AddRange(_compressor.InnerCompressors.ToArray());
            // The default is added when it is not among the inner compressors, so that selecting
            // it below can succeed.
            if (!_compressor.InnerCompressors.Contains(_compressor.DefaultCompressor))
                _cmbCompressFormat.Items.Add(_compressor.DefaultCompressor);

            // Changing the selection from none raises SelectedIndexChanged, which fills the inner
            // panel for the default.
            _cmbCompressFormat.SelectedItem = _compressor.DefaultCompressor;
            _compressor.DefaultCompressorChanged += CompressorOnDefaultCompressorChanged;
        }

        protected override void Dispose(bool disposing)
        {
            // Detaching here stops the compressor from keeping a reference to this control through
            // the handler.
            _compressor.DefaultCompressorChanged -= CompressorOnDefaultCompressorChanged;
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void CompressorOnDefaultCompressorChanged(object sender, EventArgs eventArgs)
        {
            UpdateControl();
        }

        private void _cmbCompressFormat_SelectedIndexChanged(object sender, EventArgs e)
        {
            var compressor = (IMatrixCompressor)_cmbCompressFormat.SelectedItem;
            UpdateCompressor(compressor);
            Modify();
        }

        protected override void InternalUpdateControl()
        {
            // Assigning an already selected item raises no SelectedIndexChanged, so in that case
            // the panel is rebuilt directly.
            if (_cmbCompressFormat.SelectedItem == _compressor.DefaultCompressor)
                UpdateCompressor(_compressor.DefaultCompressor);
            else
                _cmbCompressFormat.SelectedItem = _compressor.DefaultCompressor;
        }

        private void UpdateCompressor(IMatrixCompressor compressor)
        {
            // Only one inner setup is hosted at a time, so the previous one is removed first.
            _pnlInnerCompressorSetup.Controls.Clear();
            var setupControl = compressor.CreateSetup();
            if (setupControl != null)
            {
                // An edit in the inner setup also marks this control as modified.
                setupControl.Modified += (s, arg) => Modify();
                var control = (Control)setupControl;
                control.Dock = System.Windows.Forms.DockStyle.Fill;
                _pnlInnerCompressorSetup.Controls.Add(control);
            }
        }

        protected override bool InternalApply()
        {
            bool result = true;
            // Every hosted setup is applied even after one fails, and the result is false if any
            // of them failed.
            foreach (var setupControl in _pnlInnerCompressorSetup.Controls.OfType<ISetupControl>())
            {
                if (!setupControl.Apply())
                    result = false;
            }
            // The default is stored whether or not the inner setups applied.
            _compressor.DefaultCompressor = (IMatrixCompressor)_cmbCompressFormat.SelectedItem;
            return result;
        }

        private void InitializeComponent()
        {
            this._cmbCompressFormat = new ComboBox();
            this.label1 = new Label();
            this._pnlInnerCompressorSetup = new Panel();
            this.SuspendLayout();
            // 
            // _cmbCompressFormat
            // 
            this._cmbCompressFormat.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this._cmbCompressFormat.DropDownStyle = ComboBoxStyle.DropDownList;
            this._cmbCompressFormat.FormattingEnabled = true;
            this._cmbCompressFormat.Location = new Point(3, 19);
            this._cmbCompressFormat.Name = "_cmbCompressFormat";
            this._cmbCompressFormat.Size = new Size(265, 21);
            this._cmbCompressFormat.TabIndex = 0;
            this._cmbCompressFormat.SelectedIndexChanged += new EventHandler(this._cmbCompressFormat_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(3, 3);
            this.label1.Name = "label1";
            this.label1.Size = new Size(89, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Формат сжатия";
            // 
            // _pnlInnerCompressorSetup
            // 
            this._pnlInnerCompressorSetup.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this._pnlInnerCompressorSetup.Location = new Point(0, 46);
            this._pnlInnerCompressorSetup.Name = "_pnlInnerCompressorSetup";
            this._pnlInnerCompressorSetup.Size = new Size(271, 66);
            this._pnlInnerCompressorSetup.TabIndex = 2;
            // 
            // MultiCompressorSetupControl
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Controls.Add(this._pnlInnerCompressorSetup);
            this.Controls.Add(this.label1);
            this.Controls.Add(this._cmbCompressFormat);
            this.Name = "MultiCompressorSetupControl";
            this.Size = new Size(271, 112);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
