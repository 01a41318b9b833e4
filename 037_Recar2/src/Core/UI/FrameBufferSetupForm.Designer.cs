namespace Recar2.Core.UI
{
    partial class FrameBufferSetupForm
    {
        /// <summary>
        ///   Требуется переменная конструктора.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        ///   Очистить все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Код, автоматически созданный конструктором форм Windows

        /// <summary>
        ///   Требуемый метод для поддержки конструктора; не изменяйте 
        ///   содержимое этого метода с помощью редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.Label label1;
            System.Windows.Forms.Label label2;
            System.Windows.Forms.Label label3;
            System.Windows.Forms.Panel separator;
            this._txtFrameCount = new Recar2.UI.NumericUpDown();
            this._txtDutyRatio = new Recar2.UI.NumericUpDown();
            this._btnCancel = new System.Windows.Forms.Button();
            this._btnOK = new System.Windows.Forms.Button();
            this._btnSetDefaults = new System.Windows.Forms.Button();
            this._pnlContent = new System.Windows.Forms.Panel();
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            label1 = new System.Windows.Forms.Label();
            label2 = new System.Windows.Forms.Label();
            label3 = new System.Windows.Forms.Label();
            separator = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this._txtFrameCount)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._txtDutyRatio)).BeginInit();
            this._pnlContent.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(6, 9);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(58, 15);
            label1.TabIndex = 2;
            label1.Text = "%label1%";
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(6, 38);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(58, 15);
            label2.TabIndex = 3;
            label2.Text = "%label2%";
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new System.Drawing.Point(192, 38);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(58, 15);
            label3.TabIndex = 4;
            label3.Text = "%label3%";
            // 
            // separator
            // 
            separator.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            separator.BackColor = System.Drawing.SystemColors.ControlLight;
            separator.Location = new System.Drawing.Point(0, 68);
            separator.Name = "_separator";
            separator.Size = new System.Drawing.Size(310, 1);
            separator.TabIndex = 6;
            // 
            // _txtFrameCount
            // 
            this._txtFrameCount.AltBackColor = System.Drawing.Color.Bisque;
            this._txtFrameCount.BackColor = System.Drawing.Color.Empty;
            this._txtFrameCount.DefaultValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this._txtFrameCount.Increment = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this._txtFrameCount.Location = new System.Drawing.Point(128, 7);
            this._txtFrameCount.Maximum = new decimal(new int[] {
            99,
            0,
            0,
            0});
            this._txtFrameCount.Name = "_txtFrameCount";
            this._txtFrameCount.Size = new System.Drawing.Size(63, 23);
            this._txtFrameCount.TabIndex = 1;
            this._txtFrameCount.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this._txtFrameCount.Value = new decimal(new int[] {
            99,
            0,
            0,
            0});
            // 
            // _txtDutyRatio
            // 
            this._txtDutyRatio.AltBackColor = System.Drawing.Color.Bisque;
            this._txtDutyRatio.BackColor = System.Drawing.Color.Empty;
            this._txtDutyRatio.DefaultValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this._txtDutyRatio.Location = new System.Drawing.Point(128, 36);
            this._txtDutyRatio.Maximum = new decimal(new int[] {
            99,
            0,
            0,
            0});
            this._txtDutyRatio.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._txtDutyRatio.Name = "_txtDutyRatio";
            this._txtDutyRatio.Size = new System.Drawing.Size(63, 23);
            this._txtDutyRatio.TabIndex = 2;
            this._txtDutyRatio.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this._txtDutyRatio.Value = new decimal(new int[] {
            99,
            0,
            0,
            0});
            // 
            // _btnCancel
            // 
            this._btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._btnCancel.Location = new System.Drawing.Point(228, 77);
            this._btnCancel.Name = "_btnCancel";
            this._btnCancel.Size = new System.Drawing.Size(75, 23);
            this._btnCancel.TabIndex = 5;
            this._btnCancel.Text = "%Cancel%";
            this._btnCancel.UseVisualStyleBackColor = true;
            // 
            // _btnOK
            // 
            this._btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._btnOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._btnOK.Location = new System.Drawing.Point(147, 77);
            this._btnOK.Name = "_btnOK";
            this._btnOK.Size = new System.Drawing.Size(75, 23);
            this._btnOK.TabIndex = 4;
            this._btnOK.Text = "%OK%";
            this._btnOK.UseVisualStyleBackColor = true;
            this._btnOK.Click += new System.EventHandler(this._btnOK_Click);
            // 
            // _btnSetDefaults
            // 
            this._btnSetDefaults.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._btnSetDefaults.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._btnSetDefaults.Location = new System.Drawing.Point(7, 77);
            this._btnSetDefaults.Name = "_btnSetDefaults";
            this._btnSetDefaults.Size = new System.Drawing.Size(100, 23);
            this._btnSetDefaults.TabIndex = 3;
            this._btnSetDefaults.Text = "%SetDefaults%";
            this._btnSetDefaults.UseVisualStyleBackColor = true;
            this._btnSetDefaults.Click += new System.EventHandler(this._btnSetDefaults_Click);
            // 
            // _pnlContent
            // 
            this._pnlContent.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._pnlContent.BackColor = System.Drawing.SystemColors.Window;
            this._pnlContent.Controls.Add(label1);
            this._pnlContent.Controls.Add(this._txtFrameCount);
            this._pnlContent.Controls.Add(this._txtDutyRatio);
            this._pnlContent.Controls.Add(label2);
            this._pnlContent.Controls.Add(label3);
            this._pnlContent.Location = new System.Drawing.Point(0, 0);
            this._pnlContent.Name = "_pnlContent";
            this._pnlContent.Size = new System.Drawing.Size(310, 68);
            this._pnlContent.TabIndex = 0;
            // 
            // FrameBufferSetupForm
            // 
            this.AcceptButton = this._btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this._btnCancel;
            this.ClientSize = new System.Drawing.Size(310, 108);
            this.Controls.Add(this._pnlContent);
            this.Controls.Add(separator);
            this.Controls.Add(this._btnSetDefaults);
            this.Controls.Add(this._btnOK);
            this.Controls.Add(this._btnCancel);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrameBufferSetupForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "%FrameBufferSetup%";
            ((System.ComponentModel.ISupportInitialize)(this._txtFrameCount)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._txtDutyRatio)).EndInit();
            this._pnlContent.ResumeLayout(false);
            this._pnlContent.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
        private Recar2.UI.NumericUpDown _txtFrameCount;
        private Recar2.UI.NumericUpDown _txtDutyRatio;
        private System.Windows.Forms.Button _btnCancel;
        private System.Windows.Forms.Button _btnOK;
        private System.Windows.Forms.Button _btnSetDefaults;
        private System.Windows.Forms.Panel _pnlContent;
        private System.Windows.Forms.ToolTip _toolTip;
    }
}
