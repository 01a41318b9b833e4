/*
 * Settings panel for a NetClientVideoSource's address and port. InternalUpdateControl copies the
 * source's endpoint into the fields, with _updating set so the change handlers skip Modify.
 * InternalApply stops the source, writes the field values back and restarts the source if it was
 * running.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Net;
using System.Windows.Forms;
using Dalledor.Controls;
using Dalledor.Localization;
using Dalledor.Localization.WinForms;
using Dalledor.Setup;

namespace Dalledor.Video
{
    public class NetClientVideoSourceSetupControl : CommonSetupControl
    {
        private static LocalizationScope LocalizationScope { get; } = new LocalizationScope("dalledor.video.NetClientVideoSourceSetupControl");
        private readonly NetClientVideoSource _source;
        /// <summary>
        /// True while the fields are being filled from the source, so the change handlers don't
        /// mark the panel as modified.
        /// </summary>
        private bool _updating;

        private IContainer components;
        private Label label4;
        private NumericUpDown _numNetSourcePort;
        private Label label1;
        private IPAddressControl _txtIP;

        public NetClientVideoSourceSetupControl(NetClientVideoSource source)
        {
            InitializeComponent();
            this.Localize(LocalizationScope);
            _source = source;
        }

        protected override void InternalUpdateControl()
        {
            if (_source != null)
            {
                _updating = true;
                // With no endpoint on the source, the fields keep their current values.
                if (_source.ClientIPEndPoint != null)
                {
                    _txtIP.Value = _source.ClientIPEndPoint.Address;
                    _numNetSourcePort.Value = _source.ClientIPEndPoint.Port;
                }
                _updating = false;
            }
        }

        protected override bool InternalApply()
        {
            if (_source != null)
            {
                // The state is read before Stop because Stop changes it; only a Running source is
                // restarted.
                var state = _source.State;
                _source.Stop();

                // A null endpoint is replaced with a new object first. The two assignments after
                // this one change that object in place and don't pass through the ClientIPEndPoint
                // setter.
                if (_source.ClientIPEndPoint == null)
                    _source.ClientIPEndPoint = new IPEndPoint(_txtIP.Value, Convert.ToInt32(_numNetSourcePort.Value));
                _source.ClientIPEndPoint.Address = _txtIP.Value;
                _source.ClientIPEndPoint.Port = Convert.ToInt32(_numNetSourcePort.Value);

                _txtIP.KeyDown += _numNetSourcePort_KeyDown;
                _txtIP.TextChanged += _numNetSourcePort_ValueChanged;
                _txtIP.FieldChangedEvent += OnIPFieldChanged;

                if (state == VideoSourceState.Running)
                {
                    _source.Start();
                }
            }

            return true;
        }
        private void OnIPFieldChanged(Int32 field, String text)
        {
            if (!_updating)
                Modify();
        }


        private void _txtIP_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!_updating)
                Modify();
        }

        private void _numNetSourcePort_ValueChanged(object sender, EventArgs e)
        {
            if (!_updating)
                Modify();
        }

        private void _numNetSourcePort_KeyDown(object sender, KeyEventArgs e)
        {
            if (!_updating)
                Modify();
        }

        /// <summary>
        /// This handler and the field-changed handler below call Modify without checking _updating.
        /// </summary>
        private void _txtIP_Load(object sender, EventArgs e)
        {
            Modify();
        }

        private void _txtIP_FieldChangedEvent(int field, string text)
        {
            Modify();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The port box accepts 0 to 65535, since NumericUpDown's minimum defaults to 0, and the
        /// port and IP field events are wired to the change handlers above.
        /// </summary>
        private void InitializeComponent()
        {
            label4 = new Label();
            _numNetSourcePort = new NumericUpDown();
            label1 = new Label();
            _txtIP = new IPAddressControl();
            ((ISupportInitialize) _numNetSourcePort).BeginInit();
            SuspendLayout();
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Location = new Point(152, 6);
            label4.Name = "label4";
            label4.Size = new Size(35, 13);
            label4.TabIndex = 18;
            label4.Text = "%Port%";
            // 
            // _numNetSourcePort
            // 
            _numNetSourcePort.Location = new Point(193, 4);
            _numNetSourcePort.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
            _numNetSourcePort.Name = "_numNetSourcePort";
            _numNetSourcePort.Size = new Size(94, 20);
            _numNetSourcePort.TabIndex = 17;
            _numNetSourcePort.ValueChanged += _numNetSourcePort_ValueChanged;
            _numNetSourcePort.KeyDown += _numNetSourcePort_KeyDown;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new Point(3, 6);
            label1.Name = "label1";
            label1.Size = new Size(20, 13);
            label1.TabIndex = 20;
            label1.Text = "IP:";
            // 
            // _txtIP
            // 
            _txtIP.BackColor = SystemColors.Window;
            _txtIP.Location = new Point(29, 3);
            _txtIP.Name = "textBox1";
            _txtIP.Size = new Size(108, 20);
            _txtIP.TabIndex = 21;
            _txtIP.FieldChangedEvent += _txtIP_FieldChangedEvent;
            _txtIP.Load += _txtIP_Load;
            _txtIP.KeyPress += _txtIP_KeyPress;
            // 
            // NetClientVideoSourceSetupControl
            // 
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            Controls.Add(_txtIP);
            Controls.Add(label1);
            Controls.Add(label4);
            Controls.Add(_numNetSourcePort);
            Name = "NetClientVideoSourceSetupControl";
            Text = "%Caption%";
            Size = new Size(298, 32);
            ((ISupportInitialize) _numNetSourcePort).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
