namespace Dalledor.Video.FFmpeg.WinForms
{
    partial class FFmpegImageSourceSetupControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            label1 = new System.Windows.Forms.Label();
            _txtStreamUrl = new System.Windows.Forms.TextBox();
            _chkAutoRepeat = new System.Windows.Forms.CheckBox();
            _chkPreferTcp = new System.Windows.Forms.CheckBox();
            _chkPrefereStreamTimestamps = new System.Windows.Forms.CheckBox();
            _numOpenTimeout = new System.Windows.Forms.NumericUpDown();
            label2 = new System.Windows.Forms.Label();
            _grpRTSP = new System.Windows.Forms.GroupBox();
            label6 = new System.Windows.Forms.Label();
            _numTCPTimeout = new System.Windows.Forms.NumericUpDown();
            _numMaxUDPPort = new System.Windows.Forms.NumericUpDown();
            _numMinUDPPort = new System.Windows.Forms.NumericUpDown();
            _chkTCP = new System.Windows.Forms.CheckBox();
            _chkUDPMulticast = new System.Windows.Forms.CheckBox();
            _chkUDP = new System.Windows.Forms.CheckBox();
            label3 = new System.Windows.Forms.Label();
            var _lblUnits1 = new System.Windows.Forms.Label();
            var label4 = new System.Windows.Forms.Label();
            var label5 = new System.Windows.Forms.Label();
            var label7 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)_numOpenTimeout).BeginInit();
            _grpRTSP.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)_numTCPTimeout).BeginInit();
            ((System.ComponentModel.ISupportInitialize)_numMaxUDPPort).BeginInit();
            ((System.ComponentModel.ISupportInitialize)_numMinUDPPort).BeginInit();
            base.SuspendLayout();
            // 
            // _lblUnits1
            // 
            _lblUnits1.AutoSize = true;
            _lblUnits1.Location = new System.Drawing.Point(180, 31);
            _lblUnits1.Name = "_lblUnits1";
            _lblUnits1.Size = new System.Drawing.Size(28, 13);
            _lblUnits1.TabIndex = 6;
            _lblUnits1.Text = "%s%";
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Location = new System.Drawing.Point(6, 119);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(70, 13);
            label4.TabIndex = 8;
            label4.Text = "%UDPPorts%";
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.Location = new System.Drawing.Point(182, 119);
            label5.Name = "label5";
            label5.Size = new System.Drawing.Size(10, 13);
            label5.TabIndex = 9;
            label5.Text = "-";
            // 
            // label7
            // 
            label7.AutoSize = true;
            label7.Location = new System.Drawing.Point(183, 145);
            label7.Name = "label7";
            label7.Size = new System.Drawing.Size(28, 13);
            label7.TabIndex = 6;
            label7.Text = "%s%";
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(-3, 6);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(78, 13);
            label1.TabIndex = 0;
            label1.Text = "%StreamURL%";
            // 
            // _txtStreamUrl
            // 
            _txtStreamUrl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
            _txtStreamUrl.Location = new System.Drawing.Point(120, 3);
            _txtStreamUrl.Name = "_txtStreamUrl";
            _txtStreamUrl.Size = new System.Drawing.Size(323, 20);
            _txtStreamUrl.TabIndex = 1;
            _txtStreamUrl.TextChanged += _txtStreamUrl_TextChanged;
            // 
            // _chkAutoRepeat
            // 
            _chkAutoRepeat.AutoSize = true;
            _chkAutoRepeat.FlatStyle = System.Windows.Forms.FlatStyle.System;
            _chkAutoRepeat.Location = new System.Drawing.Point(0, 78);
            _chkAutoRepeat.Name = "_chkAutoRepeat";
            _chkAutoRepeat.Size = new System.Drawing.Size(105, 18);
            _chkAutoRepeat.TabIndex = 4;
            _chkAutoRepeat.Text = "%AutoRepeat%";
            _chkAutoRepeat.UseVisualStyleBackColor = true;
            _chkAutoRepeat.CheckedChanged += OnSettingChanged;
            // 
            // _chkPreferTcp
            // 
            _chkPreferTcp.AutoSize = true;
            _chkPreferTcp.FlatStyle = System.Windows.Forms.FlatStyle.System;
            _chkPreferTcp.Location = new System.Drawing.Point(9, 93);
            _chkPreferTcp.Name = "_chkPreferTcp";
            _chkPreferTcp.Size = new System.Drawing.Size(136, 18);
            _chkPreferTcp.TabIndex = 8;
            _chkPreferTcp.Text = "%PreferTCPProtocol%";
            _chkPreferTcp.UseVisualStyleBackColor = true;
            _chkPreferTcp.CheckedChanged += OnSettingChanged;
            // 
            // _chkPrefereStreamTimestamps
            // 
            _chkPrefereStreamTimestamps.AutoSize = true;
            _chkPrefereStreamTimestamps.FlatStyle = System.Windows.Forms.FlatStyle.System;
            _chkPrefereStreamTimestamps.Location = new System.Drawing.Point(0, 55);
            _chkPrefereStreamTimestamps.Name = "_chkPrefereStreamTimestamps";
            _chkPrefereStreamTimestamps.Size = new System.Drawing.Size(165, 18);
            _chkPrefereStreamTimestamps.TabIndex = 3;
            _chkPrefereStreamTimestamps.Text = "%PreferStreamTimestamps%";
            _chkPrefereStreamTimestamps.UseVisualStyleBackColor = true;
            _chkPrefereStreamTimestamps.CheckedChanged += OnSettingChanged;
            // 
            // _numOpenTimeout
            // 
            _numOpenTimeout.DecimalPlaces = 2;
            _numOpenTimeout.Location = new System.Drawing.Point(120, 29);
            _numOpenTimeout.Name = "_numOpenTimeout";
            _numOpenTimeout.Size = new System.Drawing.Size(59, 20);
            _numOpenTimeout.TabIndex = 2;
            _numOpenTimeout.Value = new decimal(new int[] { 10, 0, 0, 0 });
            _numOpenTimeout.ValueChanged += OnSettingChanged;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(-3, 31);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(120, 13);
            label2.TabIndex = 7;
            label2.Text = "%StreamOpenTimeout%";
            // 
            // _grpRTSP
            // 
            _grpRTSP.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
            _grpRTSP.Controls.Add(label6);
            _grpRTSP.Controls.Add(label4);
            _grpRTSP.Controls.Add(_numTCPTimeout);
            _grpRTSP.Controls.Add(_numMaxUDPPort);
            _grpRTSP.Controls.Add(_numMinUDPPort);
            _grpRTSP.Controls.Add(_chkTCP);
            _grpRTSP.Controls.Add(label7);
            _grpRTSP.Controls.Add(_chkUDPMulticast);
            _grpRTSP.Controls.Add(_chkUDP);
            _grpRTSP.Controls.Add(label3);
            _grpRTSP.Controls.Add(_chkPreferTcp);
            _grpRTSP.Controls.Add(label5);
            _grpRTSP.Enabled = false;
            _grpRTSP.Location = new System.Drawing.Point(0, 102);
            _grpRTSP.Name = "_grpRTSP";
            _grpRTSP.Size = new System.Drawing.Size(443, 174);
            _grpRTSP.TabIndex = 8;
            _grpRTSP.TabStop = false;
            _grpRTSP.Text = "%RTSPParameters%";
            // 
            // label6
            // 
            label6.AutoSize = true;
            label6.Location = new System.Drawing.Point(6, 145);
            label6.Name = "label6";
            label6.Size = new System.Drawing.Size(82, 13);
            label6.TabIndex = 10;
            label6.Text = "%TCPTimeout%";
            // 
            // _numTCPTimeout
            // 
            _numTCPTimeout.DecimalPlaces = 2;
            _numTCPTimeout.Location = new System.Drawing.Point(122, 143);
            _numTCPTimeout.Name = "_numTCPTimeout";
            _numTCPTimeout.Size = new System.Drawing.Size(59, 20);
            _numTCPTimeout.TabIndex = 11;
            _numTCPTimeout.Value = new decimal(new int[] { 10, 0, 0, 0 });
            _numTCPTimeout.ValueChanged += OnSettingChanged;
            // 
            // _numMaxUDPPort
            // 
            _numMaxUDPPort.Location = new System.Drawing.Point(198, 117);
            _numMaxUDPPort.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
            _numMaxUDPPort.Name = "_numMaxUDPPort";
            _numMaxUDPPort.Size = new System.Drawing.Size(59, 20);
            _numMaxUDPPort.TabIndex = 10;
            _numMaxUDPPort.ValueChanged += _numMaxUDPPort_ValueChanged;
            // 
            // _numMinUDPPort
            // 
            _numMinUDPPort.Location = new System.Drawing.Point(122, 117);
            _numMinUDPPort.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
            _numMinUDPPort.Name = "_numMinUDPPort";
            _numMinUDPPort.Size = new System.Drawing.Size(59, 20);
            _numMinUDPPort.TabIndex = 9;
            _numMinUDPPort.ValueChanged += _numMinUDPPort_ValueChanged;
            // 
            // _chkTCP
            // 
            _chkTCP.AutoSize = true;
            _chkTCP.Checked = true;
            _chkTCP.CheckState = System.Windows.Forms.CheckState.Checked;
            _chkTCP.Location = new System.Drawing.Point(169, 47);
            _chkTCP.Name = "_chkTCP";
            _chkTCP.Size = new System.Drawing.Size(63, 17);
            _chkTCP.TabIndex = 6;
            _chkTCP.Text = "%TCP%";
            _chkTCP.UseVisualStyleBackColor = true;
            _chkTCP.CheckedChanged += OnSettingChanged;
            // 
            // _chkUDPMulticast
            // 
            _chkUDPMulticast.AutoSize = true;
            _chkUDPMulticast.Checked = true;
            _chkUDPMulticast.CheckState = System.Windows.Forms.CheckState.Checked;
            _chkUDPMulticast.Location = new System.Drawing.Point(169, 70);
            _chkUDPMulticast.Name = "_chkUDPMulticast";
            _chkUDPMulticast.Size = new System.Drawing.Size(107, 17);
            _chkUDPMulticast.TabIndex = 7;
            _chkUDPMulticast.Text = "%UDPMulticast%";
            _chkUDPMulticast.UseVisualStyleBackColor = true;
            _chkUDPMulticast.CheckedChanged += OnSettingChanged;
            // 
            // _chkUDP
            // 
            _chkUDP.AutoSize = true;
            _chkUDP.Checked = true;
            _chkUDP.CheckState = System.Windows.Forms.CheckState.Checked;
            _chkUDP.Location = new System.Drawing.Point(169, 24);
            _chkUDP.Name = "_chkUDP";
            _chkUDP.Size = new System.Drawing.Size(65, 17);
            _chkUDP.TabIndex = 5;
            _chkUDP.Text = "%UDP%";
            _chkUDP.UseVisualStyleBackColor = true;
            _chkUDP.CheckedChanged += OnSettingChanged;
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new System.Drawing.Point(6, 25);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(104, 13);
            label3.TabIndex = 3;
            label3.Text = "%AllowedProtocols%";
            // 
            // FFmpegImageSourceSetupControl
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            Controls.Add(_grpRTSP);
            Controls.Add(label2);
            Controls.Add(_numOpenTimeout);
            Controls.Add(_chkPrefereStreamTimestamps);
            Controls.Add(_chkAutoRepeat);
            Controls.Add(_txtStreamUrl);
            Controls.Add(label1);
            Controls.Add(_lblUnits1);
            Name = "FFmpegImageSourceSetupControl";
            Size = new System.Drawing.Size(443, 276);
            ((System.ComponentModel.ISupportInitialize)_numOpenTimeout).EndInit();
            _grpRTSP.ResumeLayout(false);
            _grpRTSP.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)_numTCPTimeout).EndInit();
            ((System.ComponentModel.ISupportInitialize)_numMaxUDPPort).EndInit();
            ((System.ComponentModel.ISupportInitialize)_numMinUDPPort).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox _txtStreamUrl;
        private System.Windows.Forms.CheckBox _chkAutoRepeat;
        private System.Windows.Forms.CheckBox _chkPreferTcp;
        private System.Windows.Forms.CheckBox _chkPrefereStreamTimestamps;
        private System.Windows.Forms.NumericUpDown _numOpenTimeout;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.GroupBox _grpRTSP;
        private System.Windows.Forms.CheckBox _chkTCP;
        private System.Windows.Forms.CheckBox _chkUDPMulticast;
        private System.Windows.Forms.CheckBox _chkUDP;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.NumericUpDown _numMaxUDPPort;
        private System.Windows.Forms.NumericUpDown _numMinUDPPort;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.NumericUpDown _numTCPTimeout;
    }
}
