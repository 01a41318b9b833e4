using System;
using System.Drawing;
using System.Windows.Forms;
using Dalledor.Imaging;
using Dalledor.Localization;
using Recar2.UI;

namespace Recar2.Algorithms.UI
{
  partial class MotionDetectionSetupControl
  {
    private static LocalizationScope LocalizationScope { get; } = new LocalizationScope("recar2.motion");

    private System.ComponentModel.IContainer components = null;

    private void InitializeComponent()
    {
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.label24 = new System.Windows.Forms.Label();
			this._txtCoefMaxThreshold1 = new Recar2.UI.NumericUpDown();
			this.label23 = new System.Windows.Forms.Label();
			this._txtCoefMinThreshold1 = new Recar2.UI.NumericUpDown();
			this._grpBigGraph = new System.Windows.Forms.GroupBox();
			this._picMotionGraph2 = new System.Windows.Forms.PictureBox();
			this.tabPage2 = new System.Windows.Forms.TabPage();
			this.label22 = new System.Windows.Forms.Label();
			this.label21 = new System.Windows.Forms.Label();
			this.label20 = new System.Windows.Forms.Label();
			this._txtCoefMaxThreshold2 = new Recar2.UI.NumericUpDown();
			this.label19 = new System.Windows.Forms.Label();
			this._txtCoefMinThreshold2 = new Recar2.UI.NumericUpDown();
			System.Windows.Forms.Label label16 = new System.Windows.Forms.Label();
			System.Windows.Forms.Label label18 = new System.Windows.Forms.Label();
			this._txtThresholdAddition = new Recar2.UI.NumericUpDown();
			this._layoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this._grpDiff = new System.Windows.Forms.GroupBox();
			this._imgSpecialPoints = new Dalledor.Imaging.ScrollImage();
			this._grpScoThreshold = new System.Windows.Forms.GroupBox();
			this._imgScoThreshold = new Dalledor.Imaging.ScrollImage();
			this._grpBackground = new System.Windows.Forms.GroupBox();
			this._imgBackground = new Dalledor.Imaging.ScrollImage();
			this._picMotionGraph = new System.Windows.Forms.PictureBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this._imgDiff = new Dalledor.Imaging.ScrollImage();
			this.label15 = new System.Windows.Forms.Label();
			this._numAmotion = new Recar2.UI.NumericUpDown();
			this.label12 = new System.Windows.Forms.Label();
			this.label13 = new System.Windows.Forms.Label();
			this.label11 = new System.Windows.Forms.Label();
			this.label9 = new System.Windows.Forms.Label();
			this.label8 = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this._numInertiaKoef = new Recar2.UI.NumericUpDown();
			this.label4 = new System.Windows.Forms.Label();
			this._txtInertiaFramesCount = new Recar2.UI.NumericUpDown();
			this.label3 = new System.Windows.Forms.Label();
			this._numKM = new Recar2.UI.NumericUpDown();
			this.label2 = new System.Windows.Forms.Label();
			this._numAM = new Recar2.UI.NumericUpDown();
			this._txtHaveMotion = new System.Windows.Forms.Label();
			this.label14 = new System.Windows.Forms.Label();
			this.tabControl1.SuspendLayout();
			this.tabPage1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._txtCoefMaxThreshold1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._txtCoefMinThreshold1)).BeginInit();
			this._grpBigGraph.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._picMotionGraph2)).BeginInit();
			this.tabPage2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._txtCoefMaxThreshold2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._txtCoefMinThreshold2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._txtThresholdAddition)).BeginInit();
			this._layoutPanel.SuspendLayout();
			this._grpDiff.SuspendLayout();
			this._grpScoThreshold.SuspendLayout();
			this._grpBackground.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._picMotionGraph)).BeginInit();
			this.groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._numAmotion)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._numInertiaKoef)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._txtInertiaFramesCount)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._numKM)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._numAM)).BeginInit();
			this.SuspendLayout();
			// 
			// label16
			// 
			label16.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			label16.AutoSize = true;
			label16.Location = new System.Drawing.Point(768, 389);
			label16.Name = "label16";
			label16.Size = new System.Drawing.Size(64, 15);
			label16.TabIndex = 60;
			label16.Text = "%label16%";
			// 
			// label18
			// 
			label18.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			label18.AutoSize = true;
			label18.Location = new System.Drawing.Point(930, 389);
			label18.Name = "label18";
			label18.Size = new System.Drawing.Size(64, 15);
			label18.TabIndex = 61;
			label18.Text = "%label18%";
			// 
			// tabControl1
			// 
			this.tabControl1.Controls.Add(this.tabPage1);
			this.tabControl1.Controls.Add(this.tabPage2);
			this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControl1.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.tabControl1.Location = new System.Drawing.Point(0, 0);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(1000, 694);
			this.tabControl1.TabIndex = 0;
			// 
			// tabPage1
			// 
			this.tabPage1.Controls.Add(this.label24);
			this.tabPage1.Controls.Add(this._txtCoefMaxThreshold1);
			this.tabPage1.Controls.Add(this.label23);
			this.tabPage1.Controls.Add(this._txtCoefMinThreshold1);
			this.tabPage1.Controls.Add(this._grpBigGraph);
			this.tabPage1.Location = new System.Drawing.Point(4, 24);
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.Padding = new System.Windows.Forms.Padding(3, 3, 3, 3);
			this.tabPage1.Size = new System.Drawing.Size(992, 666);
			this.tabPage1.TabIndex = 0;
			this.tabPage1.Text = "%tabPage1%";
			this.tabPage1.UseVisualStyleBackColor = true;
			// 
			// label24
			// 
			this.label24.AutoSize = true;
			this.label24.Location = new System.Drawing.Point(235, 9);
			this.label24.Name = "label24";
			this.label24.Size = new System.Drawing.Size(64, 15);
			this.label24.TabIndex = 66;
			this.label24.Text = "%label24%";
			// 
			// _txtCoefMaxThreshold1
			// 
			this._txtCoefMaxThreshold1.AltBackColor = System.Drawing.Color.Bisque;
			this._txtCoefMaxThreshold1.BackColor = System.Drawing.Color.Empty;
			this._txtCoefMaxThreshold1.DecimalPlaces = 2;
			this._txtCoefMaxThreshold1.DefaultValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
			this._txtCoefMaxThreshold1.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
			this._txtCoefMaxThreshold1.Location = new System.Drawing.Point(348, 6);
			this._txtCoefMaxThreshold1.Maximum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this._txtCoefMaxThreshold1.Name = "_txtCoefMaxThreshold1";
			this._txtCoefMaxThreshold1.Size = new System.Drawing.Size(81, 23);
			this._txtCoefMaxThreshold1.TabIndex = 65;
			this._txtCoefMaxThreshold1.Value = new decimal(new int[] {
            95,
            0,
            0,
            131072});
			this._txtCoefMaxThreshold1.ValueChanged += new System.EventHandler(this._txtCoefMaxThreshold1_ValueChanged);
			// 
			// label23
			// 
			this.label23.AutoSize = true;
			this.label23.Location = new System.Drawing.Point(15, 8);
			this.label23.Name = "label23";
			this.label23.Size = new System.Drawing.Size(64, 15);
			this.label23.TabIndex = 64;
			this.label23.Text = "%label23%";
			// 
			// _txtCoefMinThreshold1
			// 
			this._txtCoefMinThreshold1.AltBackColor = System.Drawing.Color.Bisque;
			this._txtCoefMinThreshold1.BackColor = System.Drawing.Color.Empty;
			this._txtCoefMinThreshold1.DecimalPlaces = 2;
			this._txtCoefMinThreshold1.DefaultValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
			this._txtCoefMinThreshold1.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
			this._txtCoefMinThreshold1.Location = new System.Drawing.Point(127, 5);
			this._txtCoefMinThreshold1.Maximum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this._txtCoefMinThreshold1.Name = "_txtCoefMinThreshold1";
			this._txtCoefMinThreshold1.Size = new System.Drawing.Size(81, 23);
			this._txtCoefMinThreshold1.TabIndex = 63;
			this._txtCoefMinThreshold1.Value = new decimal(new int[] {
            5,
            0,
            0,
            131072});
			this._txtCoefMinThreshold1.ValueChanged += new System.EventHandler(this._txtCoefMinThreshold1_ValueChanged);
			this._txtCoefMinThreshold1.KeyDown += new System.Windows.Forms.KeyEventHandler(this._numCoefMinThreshold_KeyDown);
			// 
			// _grpBigGraph
			// 
			this._grpBigGraph.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._grpBigGraph.Controls.Add(this._picMotionGraph2);
			this._grpBigGraph.Location = new System.Drawing.Point(6, 26);
			this._grpBigGraph.Name = "_grpBigGraph";
			this._grpBigGraph.Size = new System.Drawing.Size(983, 637);
			this._grpBigGraph.TabIndex = 51;
			this._grpBigGraph.TabStop = false;
			this._grpBigGraph.Text = "%_grpBigGraph%";
			// 
			// _picMotionGraph2
			// 
			this._picMotionGraph2.BackColor = System.Drawing.Color.White;
			this._picMotionGraph2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this._picMotionGraph2.Dock = System.Windows.Forms.DockStyle.Fill;
			this._picMotionGraph2.Location = new System.Drawing.Point(3, 19);
			this._picMotionGraph2.Name = "_picMotionGraph2";
			this._picMotionGraph2.Size = new System.Drawing.Size(977, 615);
			this._picMotionGraph2.TabIndex = 12;
			this._picMotionGraph2.TabStop = false;
			// 
			// tabPage2
			// 
			this.tabPage2.Controls.Add(this.label22);
			this.tabPage2.Controls.Add(this.label21);
			this.tabPage2.Controls.Add(this.label20);
			this.tabPage2.Controls.Add(this._txtCoefMaxThreshold2);
			this.tabPage2.Controls.Add(this.label19);
			this.tabPage2.Controls.Add(this._txtCoefMinThreshold2);
			this.tabPage2.Controls.Add(label18);
			this.tabPage2.Controls.Add(label16);
			this.tabPage2.Controls.Add(this._txtThresholdAddition);
			this.tabPage2.Controls.Add(this._layoutPanel);
			this.tabPage2.Controls.Add(this.label15);
			this.tabPage2.Controls.Add(this._numAmotion);
			this.tabPage2.Controls.Add(this.label12);
			this.tabPage2.Controls.Add(this.label13);
			this.tabPage2.Controls.Add(this.label11);
			this.tabPage2.Controls.Add(this.label9);
			this.tabPage2.Controls.Add(this.label8);
			this.tabPage2.Controls.Add(this.label7);
			this.tabPage2.Controls.Add(this.label6);
			this.tabPage2.Controls.Add(this.label5);
			this.tabPage2.Controls.Add(this._numInertiaKoef);
			this.tabPage2.Controls.Add(this.label4);
			this.tabPage2.Controls.Add(this._txtInertiaFramesCount);
			this.tabPage2.Controls.Add(this.label3);
			this.tabPage2.Controls.Add(this._numKM);
			this.tabPage2.Controls.Add(this.label2);
			this.tabPage2.Controls.Add(this._numAM);
			this.tabPage2.Controls.Add(this._txtHaveMotion);
			this.tabPage2.Controls.Add(this.label14);
			this.tabPage2.Location = new System.Drawing.Point(4, 24);
			this.tabPage2.Name = "tabPage2";
			this.tabPage2.Padding = new System.Windows.Forms.Padding(3, 3, 3, 3);
			this.tabPage2.Size = new System.Drawing.Size(992, 666);
			this.tabPage2.TabIndex = 1;
			this.tabPage2.Text = "%tabPage2%";
			this.tabPage2.UseVisualStyleBackColor = true;
			// 
			// label22
			// 
			this.label22.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.label22.Location = new System.Drawing.Point(768, 485);
			this.label22.Name = "label22";
			this.label22.Size = new System.Drawing.Size(218, 35);
			this.label22.TabIndex = 67;
			this.label22.Text = "%label22%";
			// 
			// label21
			// 
			this.label21.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.label21.Location = new System.Drawing.Point(769, 417);
			this.label21.Name = "label21";
			this.label21.Size = new System.Drawing.Size(215, 35);
			this.label21.TabIndex = 66;
			this.label21.Text = "%label21%";
			// 
			// label20
			// 
			this.label20.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.label20.AutoSize = true;
			this.label20.Location = new System.Drawing.Point(862, 524);
			this.label20.Name = "label20";
			this.label20.Size = new System.Drawing.Size(64, 15);
			this.label20.TabIndex = 65;
			this.label20.Text = "%label20%";
			// 
			// _txtCoefMaxThreshold2
			// 
			this._txtCoefMaxThreshold2.AltBackColor = System.Drawing.Color.Bisque;
			this._txtCoefMaxThreshold2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this._txtCoefMaxThreshold2.BackColor = System.Drawing.Color.Empty;
			this._txtCoefMaxThreshold2.DecimalPlaces = 3;
			this._txtCoefMaxThreshold2.DefaultValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
			this._txtCoefMaxThreshold2.Increment = new decimal(new int[] {
            1,
            0,
            0,
            196608});
			this._txtCoefMaxThreshold2.Location = new System.Drawing.Point(771, 520);
			this._txtCoefMaxThreshold2.Maximum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this._txtCoefMaxThreshold2.Name = "_txtCoefMaxThreshold2";
			this._txtCoefMaxThreshold2.Size = new System.Drawing.Size(81, 23);
			this._txtCoefMaxThreshold2.TabIndex = 64;
			this._txtCoefMaxThreshold2.Value = new decimal(new int[] {
            95,
            0,
            0,
            131072});
			this._txtCoefMaxThreshold2.ValueChanged += new System.EventHandler(this._txtCoefMaxThreshold2_ValueChanged);
			this._txtCoefMaxThreshold2.KeyDown += new System.Windows.Forms.KeyEventHandler(this._numCoefMaxThreshold_KeyDown);
			// 
			// label19
			// 
			this.label19.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.label19.AutoSize = true;
			this.label19.Location = new System.Drawing.Point(862, 457);
			this.label19.Name = "label19";
			this.label19.Size = new System.Drawing.Size(64, 15);
			this.label19.TabIndex = 63;
			this.label19.Text = "%label19%";
			// 
			// _txtCoefMinThreshold2
			// 
			this._txtCoefMinThreshold2.AltBackColor = System.Drawing.Color.Bisque;
			this._txtCoefMinThreshold2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this._txtCoefMinThreshold2.BackColor = System.Drawing.Color.Empty;
			this._txtCoefMinThreshold2.DecimalPlaces = 3;
			this._txtCoefMinThreshold2.DefaultValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
			this._txtCoefMinThreshold2.Increment = new decimal(new int[] {
            1,
            0,
            0,
            196608});
			this._txtCoefMinThreshold2.Location = new System.Drawing.Point(771, 455);
			this._txtCoefMinThreshold2.Maximum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this._txtCoefMinThreshold2.Name = "_txtCoefMinThreshold2";
			this._txtCoefMinThreshold2.Size = new System.Drawing.Size(81, 23);
			this._txtCoefMinThreshold2.TabIndex = 62;
			this._txtCoefMinThreshold2.Value = new decimal(new int[] {
            5,
            0,
            0,
            131072});
			this._txtCoefMinThreshold2.ValueChanged += new System.EventHandler(this._txtCoefMinThreshold2_ValueChanged);
			this._txtCoefMinThreshold2.KeyDown += new System.Windows.Forms.KeyEventHandler(this._numCoefMinThreshold_KeyDown);
			// 
			// _txtThresholdAddition
			// 
			this._txtThresholdAddition.AltBackColor = System.Drawing.Color.Bisque;
			this._txtThresholdAddition.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this._txtThresholdAddition.DefaultValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
			this._txtThresholdAddition.Location = new System.Drawing.Point(879, 387);
			this._txtThresholdAddition.Maximum = new decimal(new int[] {
            999,
            0,
            0,
            0});
			this._txtThresholdAddition.Name = "_txtThresholdAddition";
			this._txtThresholdAddition.Size = new System.Drawing.Size(45, 23);
			this._txtThresholdAddition.TabIndex = 59;
			this._txtThresholdAddition.ValueChanged += new System.EventHandler(this._txtThresholdAddition_Changed);
			// 
			// _layoutPanel
			// 
			this._layoutPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._layoutPanel.ColumnCount = 2;
			this._layoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this._layoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this._layoutPanel.Controls.Add(this._grpDiff, 0, 0);
			this._layoutPanel.Controls.Add(this._grpScoThreshold, 1, 0);
			this._layoutPanel.Controls.Add(this._grpBackground, 0, 1);
			this._layoutPanel.Controls.Add(this._picMotionGraph, 0, 2);
			this._layoutPanel.Controls.Add(this.groupBox1, 1, 1);
			this._layoutPanel.Location = new System.Drawing.Point(6, 6);
			this._layoutPanel.Name = "_layoutPanel";
			this._layoutPanel.RowCount = 3;
			this._layoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 30F));
			this._layoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 30F));
			this._layoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 30F));
			this._layoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this._layoutPanel.Size = new System.Drawing.Size(756, 654);
			this._layoutPanel.TabIndex = 58;
			// 
			// _grpDiff
			// 
			this._grpDiff.Controls.Add(this._imgSpecialPoints);
			this._grpDiff.Dock = System.Windows.Forms.DockStyle.Fill;
			this._grpDiff.Location = new System.Drawing.Point(3, 3);
			this._grpDiff.Name = "_grpDiff";
			this._grpDiff.Size = new System.Drawing.Size(372, 212);
			this._grpDiff.TabIndex = 32;
			this._grpDiff.TabStop = false;
			this._grpDiff.Text = "%_grpDiff%";
			// 
			// _imgSpecialPoints
			// 
			this._imgSpecialPoints.CoordsFont = new System.Drawing.Font("Verdana", 8F);
			this._imgSpecialPoints.DefaultMatrixType = Dalledor.Imaging.MatrixType.Matrix;
			this._imgSpecialPoints.Dock = System.Windows.Forms.DockStyle.Fill;
			this._imgSpecialPoints.FastDraw = false;
			this._imgSpecialPoints.FooterFont = new System.Drawing.Font("Courier New", 20F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
			this._imgSpecialPoints.FPSFont = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
			this._imgSpecialPoints.FramePixel = Dalledor.Imaging.FramePixel.Matrix;
			this._imgSpecialPoints.FrameUpdate = false;
			this._imgSpecialPoints.Location = new System.Drawing.Point(3, 19);
			this._imgSpecialPoints.ManualUpdateRendererCache = true;
			this._imgSpecialPoints.MatrixRectPosition = new System.Drawing.Point(0, 0);
			this._imgSpecialPoints.MinimumZoomSize = new System.Drawing.Size(15, 15);
			this._imgSpecialPoints.Name = "_imgSpecialPoints";
			this._imgSpecialPoints.Renderer = Dalledor.Imaging.ImageRenderer.Gdi;
			this._imgSpecialPoints.Scale = 0;
			this._imgSpecialPoints.Size = new System.Drawing.Size(366, 190);
			this._imgSpecialPoints.SizeMode = Dalledor.Imaging.ImageSizeMode.StretchImage;
			this._imgSpecialPoints.TabIndex = 1;
			this._imgSpecialPoints.TextRedraw = false;
			// 
			// _grpScoThreshold
			// 
			this._grpScoThreshold.Controls.Add(this._imgScoThreshold);
			this._grpScoThreshold.Dock = System.Windows.Forms.DockStyle.Fill;
			this._grpScoThreshold.Location = new System.Drawing.Point(381, 3);
			this._grpScoThreshold.Name = "_grpScoThreshold";
			this._grpScoThreshold.Size = new System.Drawing.Size(372, 212);
			this._grpScoThreshold.TabIndex = 34;
			this._grpScoThreshold.TabStop = false;
			this._grpScoThreshold.Text = "%_grpScoThreshold%";
			// 
			// _imgScoThreshold
			// 
			this._imgScoThreshold.CoordsFont = new System.Drawing.Font("Verdana", 8F);
			this._imgScoThreshold.DefaultMatrixType = Dalledor.Imaging.MatrixType.Matrix;
			this._imgScoThreshold.Dock = System.Windows.Forms.DockStyle.Fill;
			this._imgScoThreshold.FastDraw = false;
			this._imgScoThreshold.FooterFont = new System.Drawing.Font("Courier New", 20F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
			this._imgScoThreshold.FPSFont = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
			this._imgScoThreshold.FramePixel = Dalledor.Imaging.FramePixel.Matrix;
			this._imgScoThreshold.FrameUpdate = false;
			this._imgScoThreshold.Location = new System.Drawing.Point(3, 19);
			this._imgScoThreshold.ManualUpdateRendererCache = true;
			this._imgScoThreshold.MatrixRectPosition = new System.Drawing.Point(0, 0);
			this._imgScoThreshold.MinimumZoomSize = new System.Drawing.Size(15, 15);
			this._imgScoThreshold.Name = "_imgScoThreshold";
			this._imgScoThreshold.Renderer = Dalledor.Imaging.ImageRenderer.Gdi;
			this._imgScoThreshold.Scale = 0;
			this._imgScoThreshold.Size = new System.Drawing.Size(366, 190);
			this._imgScoThreshold.SizeMode = Dalledor.Imaging.ImageSizeMode.StretchImage;
			this._imgScoThreshold.TabIndex = 1;
			this._imgScoThreshold.TextRedraw = false;
			// 
			// _grpBackground
			// 
			this._grpBackground.Controls.Add(this._imgBackground);
			this._grpBackground.Dock = System.Windows.Forms.DockStyle.Fill;
			this._grpBackground.Location = new System.Drawing.Point(3, 221);
			this._grpBackground.Name = "_grpBackground";
			this._grpBackground.Size = new System.Drawing.Size(372, 212);
			this._grpBackground.TabIndex = 31;
			this._grpBackground.TabStop = false;
			this._grpBackground.Text = "%_grpBackground%";
			// 
			// _imgBackground
			// 
			this._imgBackground.CoordsFont = new System.Drawing.Font("Verdana", 8F);
			this._imgBackground.DefaultMatrixType = Dalledor.Imaging.MatrixType.Matrix;
			this._imgBackground.Dock = System.Windows.Forms.DockStyle.Fill;
			this._imgBackground.FastDraw = false;
			this._imgBackground.FooterFont = new System.Drawing.Font("Courier New", 20F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
			this._imgBackground.FPSFont = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
			this._imgBackground.FramePixel = Dalledor.Imaging.FramePixel.Matrix;
			this._imgBackground.FrameUpdate = false;
			this._imgBackground.Location = new System.Drawing.Point(3, 19);
			this._imgBackground.ManualUpdateRendererCache = true;
			this._imgBackground.MatrixRectPosition = new System.Drawing.Point(0, 0);
			this._imgBackground.MinimumZoomSize = new System.Drawing.Size(15, 15);
			this._imgBackground.Name = "_imgBackground";
			this._imgBackground.Renderer = Dalledor.Imaging.ImageRenderer.Gdi;
			this._imgBackground.Scale = 0;
			this._imgBackground.Size = new System.Drawing.Size(366, 190);
			this._imgBackground.SizeMode = Dalledor.Imaging.ImageSizeMode.StretchImage;
			this._imgBackground.TabIndex = 1;
			this._imgBackground.TextRedraw = false;
			// 
			// _picMotionGraph
			// 
			this._picMotionGraph.BackColor = System.Drawing.Color.White;
			this._picMotionGraph.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this._layoutPanel.SetColumnSpan(this._picMotionGraph, 2);
			this._picMotionGraph.Dock = System.Windows.Forms.DockStyle.Fill;
			this._picMotionGraph.Location = new System.Drawing.Point(3, 439);
			this._picMotionGraph.Name = "_picMotionGraph";
			this._picMotionGraph.Size = new System.Drawing.Size(750, 212);
			this._picMotionGraph.TabIndex = 12;
			this._picMotionGraph.TabStop = false;
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this._imgDiff);
			this.groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.groupBox1.Location = new System.Drawing.Point(381, 221);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(372, 212);
			this.groupBox1.TabIndex = 35;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "%groupBox1%";
			// 
			// _imgDiff
			// 
			this._imgDiff.CoordsFont = new System.Drawing.Font("Verdana", 8F);
			this._imgDiff.DefaultMatrixType = Dalledor.Imaging.MatrixType.Matrix;
			this._imgDiff.Dock = System.Windows.Forms.DockStyle.Fill;
			this._imgDiff.FastDraw = false;
			this._imgDiff.FooterFont = new System.Drawing.Font("Courier New", 20F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
			this._imgDiff.FPSFont = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
			this._imgDiff.FramePixel = Dalledor.Imaging.FramePixel.Matrix;
			this._imgDiff.FrameUpdate = false;
			this._imgDiff.Location = new System.Drawing.Point(3, 19);
			this._imgDiff.ManualUpdateRendererCache = true;
			this._imgDiff.MatrixRectPosition = new System.Drawing.Point(0, 0);
			this._imgDiff.MinimumZoomSize = new System.Drawing.Size(15, 15);
			this._imgDiff.Name = "_imgDiff";
			this._imgDiff.Renderer = Dalledor.Imaging.ImageRenderer.Gdi;
			this._imgDiff.Scale = 0;
			this._imgDiff.Size = new System.Drawing.Size(366, 190);
			this._imgDiff.SizeMode = Dalledor.Imaging.ImageSizeMode.StretchImage;
			this._imgDiff.TabIndex = 2;
			this._imgDiff.TextRedraw = false;
			// 
			// label15
			// 
			this.label15.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.label15.AutoSize = true;
			this.label15.Location = new System.Drawing.Point(902, 206);
			this.label15.Name = "label15";
			this.label15.Size = new System.Drawing.Size(64, 15);
			this.label15.TabIndex = 57;
			this.label15.Text = "%label15%";
			// 
			// _numAmotion
			// 
			this._numAmotion.AltBackColor = System.Drawing.Color.Bisque;
			this._numAmotion.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this._numAmotion.DecimalPlaces = 2;
			this._numAmotion.DefaultValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
			this._numAmotion.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
			this._numAmotion.Location = new System.Drawing.Point(842, 204);
			this._numAmotion.Name = "_numAmotion";
			this._numAmotion.Size = new System.Drawing.Size(58, 23);
			this._numAmotion.TabIndex = 55;
			this._numAmotion.ValueChanged += new System.EventHandler(this._numAmotion_ValueChanged);
			this._numAmotion.KeyDown += new System.Windows.Forms.KeyEventHandler(this._numAmotion_KeyDown);
			// 
			// label12
			// 
			this.label12.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.label12.AutoSize = true;
			this.label12.Location = new System.Drawing.Point(861, 176);
			this.label12.Name = "label12";
			this.label12.Size = new System.Drawing.Size(64, 15);
			this.label12.TabIndex = 54;
			this.label12.Text = "%label12%";
			// 
			// label13
			// 
			this.label13.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.label13.AutoSize = true;
			this.label13.Location = new System.Drawing.Point(768, 158);
			this.label13.Name = "label13";
			this.label13.Size = new System.Drawing.Size(64, 15);
			this.label13.TabIndex = 53;
			this.label13.Text = "%label13%";
			// 
			// label11
			// 
			this.label11.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.label11.AutoSize = true;
			this.label11.Location = new System.Drawing.Point(861, 83);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(64, 15);
			this.label11.TabIndex = 51;
			this.label11.Text = "%label11%";
			// 
			// label9
			// 
			this.label9.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.label9.AutoSize = true;
			this.label9.Location = new System.Drawing.Point(861, 122);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(58, 15);
			this.label9.TabIndex = 49;
			this.label9.Text = "%label9%";
			// 
			// label8
			// 
			this.label8.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.label8.AutoSize = true;
			this.label8.Location = new System.Drawing.Point(861, 300);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(58, 15);
			this.label8.TabIndex = 48;
			this.label8.Text = "%label8%";
			// 
			// label7
			// 
			this.label7.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.label7.AutoSize = true;
			this.label7.Location = new System.Drawing.Point(861, 254);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(58, 15);
			this.label7.TabIndex = 47;
			this.label7.Text = "%label7%";
			// 
			// label6
			// 
			this.label6.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.label6.Location = new System.Drawing.Point(768, 326);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(218, 52);
			this.label6.TabIndex = 46;
			this.label6.Text = "%label6%";
			// 
			// label5
			// 
			this.label5.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(768, 282);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(58, 15);
			this.label5.TabIndex = 45;
			this.label5.Text = "%label5%";
			// 
			// _numInertiaKoef
			// 
			this._numInertiaKoef.AltBackColor = System.Drawing.Color.Bisque;
			this._numInertiaKoef.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this._numInertiaKoef.DecimalPlaces = 2;
			this._numInertiaKoef.DefaultValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
			this._numInertiaKoef.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
			this._numInertiaKoef.Location = new System.Drawing.Point(771, 300);
			this._numInertiaKoef.Name = "_numInertiaKoef";
			this._numInertiaKoef.Size = new System.Drawing.Size(81, 23);
			this._numInertiaKoef.TabIndex = 44;
			this._numInertiaKoef.ValueChanged += new System.EventHandler(this._numInertiaKoef_ValueChanged);
			this._numInertiaKoef.KeyDown += new System.Windows.Forms.KeyEventHandler(this._numInertiaKoef_KeyDown);
			// 
			// label4
			// 
			this.label4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(768, 234);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(58, 15);
			this.label4.TabIndex = 43;
			this.label4.Text = "%label4%";
			// 
			// _txtInertiaFramesCount
			// 
			this._txtInertiaFramesCount.AltBackColor = System.Drawing.Color.Bisque;
			this._txtInertiaFramesCount.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this._txtInertiaFramesCount.DefaultValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
			this._txtInertiaFramesCount.Location = new System.Drawing.Point(771, 252);
			this._txtInertiaFramesCount.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
			this._txtInertiaFramesCount.Name = "_txtInertiaFramesCount";
			this._txtInertiaFramesCount.Size = new System.Drawing.Size(81, 23);
			this._txtInertiaFramesCount.TabIndex = 42;
			this._txtInertiaFramesCount.ValueChanged += new System.EventHandler(this._numInertiaFramesCount_ValueChanged);
			this._txtInertiaFramesCount.KeyDown += new System.Windows.Forms.KeyEventHandler(this._numInertiaFramesCount_KeyDown);
			// 
			// label3
			// 
			this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(768, 65);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(58, 15);
			this.label3.TabIndex = 41;
			this.label3.Text = "%label3%";
			// 
			// _numKM
			// 
			this._numKM.AltBackColor = System.Drawing.Color.Bisque;
			this._numKM.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this._numKM.DefaultValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
			this._numKM.Location = new System.Drawing.Point(771, 81);
			this._numKM.Maximum = new decimal(new int[] {
            10000000,
            0,
            0,
            0});
			this._numKM.Name = "_numKM";
			this._numKM.Size = new System.Drawing.Size(81, 23);
			this._numKM.TabIndex = 40;
			this._numKM.ValueChanged += new System.EventHandler(this._numKM_ValueChanged);
			this._numKM.KeyDown += new System.Windows.Forms.KeyEventHandler(this._numKM_KeyDown);
			// 
			// label2
			// 
			this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(768, 104);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(58, 15);
			this.label2.TabIndex = 39;
			this.label2.Text = "%label2%";
			// 
			// _numAM
			// 
			this._numAM.AltBackColor = System.Drawing.Color.Bisque;
			this._numAM.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this._numAM.DecimalPlaces = 2;
			this._numAM.DefaultValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
			this._numAM.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
			this._numAM.Location = new System.Drawing.Point(771, 120);
			this._numAM.Name = "_numAM";
			this._numAM.Size = new System.Drawing.Size(81, 23);
			this._numAM.TabIndex = 38;
			this._numAM.ValueChanged += new System.EventHandler(this._numAM_ValueChanged);
			this._numAM.KeyDown += new System.Windows.Forms.KeyEventHandler(this._numAM_KeyDown);
			// 
			// _txtHaveMotion
			// 
			this._txtHaveMotion.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this._txtHaveMotion.BackColor = System.Drawing.Color.OrangeRed;
			this._txtHaveMotion.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this._txtHaveMotion.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this._txtHaveMotion.ForeColor = System.Drawing.SystemColors.ControlLightLight;
			this._txtHaveMotion.Location = new System.Drawing.Point(770, 9);
			this._txtHaveMotion.Name = "_txtHaveMotion";
			this._txtHaveMotion.Size = new System.Drawing.Size(216, 46);
			this._txtHaveMotion.TabIndex = 34;
			this._txtHaveMotion.Text = "%_txtHaveMotion%";
			this._txtHaveMotion.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// label14
			// 
			this.label14.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.label14.AutoSize = true;
			this.label14.Location = new System.Drawing.Point(768, 206);
			this.label14.Name = "label14";
			this.label14.Size = new System.Drawing.Size(64, 15);
			this.label14.TabIndex = 56;
			this.label14.Text = "%label14%";
			// 
			// MotionDetectionSetupControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackColor = System.Drawing.SystemColors.Window;
			this.Controls.Add(this.tabControl1);
			this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.Name = "MotionDetectionSetupControl";
			this.Size = new System.Drawing.Size(1000, 694);
			this.tabControl1.ResumeLayout(false);
			this.tabPage1.ResumeLayout(false);
			this.tabPage1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._txtCoefMaxThreshold1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._txtCoefMinThreshold1)).EndInit();
			this._grpBigGraph.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._picMotionGraph2)).EndInit();
			this.tabPage2.ResumeLayout(false);
			this.tabPage2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._txtCoefMaxThreshold2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._txtCoefMinThreshold2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._txtThresholdAddition)).EndInit();
			this._layoutPanel.ResumeLayout(false);
			this._grpDiff.ResumeLayout(false);
			this._grpScoThreshold.ResumeLayout(false);
			this._grpBackground.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._picMotionGraph)).EndInit();
			this.groupBox1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._numAmotion)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._numInertiaKoef)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._txtInertiaFramesCount)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._numKM)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._numAM)).EndInit();
			this.ResumeLayout(false);
    }

    private TabControl tabControl1;
    private TabPage tabPage1;
    private GroupBox _grpBigGraph;
    private PictureBox _picMotionGraph2;
    private TabPage tabPage2;
    private Label label15;
    private Label label14;
    private Recar2.UI.NumericUpDown _numAmotion;
    private Label label12;
    private Label label13;
    private Label label11;
    private Label label9;
    private Label label8;
    private Label label7;
    private Label label6;
    private Label label5;
    private Recar2.UI.NumericUpDown _numInertiaKoef;
    private Label label4;
    private Recar2.UI.NumericUpDown _txtInertiaFramesCount;
    private Label label3;
    private Recar2.UI.NumericUpDown _numKM;
    private Label label2;
    private Recar2.UI.NumericUpDown _numAM;
    private Label _txtHaveMotion;
    private PictureBox _picMotionGraph;
    private GroupBox _grpDiff;
    private ScrollImage _imgSpecialPoints;
    private GroupBox _grpBackground;
    private ScrollImage _imgBackground;
    private TableLayoutPanel _layoutPanel;
    private Recar2.UI.NumericUpDown _txtThresholdAddition;
    private GroupBox _grpScoThreshold;
    private ScrollImage _imgScoThreshold;
    private GroupBox groupBox1;
    private ScrollImage _imgDiff;
    private Recar2.UI.NumericUpDown _txtCoefMinThreshold2;
    private Label label19;
    private Label label20;
    private Recar2.UI.NumericUpDown _txtCoefMaxThreshold2;
    private Label label22;
    private Label label21;
    private Recar2.UI.NumericUpDown _txtCoefMinThreshold1;
    private Label label23;
    private Recar2.UI.NumericUpDown _txtCoefMaxThreshold1;
    private Label label24;
	}
}
