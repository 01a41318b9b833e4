namespace Recar2.Controls
{
	partial class MotionDetectionSetup
	{
		/// <summary> 
		/// Обязательная переменная конструктора.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		#region Код, автоматически созданный конструктором компонентов

		/// <summary> 
		/// Требуемый метод для поддержки конструктора — не изменяйте 
		/// содержимое этого метода с помощью редактора кода.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			System.Windows.Forms.Label label10;
			System.Windows.Forms.Label _lblCoefMaxThreshold;
			System.Windows.Forms.Label label1;
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MotionDetectionSetup));
			this._btnDetail = new System.Windows.Forms.Button();
			this._txtCoefMaxThreshold = new Recar2.UI.NumericUpDown();
			this._picMotionGraph = new System.Windows.Forms.PictureBox();
			this._trkCoefMaxThreshold = new System.Windows.Forms.TrackBar();
			this.label9 = new System.Windows.Forms.Label();
			this._cmbMotionDetectMethod = new System.Windows.Forms.ComboBox();
			this._help = new System.Windows.Forms.HelpProvider();
			this._trkCoefMinThreshold = new System.Windows.Forms.TrackBar();
			this._timerMotionGraph = new System.Windows.Forms.Timer(this.components);
			this._tooltip = new System.Windows.Forms.ToolTip(this.components);
			this._txtCoefMinThreshold = new Recar2.UI.NumericUpDown();
			label10 = new System.Windows.Forms.Label();
			_lblCoefMaxThreshold = new System.Windows.Forms.Label();
			label1 = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this._txtCoefMaxThreshold)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._picMotionGraph)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._trkCoefMaxThreshold)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._trkCoefMinThreshold)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._txtCoefMinThreshold)).BeginInit();
			this.SuspendLayout();
			// 
			// label10
			// 
			label10.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			label10.AutoSize = true;
			label10.Location = new System.Drawing.Point(10, 262);
			label10.Name = "label1";
			label10.Size = new System.Drawing.Size(58, 15);
			label10.TabIndex = 14;
			label10.Text = "%label1%";
			// 
			// _lblCoefMaxThreshold
			// 
			_lblCoefMaxThreshold.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			_lblCoefMaxThreshold.AutoSize = true;
			_lblCoefMaxThreshold.Location = new System.Drawing.Point(10, 245);
			_lblCoefMaxThreshold.Name = "label2";
			_lblCoefMaxThreshold.Size = new System.Drawing.Size(58, 15);
			_lblCoefMaxThreshold.TabIndex = 17;
			_lblCoefMaxThreshold.Text = "%label2%";
			// 
			// label1
			// 
			label1.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			label1.AutoSize = true;
			label1.Location = new System.Drawing.Point(10, 307);
			label1.Name = "label3";
			label1.Size = new System.Drawing.Size(58, 15);
			label1.TabIndex = 18;
			label1.Text = "%label3%";
			// 
			// _btnDetail
			// 
			this._btnDetail.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this._btnDetail.Location = new System.Drawing.Point(294, 359);
			this._btnDetail.Name = "_btnDetail";
			this._btnDetail.Size = new System.Drawing.Size(32, 32);
			this._btnDetail.TabIndex = 4;
			this._btnDetail.Text = "EX";
			this._btnDetail.UseVisualStyleBackColor = true;
			this._btnDetail.Click += new System.EventHandler(this._btnDetail_Click);
			// 
			// _txtCoefMaxThreshold
			// 
			this._txtCoefMaxThreshold.AltBackColor = System.Drawing.Color.Bisque;
			this._txtCoefMaxThreshold.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this._txtCoefMaxThreshold.BackColor = System.Drawing.Color.Empty;
			this._txtCoefMaxThreshold.DecimalPlaces = 2;
			this._txtCoefMaxThreshold.DefaultValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
			this._txtCoefMaxThreshold.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
			this._txtCoefMaxThreshold.Location = new System.Drawing.Point(253, 321);
			this._txtCoefMaxThreshold.Maximum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this._txtCoefMaxThreshold.Name = "_txtCoefMaxThreshold";
			this._txtCoefMaxThreshold.Size = new System.Drawing.Size(73, 23);
			this._txtCoefMaxThreshold.TabIndex = 3;
			this._txtCoefMaxThreshold.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this._txtCoefMaxThreshold.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this._txtCoefMaxThreshold.ValueChanged += new System.EventHandler(this._txtCoefThreshold_ValueChanged);
			// 
			// _picMotionGraph
			// 
			this._picMotionGraph.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._picMotionGraph.BackColor = System.Drawing.Color.White;
			this._picMotionGraph.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this._help.SetHelpString(this._picMotionGraph, "График интенсивности движения. Синим цветом обозначены кадры, на которых при устан" +
        "овленном пороге фиксируется движение; красная линия - установленный порог.");
			this._picMotionGraph.Location = new System.Drawing.Point(0, 0);
			this._picMotionGraph.Name = "_picMotionGraph";
			this._help.SetShowHelp(this._picMotionGraph, true);
			this._picMotionGraph.Size = new System.Drawing.Size(326, 242);
			this._picMotionGraph.TabIndex = 11;
			this._picMotionGraph.TabStop = false;
			// 
			// _trkCoefMaxThreshold
			// 
			this._trkCoefMaxThreshold.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._help.SetHelpString(this._trkCoefMaxThreshold, resources.GetString("_trkCoefMaxThreshold.HelpString"));
			this._trkCoefMaxThreshold.Location = new System.Drawing.Point(2, 321);
			this._trkCoefMaxThreshold.Maximum = 1000;
			this._trkCoefMaxThreshold.Name = "_trkCoefMaxThreshold";
			this._help.SetShowHelp(this._trkCoefMaxThreshold, true);
			this._trkCoefMaxThreshold.Size = new System.Drawing.Size(245, 45);
			this._trkCoefMaxThreshold.TabIndex = 2;
			this._trkCoefMaxThreshold.TickFrequency = 50;
			this._trkCoefMaxThreshold.Value = 50;
			this._trkCoefMaxThreshold.Scroll += new System.EventHandler(this._trkCoefThreahold_ValueChanged);
			this._trkCoefMaxThreshold.ValueChanged += new System.EventHandler(this._trkCoefThreahold_ValueChanged);
			// 
			// label9
			// 
			this.label9.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.label9.AutoSize = true;
			this.label9.Location = new System.Drawing.Point(5, 370);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(58, 15);
			this.label9.TabIndex = 13;
			this.label9.Text = "%label9%";
			// 
			// _cmbMotionDetectMethod
			// 
			this._cmbMotionDetectMethod.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._cmbMotionDetectMethod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._cmbMotionDetectMethod.FormattingEnabled = true;
			this._cmbMotionDetectMethod.Location = new System.Drawing.Point(149, 367);
			this._cmbMotionDetectMethod.Name = "_cmbMotionDetectMethod";
			this._cmbMotionDetectMethod.Size = new System.Drawing.Size(139, 23);
			this._cmbMotionDetectMethod.TabIndex = 5;
			this._cmbMotionDetectMethod.SelectedIndexChanged += new System.EventHandler(this._cmbMotionDetectMethod_SelectedIndexChanged);
			// 
			// _trkCoefMinThreshold
			// 
			this._trkCoefMinThreshold.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._help.SetHelpString(this._trkCoefMinThreshold, resources.GetString("_trkCoefMinThreshold.HelpString"));
			this._trkCoefMinThreshold.Location = new System.Drawing.Point(2, 276);
			this._trkCoefMinThreshold.Maximum = 1000;
			this._trkCoefMinThreshold.Name = "_trkCoefMinThreshold";
			this._help.SetShowHelp(this._trkCoefMinThreshold, true);
			this._trkCoefMinThreshold.Size = new System.Drawing.Size(245, 45);
			this._trkCoefMinThreshold.TabIndex = 0;
			this._trkCoefMinThreshold.TickFrequency = 50;
			this._trkCoefMinThreshold.Value = 50;
			this._trkCoefMinThreshold.Scroll += new System.EventHandler(this._trkCoefThreahold_ValueChanged);
			this._trkCoefMinThreshold.ValueChanged += new System.EventHandler(this._trkCoefThreahold_ValueChanged);
			// 
			// _txtCoefMinThreshold
			// 
			this._txtCoefMinThreshold.AltBackColor = System.Drawing.Color.Bisque;
			this._txtCoefMinThreshold.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this._txtCoefMinThreshold.BackColor = System.Drawing.Color.Empty;
			this._txtCoefMinThreshold.DecimalPlaces = 2;
			this._txtCoefMinThreshold.DefaultValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
			this._txtCoefMinThreshold.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
			this._txtCoefMinThreshold.Location = new System.Drawing.Point(253, 276);
			this._txtCoefMinThreshold.Maximum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this._txtCoefMinThreshold.Name = "_txtCoefMinThreshold";
			this._txtCoefMinThreshold.Size = new System.Drawing.Size(73, 23);
			this._txtCoefMinThreshold.TabIndex = 1;
			this._txtCoefMinThreshold.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this._txtCoefMinThreshold.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this._txtCoefMinThreshold.ValueChanged += new System.EventHandler(this._txtCoefThreshold_ValueChanged);
			// 
			// MotionDetectionSetup
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.Controls.Add(label1);
			this.Controls.Add(_lblCoefMaxThreshold);
			this.Controls.Add(this._txtCoefMinThreshold);
			this.Controls.Add(label10);
			this.Controls.Add(this._btnDetail);
			this.Controls.Add(this._txtCoefMaxThreshold);
			this.Controls.Add(this._picMotionGraph);
			this.Controls.Add(this.label9);
			this.Controls.Add(this._cmbMotionDetectMethod);
			this.Controls.Add(this._trkCoefMaxThreshold);
			this.Controls.Add(this._trkCoefMinThreshold);
			this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.Name = "MotionDetectionSetup";
			this.Size = new System.Drawing.Size(326, 392);
			((System.ComponentModel.ISupportInitialize)(this._txtCoefMaxThreshold)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._picMotionGraph)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._trkCoefMaxThreshold)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._trkCoefMinThreshold)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._txtCoefMinThreshold)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

        }

		#endregion

		private System.Windows.Forms.HelpProvider _help;
		private System.Windows.Forms.Timer _timerMotionGraph;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.ComboBox _cmbMotionDetectMethod;
		private System.Windows.Forms.ToolTip _tooltip;
		private System.Windows.Forms.TrackBar _trkCoefMaxThreshold;
		private System.Windows.Forms.PictureBox _picMotionGraph;
		private Recar2.UI.NumericUpDown _txtCoefMaxThreshold;
		private System.Windows.Forms.Button _btnDetail;
		private Recar2.UI.NumericUpDown _txtCoefMinThreshold;
		private System.Windows.Forms.TrackBar _trkCoefMinThreshold;
	}
}
