namespace Dalledor.Video
{
    partial class DirectoryVideoSourceSetupControl
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button _btnPath;
        private System.Windows.Forms.TextBox _txtPath;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox _txtExtension;
        private System.Windows.Forms.CheckBox _chkRepeat;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.NumericUpDown _numDelay;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.NumericUpDown _numFrameRepeat;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;

        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if( components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            this._btnPath = new System.Windows.Forms.Button();
            this._txtPath = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this._txtExtension = new System.Windows.Forms.TextBox();
            this._chkRepeat = new System.Windows.Forms.CheckBox();
            this.label3 = new System.Windows.Forms.Label();
            this._numDelay = new System.Windows.Forms.NumericUpDown();
            this.label4 = new System.Windows.Forms.Label();
            this._numFrameRepeat = new System.Windows.Forms.NumericUpDown();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this._numDelay)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numFrameRepeat)).BeginInit();
            this.SuspendLayout();
            // 
            // _btnPath
            // 
            this._btnPath.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            this._btnPath.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._btnPath.Location = new System.Drawing.Point(342, 15);
            this._btnPath.Name = "_btnPath";
            this._btnPath.Size = new System.Drawing.Size(66, 23);
            this._btnPath.TabIndex = 15;
            this._btnPath.Text = "%Browse%";
            this._btnPath.UseVisualStyleBackColor = true;
            this._btnPath.Click += new System.EventHandler(this._btnPath_Click);
            // 
            // _txtPath
            // 
            this._txtPath.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this._txtPath.Location = new System.Drawing.Point(6, 17);
            this._txtPath.Name = "_txtPath";
            this._txtPath.ReadOnly = true;
            this._txtPath.Size = new System.Drawing.Size(330, 20);
            this._txtPath.TabIndex = 14;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(65, 13);
            this.label1.TabIndex = 16;
            this.label1.Text = "%Directory%";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(3, 45);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(90, 13);
            this.label2.TabIndex = 17;
            this.label2.Text = "%FileExtensions%";
            // 
            // _txtExtension
            // 
            this._txtExtension.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this._txtExtension.Location = new System.Drawing.Point(143, 42);
            this._txtExtension.Name = "_txtExtension";
            this._txtExtension.Size = new System.Drawing.Size(193, 20);
            this._txtExtension.TabIndex = 18;
            this._txtExtension.TextChanged += new System.EventHandler(this._txtExtension_TextChanged);
            // 
            // _chkRepeat
            // 
            this._chkRepeat.AutoSize = true;
            this._chkRepeat.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._chkRepeat.Location = new System.Drawing.Point(6, 120);
            this._chkRepeat.Name = "_chkRepeat";
            this._chkRepeat.Size = new System.Drawing.Size(105, 18);
            this._chkRepeat.TabIndex = 19;
            this._chkRepeat.Text = "%AutoRepeat%";
            this._chkRepeat.UseVisualStyleBackColor = true;
            this._chkRepeat.CheckedChanged += new System.EventHandler(this._chkRepeat_CheckedChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(3, 70);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(87, 13);
            this.label3.TabIndex = 20;
            this.label3.Text = "%FrameInterval%";
            // 
            // _numDelay
            // 
            this._numDelay.Location = new System.Drawing.Point(143, 68);
            this._numDelay.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this._numDelay.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._numDelay.Name = "_numDelay";
            this._numDelay.Size = new System.Drawing.Size(107, 20);
            this._numDelay.TabIndex = 21;
            this._numDelay.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._numDelay.ValueChanged += new System.EventHandler(this._numDelay_ValueChanged);
            this._numDelay.KeyDown += new System.Windows.Forms.KeyEventHandler(this._numDelay_KeyDown);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(256, 70);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(80, 13);
            this.label4.TabIndex = 22;
            this.label4.Text = "%Milliseconds%";
            // 
            // _numFrameRepeat
            // 
            this._numFrameRepeat.Location = new System.Drawing.Point(143, 94);
            this._numFrameRepeat.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this._numFrameRepeat.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._numFrameRepeat.Name = "_numFrameRepeat";
            this._numFrameRepeat.Size = new System.Drawing.Size(107, 20);
            this._numFrameRepeat.TabIndex = 24;
            this._numFrameRepeat.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._numFrameRepeat.ValueChanged += new System.EventHandler(this._numDelay_ValueChanged);
            this._numFrameRepeat.KeyDown += new System.Windows.Forms.KeyEventHandler(this._numDelay_KeyDown);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(3, 96);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(114, 13);
            this.label5.TabIndex = 23;
            this.label5.Text = "%RepeatEveryFrame%";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(256, 96);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(142, 13);
            this.label6.TabIndex = 25;
            this.label6.Text = "%RepeatEveryFrameTimes%";
            // 
            // DirectoryVideoSourceSetupControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.label6);
            this.Controls.Add(this._numFrameRepeat);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this._numDelay);
            this.Controls.Add(this.label3);
            this.Controls.Add(this._chkRepeat);
            this.Controls.Add(this._txtExtension);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this._btnPath);
            this.Controls.Add(this._txtPath);
            this.Name = "DirectoryVideoSourceSetupControl";
            this.Size = new System.Drawing.Size(411, 141);
            ((System.ComponentModel.ISupportInitialize)(this._numDelay)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numFrameRepeat)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
