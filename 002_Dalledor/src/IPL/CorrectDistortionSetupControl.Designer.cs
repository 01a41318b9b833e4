namespace Dalledor.IPL {
    using System;
    using System.Windows.Forms;
    using Dalledor.Imaging;
using Dalledor.Localization.WinForms;

partial class CorrectDistortionSetupControl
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
            this.components = new System.ComponentModel.Container();
            this._txtCenterY = new System.Windows.Forms.NumericUpDown();
            this._txtCenterX = new System.Windows.Forms.NumericUpDown();
            this._txtK2 = new System.Windows.Forms.NumericUpDown();
            this._txtK1 = new System.Windows.Forms.NumericUpDown();
            this._txtSdvigY = new System.Windows.Forms.NumericUpDown();
            this._txtSdvigX = new System.Windows.Forms.NumericUpDown();
            this._txtSkosY = new System.Windows.Forms.NumericUpDown();
            this._txtSkosX = new System.Windows.Forms.NumericUpDown();
            this._txtMagnifyY = new System.Windows.Forms.NumericUpDown();
            this._txtMagnifyX = new System.Windows.Forms.NumericUpDown();
            this._chkResize = new System.Windows.Forms.CheckBox();
            this._txtResizeHeight = new System.Windows.Forms.NumericUpDown();
            this._txtResizeWidth = new System.Windows.Forms.NumericUpDown();
            this._txtCutTop = new System.Windows.Forms.NumericUpDown();
            this._txtCutBottom = new System.Windows.Forms.NumericUpDown();
            this._txtCutRight = new System.Windows.Forms.NumericUpDown();
            this._txtCutLeft = new System.Windows.Forms.NumericUpDown();
            this._txtAngle = new System.Windows.Forms.NumericUpDown();
            this._chkActive = new System.Windows.Forms.CheckBox();
            this._image = new Dalledor.Imaging.Image();
            this._ctxImagePreview = new System.Windows.Forms.ContextMenuStrip(this.components);
            this._txtMatrixSize = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this._radSource = new System.Windows.Forms.RadioButton();
            this._radPreview = new System.Windows.Forms.RadioButton();
            this.panel2 = new System.Windows.Forms.Panel();
            this.label20 = new System.Windows.Forms.Label();
            this.label31 = new System.Windows.Forms.Label();
            this.label30 = new System.Windows.Forms.Label();
            this._txtSourceMatrixSize = new System.Windows.Forms.Label();
            this.panel3 = new System.Windows.Forms.Panel();
            this.label21 = new System.Windows.Forms.Label();
            this.panel4 = new System.Windows.Forms.Panel();
            this.label22 = new System.Windows.Forms.Label();
            this.panel5 = new System.Windows.Forms.Panel();
            this.label23 = new System.Windows.Forms.Label();
            this.panel6 = new System.Windows.Forms.Panel();
            this.label24 = new System.Windows.Forms.Label();
            this.panel7 = new System.Windows.Forms.Panel();
            this.label25 = new System.Windows.Forms.Label();
            this.panel8 = new System.Windows.Forms.Panel();
            this.label26 = new System.Windows.Forms.Label();
            this.panel9 = new System.Windows.Forms.Panel();
            this.label27 = new System.Windows.Forms.Label();
            this.panel11 = new System.Windows.Forms.Panel();
            this.label29 = new System.Windows.Forms.Label();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            System.Windows.Forms.Label label2 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label1 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label11 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label12 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label9 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label10 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label7 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label8 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label5 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label6 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label3 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label4 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label13 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label14 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label17 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label18 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label15 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label16 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this._txtCenterY)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._txtCenterX)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._txtK2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._txtK1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._txtSdvigY)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._txtSdvigX)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._txtSkosY)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._txtSkosX)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._txtMagnifyY)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._txtMagnifyX)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._txtResizeHeight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._txtResizeWidth)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._txtCutTop)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._txtCutBottom)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._txtCutRight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._txtCutLeft)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._txtAngle)).BeginInit();
            this._ctxImagePreview.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel4.SuspendLayout();
            this.panel5.SuspendLayout();
            this.panel6.SuspendLayout();
            this.panel7.SuspendLayout();
            this.panel8.SuspendLayout();
            this.panel9.SuspendLayout();
            this.panel11.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(105, 22);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(58, 15);
            label2.TabIndex = 36;
            label2.Text = "%label2%";
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(3, 22);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(58, 15);
            label1.TabIndex = 35;
            label1.Text = "%label1%";
            // 
            // label11
            // 
            label11.AutoSize = true;
            label11.Location = new System.Drawing.Point(93, 21);
            label11.Name = "label11";
            label11.Size = new System.Drawing.Size(64, 15);
            label11.TabIndex = 21;
            label11.Text = "%label11%";
            // 
            // label12
            // 
            label12.AutoSize = true;
            label12.Location = new System.Drawing.Point(4, 21);
            label12.Name = "label12";
            label12.Size = new System.Drawing.Size(64, 15);
            label12.TabIndex = 19;
            label12.Text = "%label12%";
            // 
            // label9
            // 
            label9.AutoSize = true;
            label9.Location = new System.Drawing.Point(92, 21);
            label9.Name = "label9";
            label9.Size = new System.Drawing.Size(58, 15);
            label9.TabIndex = 21;
            label9.Text = "%label9%";
            // 
            // label10
            // 
            label10.AutoSize = true;
            label10.Location = new System.Drawing.Point(3, 21);
            label10.Name = "label10";
            label10.Size = new System.Drawing.Size(64, 15);
            label10.TabIndex = 19;
            label10.Text = "%label10%";
            // 
            // label7
            // 
            label7.AutoSize = true;
            label7.Location = new System.Drawing.Point(93, 21);
            label7.Name = "label7";
            label7.Size = new System.Drawing.Size(58, 15);
            label7.TabIndex = 21;
            label7.Text = "%label7%";
            // 
            // label8
            // 
            label8.AutoSize = true;
            label8.Location = new System.Drawing.Point(3, 21);
            label8.Name = "label8";
            label8.Size = new System.Drawing.Size(58, 15);
            label8.TabIndex = 19;
            label8.Text = "%label8%";
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.Location = new System.Drawing.Point(93, 21);
            label5.Name = "label5";
            label5.Size = new System.Drawing.Size(58, 15);
            label5.TabIndex = 21;
            label5.Text = "%label5%";
            // 
            // label6
            // 
            label6.AutoSize = true;
            label6.Location = new System.Drawing.Point(3, 21);
            label6.Name = "label6";
            label6.Size = new System.Drawing.Size(58, 15);
            label6.TabIndex = 19;
            label6.Text = "%label6%";
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new System.Drawing.Point(92, 21);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(58, 15);
            label3.TabIndex = 21;
            label3.Text = "%label3%";
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Location = new System.Drawing.Point(3, 21);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(58, 15);
            label4.TabIndex = 19;
            label4.Text = "%label4%";
            // 
            // label13
            // 
            label13.AutoSize = true;
            label13.Location = new System.Drawing.Point(3, 47);
            label13.Name = "label13";
            label13.Size = new System.Drawing.Size(64, 15);
            label13.TabIndex = 21;
            label13.Text = "%label13%";
            // 
            // label14
            // 
            label14.AutoSize = true;
            label14.Location = new System.Drawing.Point(3, 22);
            label14.Name = "label14";
            label14.Size = new System.Drawing.Size(64, 15);
            label14.TabIndex = 19;
            label14.Text = "%label14%";
            // 
            // label17
            // 
            label17.AutoSize = true;
            label17.Location = new System.Drawing.Point(106, 47);
            label17.Name = "label17";
            label17.Size = new System.Drawing.Size(64, 15);
            label17.TabIndex = 25;
            label17.Text = "%label17%";
            // 
            // label18
            // 
            label18.AutoSize = true;
            label18.Location = new System.Drawing.Point(3, 47);
            label18.Name = "label18";
            label18.Size = new System.Drawing.Size(64, 15);
            label18.TabIndex = 24;
            label18.Text = "%label18%";
            // 
            // label15
            // 
            label15.AutoSize = true;
            label15.Location = new System.Drawing.Point(106, 21);
            label15.Name = "label15";
            label15.Size = new System.Drawing.Size(64, 15);
            label15.TabIndex = 21;
            label15.Text = "%label15%";
            // 
            // label16
            // 
            label16.AutoSize = true;
            label16.Location = new System.Drawing.Point(3, 21);
            label16.Name = "label16";
            label16.Size = new System.Drawing.Size(64, 15);
            label16.TabIndex = 19;
            label16.Text = "%label16%";
            // 
            // _txtCenterY
            // 
            this._txtCenterY.Location = new System.Drawing.Point(124, 19);
            this._txtCenterY.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this._txtCenterY.Name = "_txtCenterY";
            this._txtCenterY.Size = new System.Drawing.Size(50, 23);
            this._txtCenterY.TabIndex = 1;
            this._txtCenterY.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this._txtCenterY.Value = new decimal(new int[] {
            200,
            0,
            0,
            0});
            this._txtCenterY.ValueChanged += new System.EventHandler(this.ValueChanged);
            this._txtCenterY.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            // 
            // _txtCenterX
            // 
            this._txtCenterX.Location = new System.Drawing.Point(35, 19);
            this._txtCenterX.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this._txtCenterX.Name = "_txtCenterX";
            this._txtCenterX.Size = new System.Drawing.Size(50, 23);
            this._txtCenterX.TabIndex = 0;
            this._txtCenterX.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this._txtCenterX.Value = new decimal(new int[] {
            380,
            0,
            0,
            0});
            this._txtCenterX.ValueChanged += new System.EventHandler(this.ValueChanged);
            this._txtCenterX.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            // 
            // _txtK2
            // 
            this._txtK2.DecimalPlaces = 1;
            this._txtK2.Increment = new decimal(new int[] {
            5,
            0,
            0,
            65536});
            this._txtK2.Location = new System.Drawing.Point(124, 19);
            this._txtK2.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this._txtK2.Minimum = new decimal(new int[] {
            1000,
            0,
            0,
            -2147483648});
            this._txtK2.Name = "_txtK2";
            this._txtK2.Size = new System.Drawing.Size(50, 23);
            this._txtK2.TabIndex = 1;
            this._txtK2.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this._txtK2.Value = new decimal(new int[] {
            15,
            0,
            0,
            65536});
            this._txtK2.ValueChanged += new System.EventHandler(this.ValueChanged);
            this._txtK2.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            // 
            // _txtK1
            // 
            this._txtK1.DecimalPlaces = 1;
            this._txtK1.Increment = new decimal(new int[] {
            5,
            0,
            0,
            65536});
            this._txtK1.Location = new System.Drawing.Point(35, 19);
            this._txtK1.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this._txtK1.Minimum = new decimal(new int[] {
            1000,
            0,
            0,
            -2147483648});
            this._txtK1.Name = "_txtK1";
            this._txtK1.Size = new System.Drawing.Size(50, 23);
            this._txtK1.TabIndex = 0;
            this._txtK1.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this._txtK1.Value = new decimal(new int[] {
            15,
            0,
            0,
            65536});
            this._txtK1.ValueChanged += new System.EventHandler(this.ValueChanged);
            this._txtK1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            // 
            // _txtSdvigY
            // 
            this._txtSdvigY.Location = new System.Drawing.Point(124, 19);
            this._txtSdvigY.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this._txtSdvigY.Minimum = new decimal(new int[] {
            1000,
            0,
            0,
            -2147483648});
            this._txtSdvigY.Name = "_txtSdvigY";
            this._txtSdvigY.Size = new System.Drawing.Size(50, 23);
            this._txtSdvigY.TabIndex = 1;
            this._txtSdvigY.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this._txtSdvigY.Value = new decimal(new int[] {
            200,
            0,
            0,
            0});
            this._txtSdvigY.ValueChanged += new System.EventHandler(this.ValueChanged);
            this._txtSdvigY.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            // 
            // _txtSdvigX
            // 
            this._txtSdvigX.Location = new System.Drawing.Point(35, 19);
            this._txtSdvigX.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this._txtSdvigX.Minimum = new decimal(new int[] {
            1000,
            0,
            0,
            -2147483648});
            this._txtSdvigX.Name = "_txtSdvigX";
            this._txtSdvigX.Size = new System.Drawing.Size(50, 23);
            this._txtSdvigX.TabIndex = 0;
            this._txtSdvigX.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this._txtSdvigX.ValueChanged += new System.EventHandler(this.ValueChanged);
            this._txtSdvigX.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            // 
            // _txtSkosY
            // 
            this._txtSkosY.DecimalPlaces = 1;
            this._txtSkosY.Increment = new decimal(new int[] {
            5,
            0,
            0,
            65536});
            this._txtSkosY.Location = new System.Drawing.Point(124, 19);
            this._txtSkosY.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this._txtSkosY.Minimum = new decimal(new int[] {
            1000,
            0,
            0,
            -2147483648});
            this._txtSkosY.Name = "_txtSkosY";
            this._txtSkosY.Size = new System.Drawing.Size(50, 23);
            this._txtSkosY.TabIndex = 1;
            this._txtSkosY.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this._txtSkosY.ThousandsSeparator = true;
            this._txtSkosY.Value = new decimal(new int[] {
            15,
            0,
            0,
            65536});
            this._txtSkosY.ValueChanged += new System.EventHandler(this.ValueChanged);
            this._txtSkosY.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            // 
            // _txtSkosX
            // 
            this._txtSkosX.DecimalPlaces = 1;
            this._txtSkosX.Increment = new decimal(new int[] {
            5,
            0,
            0,
            65536});
            this._txtSkosX.Location = new System.Drawing.Point(35, 19);
            this._txtSkosX.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this._txtSkosX.Minimum = new decimal(new int[] {
            1000,
            0,
            0,
            -2147483648});
            this._txtSkosX.Name = "_txtSkosX";
            this._txtSkosX.Size = new System.Drawing.Size(50, 23);
            this._txtSkosX.TabIndex = 0;
            this._txtSkosX.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this._txtSkosX.Value = new decimal(new int[] {
            15,
            0,
            0,
            65536});
            this._txtSkosX.ValueChanged += new System.EventHandler(this.ValueChanged);
            this._txtSkosX.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            // 
            // _txtMagnifyY
            // 
            this._txtMagnifyY.DecimalPlaces = 2;
            this._txtMagnifyY.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this._txtMagnifyY.Location = new System.Drawing.Point(123, 19);
            this._txtMagnifyY.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this._txtMagnifyY.Name = "_txtMagnifyY";
            this._txtMagnifyY.Size = new System.Drawing.Size(50, 23);
            this._txtMagnifyY.TabIndex = 1;
            this._txtMagnifyY.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this._txtMagnifyY.Value = new decimal(new int[] {
            153,
            0,
            0,
            131072});
            this._txtMagnifyY.ValueChanged += new System.EventHandler(this.ValueChanged);
            this._txtMagnifyY.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            // 
            // _txtMagnifyX
            // 
            this._txtMagnifyX.DecimalPlaces = 2;
            this._txtMagnifyX.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this._txtMagnifyX.Location = new System.Drawing.Point(34, 19);
            this._txtMagnifyX.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this._txtMagnifyX.Name = "_txtMagnifyX";
            this._txtMagnifyX.Size = new System.Drawing.Size(50, 23);
            this._txtMagnifyX.TabIndex = 0;
            this._txtMagnifyX.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this._txtMagnifyX.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._txtMagnifyX.ValueChanged += new System.EventHandler(this.ValueChanged);
            this._txtMagnifyX.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            // 
            // _chkResize
            // 
            this._chkResize.AutoSize = true;
            this._chkResize.BackColor = System.Drawing.SystemColors.Info;
            this._chkResize.Location = new System.Drawing.Point(3, 1);
            this._chkResize.Name = "_chkResize";
            this._chkResize.Size = new System.Drawing.Size(15, 14);
            this._chkResize.TabIndex = 38;
            this._chkResize.UseVisualStyleBackColor = false;
            this._chkResize.CheckedChanged += new System.EventHandler(this._Resize_CheckedChanged);
            // 
            // _txtResizeHeight
            // 
            this._txtResizeHeight.Enabled = false;
            this._txtResizeHeight.Location = new System.Drawing.Point(68, 45);
            this._txtResizeHeight.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this._txtResizeHeight.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._txtResizeHeight.Name = "_txtResizeHeight";
            this._txtResizeHeight.Size = new System.Drawing.Size(50, 23);
            this._txtResizeHeight.TabIndex = 1;
            this._txtResizeHeight.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this._txtResizeHeight.Value = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this._txtResizeHeight.ValueChanged += new System.EventHandler(this.ValueChanged);
            this._txtResizeHeight.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            // 
            // _txtResizeWidth
            // 
            this._txtResizeWidth.Enabled = false;
            this._txtResizeWidth.Location = new System.Drawing.Point(68, 19);
            this._txtResizeWidth.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this._txtResizeWidth.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._txtResizeWidth.Name = "_txtResizeWidth";
            this._txtResizeWidth.Size = new System.Drawing.Size(50, 23);
            this._txtResizeWidth.TabIndex = 0;
            this._txtResizeWidth.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this._txtResizeWidth.Value = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this._txtResizeWidth.ValueChanged += new System.EventHandler(this.ValueChanged);
            this._txtResizeWidth.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            // 
            // _txtCutTop
            // 
            this._txtCutTop.Location = new System.Drawing.Point(157, 45);
            this._txtCutTop.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this._txtCutTop.Name = "_txtCutTop";
            this._txtCutTop.Size = new System.Drawing.Size(50, 23);
            this._txtCutTop.TabIndex = 23;
            this._txtCutTop.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this._txtCutTop.ValueChanged += new System.EventHandler(this.ValueChanged);
            this._txtCutTop.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            // 
            // _txtCutBottom
            // 
            this._txtCutBottom.Location = new System.Drawing.Point(50, 45);
            this._txtCutBottom.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this._txtCutBottom.Name = "_txtCutBottom";
            this._txtCutBottom.Size = new System.Drawing.Size(50, 23);
            this._txtCutBottom.TabIndex = 22;
            this._txtCutBottom.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this._txtCutBottom.ValueChanged += new System.EventHandler(this.ValueChanged);
            this._txtCutBottom.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            // 
            // _txtCutRight
            // 
            this._txtCutRight.Location = new System.Drawing.Point(157, 19);
            this._txtCutRight.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this._txtCutRight.Name = "_txtCutRight";
            this._txtCutRight.Size = new System.Drawing.Size(50, 23);
            this._txtCutRight.TabIndex = 1;
            this._txtCutRight.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this._txtCutRight.ValueChanged += new System.EventHandler(this.ValueChanged);
            this._txtCutRight.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            // 
            // _txtCutLeft
            // 
            this._txtCutLeft.Location = new System.Drawing.Point(50, 19);
            this._txtCutLeft.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this._txtCutLeft.Name = "_txtCutLeft";
            this._txtCutLeft.Size = new System.Drawing.Size(50, 23);
            this._txtCutLeft.TabIndex = 0;
            this._txtCutLeft.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this._txtCutLeft.ValueChanged += new System.EventHandler(this.ValueChanged);
            this._txtCutLeft.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            // 
            // _txtAngle
            // 
            this._txtAngle.DecimalPlaces = 1;
            this._txtAngle.Increment = new decimal(new int[] {
            5,
            0,
            0,
            65536});
            this._txtAngle.Location = new System.Drawing.Point(44, 19);
            this._txtAngle.Maximum = new decimal(new int[] {
            180,
            0,
            0,
            0});
            this._txtAngle.Minimum = new decimal(new int[] {
            180,
            0,
            0,
            -2147483648});
            this._txtAngle.Name = "_txtAngle";
            this._txtAngle.Size = new System.Drawing.Size(55, 23);
            this._txtAngle.TabIndex = 1;
            this._txtAngle.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this._txtAngle.Value = new decimal(new int[] {
            1565,
            0,
            0,
            65536});
            this._txtAngle.ValueChanged += new System.EventHandler(this.ValueChanged);
            this._txtAngle.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            // 
            // _chkActive
            // 
            this._chkActive.AutoSize = true;
            this._chkActive.Location = new System.Drawing.Point(6, 19);
            this._chkActive.Name = "_chkActive";
            this._chkActive.Size = new System.Drawing.Size(103, 19);
            this._chkActive.TabIndex = 0;
            this._chkActive.Text = "%_chkActive%";
            this._chkActive.UseVisualStyleBackColor = true;
            this._chkActive.CheckedChanged += new System.EventHandler(this._chkActive_CheckedChanged);
            // 
            // _image
            // 
            this._image.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._image.ContextMenuStrip = this._ctxImagePreview;
            this._image.DoubleBuffer = true;
            this._image.FastDraw = false;
            this._image.FooterFont = new System.Drawing.Font("Courier New", 20F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this._image.Location = new System.Drawing.Point(0, 16);
            this._image.Name = "_image";
            this._image.Size = new System.Drawing.Size(384, 288);
            this._image.SizeMode = Dalledor.Imaging.ImageSizeMode.CenterImageTakeUnusedSpace;
            this._image.TabIndex = 37;
            // 
            // _ctxImagePreview
            // 
            this._ctxImagePreview.Name = "_ctxImagePreview";
            this._ctxImagePreview.Size = new System.Drawing.Size(192, 26);
            // 
            // _txtMatrixSize
            // 
            this._txtMatrixSize.AutoSize = true;
            this._txtMatrixSize.Location = new System.Drawing.Point(62, 62);
            this._txtMatrixSize.Name = "_txtMatrixSize";
            this._txtMatrixSize.Size = new System.Drawing.Size(98, 15);
            this._txtMatrixSize.TabIndex = 0;
            this._txtMatrixSize.Text = "%_txtMatrixSize%";
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.BackColor = System.Drawing.SystemColors.Info;
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this._image);
            this.panel1.Controls.Add(this._radSource);
            this.panel1.Controls.Add(this._radPreview);
            this.panel1.Location = new System.Drawing.Point(3, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(386, 306);
            this.panel1.TabIndex = 38;
            // 
            // _radSource
            // 
            this._radSource.AutoSize = true;
            this._radSource.BackColor = System.Drawing.SystemColors.Info;
            this._radSource.ForeColor = System.Drawing.SystemColors.InfoText;
            this._radSource.Location = new System.Drawing.Point(200, -1);
            this._radSource.Name = "_radSource";
            this._radSource.Size = new System.Drawing.Size(103, 19);
            this._radSource.TabIndex = 38;
            this._radSource.Text = "%_radSource%";
            this._radSource.UseVisualStyleBackColor = false;
            // 
            // _radPreview
            // 
            this._radPreview.AutoSize = true;
            this._radPreview.BackColor = System.Drawing.SystemColors.Info;
            this._radPreview.Checked = true;
            this._radPreview.ForeColor = System.Drawing.SystemColors.InfoText;
            this._radPreview.Location = new System.Drawing.Point(3, -1);
            this._radPreview.Name = "_radPreview";
            this._radPreview.Size = new System.Drawing.Size(108, 19);
            this._radPreview.TabIndex = 38;
            this._radPreview.TabStop = true;
            this._radPreview.Text = "%_radPreview%";
            this._radPreview.UseVisualStyleBackColor = false;
            // 
            // panel2
            // 
            this.panel2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.panel2.BackColor = System.Drawing.SystemColors.Window;
            this.panel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel2.Controls.Add(this.label20);
            this.panel2.Controls.Add(this._chkActive);
            this.panel2.Controls.Add(this.label31);
            this.panel2.Controls.Add(this.label30);
            this.panel2.Controls.Add(this._txtSourceMatrixSize);
            this.panel2.Controls.Add(this._txtMatrixSize);
            this.panel2.Location = new System.Drawing.Point(395, 3);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(180, 84);
            this.panel2.TabIndex = 39;
            // 
            // label20
            // 
            this.label20.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label20.BackColor = System.Drawing.SystemColors.Info;
            this.label20.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label20.ForeColor = System.Drawing.SystemColors.InfoText;
            this.label20.Location = new System.Drawing.Point(-2, -1);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(181, 17);
            this.label20.TabIndex = 1;
            this.label20.Text = "%label20%";
            this.label20.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label31
            // 
            this.label31.AutoSize = true;
            this.label31.Location = new System.Drawing.Point(3, 62);
            this.label31.Name = "label31";
            this.label31.Size = new System.Drawing.Size(64, 15);
            this.label31.TabIndex = 0;
            this.label31.Text = "%label31%";
            // 
            // label30
            // 
            this.label30.AutoSize = true;
            this.label30.Location = new System.Drawing.Point(3, 41);
            this.label30.Name = "label30";
            this.label30.Size = new System.Drawing.Size(64, 15);
            this.label30.TabIndex = 0;
            this.label30.Text = "%label30%";
            // 
            // _txtSourceMatrixSize
            // 
            this._txtSourceMatrixSize.AutoSize = true;
            this._txtSourceMatrixSize.Location = new System.Drawing.Point(62, 41);
            this._txtSourceMatrixSize.Name = "_txtSourceMatrixSize";
            this._txtSourceMatrixSize.Size = new System.Drawing.Size(134, 15);
            this._txtSourceMatrixSize.TabIndex = 0;
            this._txtSourceMatrixSize.Text = "%_txtSourceMatrixSize%";
            // 
            // panel3
            // 
            this.panel3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.panel3.BackColor = System.Drawing.SystemColors.Window;
            this.panel3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel3.Controls.Add(this._txtMagnifyY);
            this.panel3.Controls.Add(this.label21);
            this.panel3.Controls.Add(this._txtMagnifyX);
            this.panel3.Controls.Add(label3);
            this.panel3.Controls.Add(label4);
            this.panel3.Location = new System.Drawing.Point(395, 143);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(180, 44);
            this.panel3.TabIndex = 39;
            // 
            // label21
            // 
            this.label21.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label21.BackColor = System.Drawing.SystemColors.Info;
            this.label21.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label21.ForeColor = System.Drawing.SystemColors.InfoText;
            this.label21.Location = new System.Drawing.Point(-2, -1);
            this.label21.Name = "label21";
            this.label21.Size = new System.Drawing.Size(181, 17);
            this.label21.TabIndex = 1;
            this.label21.Text = "%label21%";
            this.label21.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panel4
            // 
            this.panel4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.panel4.BackColor = System.Drawing.SystemColors.Window;
            this.panel4.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel4.Controls.Add(this._txtSkosY);
            this.panel4.Controls.Add(this.label22);
            this.panel4.Controls.Add(this._txtSkosX);
            this.panel4.Controls.Add(label5);
            this.panel4.Controls.Add(label6);
            this.panel4.Location = new System.Drawing.Point(395, 193);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(180, 44);
            this.panel4.TabIndex = 39;
            // 
            // label22
            // 
            this.label22.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label22.BackColor = System.Drawing.SystemColors.Info;
            this.label22.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label22.ForeColor = System.Drawing.SystemColors.InfoText;
            this.label22.Location = new System.Drawing.Point(-2, -1);
            this.label22.Name = "label22";
            this.label22.Size = new System.Drawing.Size(181, 17);
            this.label22.TabIndex = 1;
            this.label22.Text = "%label22%";
            this.label22.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panel5
            // 
            this.panel5.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.panel5.BackColor = System.Drawing.SystemColors.Window;
            this.panel5.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel5.Controls.Add(this._txtSdvigY);
            this.panel5.Controls.Add(this.label23);
            this.panel5.Controls.Add(this._txtSdvigX);
            this.panel5.Controls.Add(label7);
            this.panel5.Controls.Add(label8);
            this.panel5.Location = new System.Drawing.Point(395, 243);
            this.panel5.Name = "panel5";
            this.panel5.Size = new System.Drawing.Size(180, 44);
            this.panel5.TabIndex = 39;
            // 
            // label23
            // 
            this.label23.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label23.BackColor = System.Drawing.SystemColors.Info;
            this.label23.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label23.ForeColor = System.Drawing.SystemColors.InfoText;
            this.label23.Location = new System.Drawing.Point(-2, -1);
            this.label23.Name = "label23";
            this.label23.Size = new System.Drawing.Size(181, 17);
            this.label23.TabIndex = 1;
            this.label23.Text = "%label23%";
            this.label23.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panel6
            // 
            this.panel6.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.panel6.BackColor = System.Drawing.SystemColors.Window;
            this.panel6.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel6.Controls.Add(this._txtK2);
            this.panel6.Controls.Add(this.label24);
            this.panel6.Controls.Add(this._txtK1);
            this.panel6.Controls.Add(label9);
            this.panel6.Controls.Add(label10);
            this.panel6.Location = new System.Drawing.Point(395, 293);
            this.panel6.Name = "panel6";
            this.panel6.Size = new System.Drawing.Size(180, 44);
            this.panel6.TabIndex = 39;
            // 
            // label24
            // 
            this.label24.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label24.BackColor = System.Drawing.SystemColors.Info;
            this.label24.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label24.ForeColor = System.Drawing.SystemColors.InfoText;
            this.label24.Location = new System.Drawing.Point(-2, -1);
            this.label24.Name = "label24";
            this.label24.Size = new System.Drawing.Size(181, 17);
            this.label24.TabIndex = 1;
            this.label24.Text = "%label24%";
            this.label24.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panel7
            // 
            this.panel7.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.panel7.BackColor = System.Drawing.SystemColors.Window;
            this.panel7.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel7.Controls.Add(this._txtCenterY);
            this.panel7.Controls.Add(this._txtCenterX);
            this.panel7.Controls.Add(this.label25);
            this.panel7.Controls.Add(label11);
            this.panel7.Controls.Add(label12);
            this.panel7.Location = new System.Drawing.Point(395, 343);
            this.panel7.Name = "panel7";
            this.panel7.Size = new System.Drawing.Size(180, 44);
            this.panel7.TabIndex = 39;
            // 
            // label25
            // 
            this.label25.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label25.BackColor = System.Drawing.SystemColors.Info;
            this.label25.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label25.ForeColor = System.Drawing.SystemColors.InfoText;
            this.label25.Location = new System.Drawing.Point(-2, -1);
            this.label25.Name = "label25";
            this.label25.Size = new System.Drawing.Size(181, 17);
            this.label25.TabIndex = 1;
            this.label25.Text = "%label25%";
            this.label25.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panel8
            // 
            this.panel8.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.panel8.BackColor = System.Drawing.SystemColors.Window;
            this.panel8.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel8.Controls.Add(this.label26);
            this.panel8.Controls.Add(this._txtAngle);
            this.panel8.Controls.Add(label2);
            this.panel8.Controls.Add(label1);
            this.panel8.Location = new System.Drawing.Point(395, 93);
            this.panel8.Name = "panel8";
            this.panel8.Size = new System.Drawing.Size(180, 44);
            this.panel8.TabIndex = 39;
            // 
            // label26
            // 
            this.label26.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label26.BackColor = System.Drawing.SystemColors.Info;
            this.label26.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label26.ForeColor = System.Drawing.SystemColors.InfoText;
            this.label26.Location = new System.Drawing.Point(-2, -1);
            this.label26.Name = "label26";
            this.label26.Size = new System.Drawing.Size(181, 17);
            this.label26.TabIndex = 1;
            this.label26.Text = "%label26%";
            this.label26.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panel9
            // 
            this.panel9.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel9.BackColor = System.Drawing.SystemColors.Window;
            this.panel9.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel9.Controls.Add(this._txtResizeHeight);
            this.panel9.Controls.Add(this._txtResizeWidth);
            this.panel9.Controls.Add(this._chkResize);
            this.panel9.Controls.Add(label13);
            this.panel9.Controls.Add(this.label27);
            this.panel9.Controls.Add(label14);
            this.panel9.Location = new System.Drawing.Point(0, 0);
            this.panel9.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.panel9.Name = "panel9";
            this.panel9.Size = new System.Drawing.Size(151, 72);
            this.panel9.TabIndex = 39;
            // 
            // label27
            // 
            this.label27.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label27.BackColor = System.Drawing.SystemColors.Info;
            this.label27.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label27.ForeColor = System.Drawing.SystemColors.InfoText;
            this.label27.Location = new System.Drawing.Point(-2, -1);
            this.label27.Name = "label27";
            this.label27.Size = new System.Drawing.Size(152, 17);
            this.label27.TabIndex = 1;
            this.label27.Text = "%label27%";
            this.label27.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panel11
            // 
            this.panel11.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel11.BackColor = System.Drawing.SystemColors.Window;
            this.panel11.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel11.Controls.Add(this._txtCutTop);
            this.panel11.Controls.Add(this.label29);
            this.panel11.Controls.Add(this._txtCutBottom);
            this.panel11.Controls.Add(this._txtCutLeft);
            this.panel11.Controls.Add(label17);
            this.panel11.Controls.Add(label16);
            this.panel11.Controls.Add(label18);
            this.panel11.Controls.Add(label15);
            this.panel11.Controls.Add(this._txtCutRight);
            this.panel11.Location = new System.Drawing.Point(157, 0);
            this.panel11.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.panel11.Name = "panel11";
            this.panel11.Size = new System.Drawing.Size(229, 72);
            this.panel11.TabIndex = 39;
            // 
            // label29
            // 
            this.label29.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label29.BackColor = System.Drawing.SystemColors.Info;
            this.label29.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label29.ForeColor = System.Drawing.SystemColors.InfoText;
            this.label29.Location = new System.Drawing.Point(-2, -1);
            this.label29.Name = "label29";
            this.label29.Size = new System.Drawing.Size(230, 17);
            this.label29.TabIndex = 1;
            this.label29.Text = "%label29%";
            this.label29.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 40F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 60F));
            this.tableLayoutPanel1.Controls.Add(this.panel9, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.panel11, 1, 0);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(3, 315);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(386, 72);
            this.tableLayoutPanel1.TabIndex = 40;
            // 
            // CorrectDistortionSetupControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.panel8);
            this.Controls.Add(this.panel7);
            this.Controls.Add(this.panel6);
            this.Controls.Add(this.panel5);
            this.Controls.Add(this.panel4);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.MinimumSize = new System.Drawing.Size(578, 391);
            this.Name = "CorrectDistortionSetupControl";
            this.Text = "%CorrectDistortionSetupControl%";
            this.Size = new System.Drawing.Size(578, 391);
            ((System.ComponentModel.ISupportInitialize)(this._txtCenterY)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._txtCenterX)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._txtK2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._txtK1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._txtSdvigY)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._txtSdvigX)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._txtSkosY)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._txtSkosX)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._txtMagnifyY)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._txtMagnifyX)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._txtResizeHeight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._txtResizeWidth)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._txtCutTop)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._txtCutBottom)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._txtCutRight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._txtCutLeft)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._txtAngle)).EndInit();
            this._ctxImagePreview.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.panel4.ResumeLayout(false);
            this.panel4.PerformLayout();
            this.panel5.ResumeLayout(false);
            this.panel5.PerformLayout();
            this.panel6.ResumeLayout(false);
            this.panel6.PerformLayout();
            this.panel7.ResumeLayout(false);
            this.panel7.PerformLayout();
            this.panel8.ResumeLayout(false);
            this.panel8.PerformLayout();
            this.panel9.ResumeLayout(false);
            this.panel9.PerformLayout();
            this.panel11.ResumeLayout(false);
            this.panel11.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);

    }

    #endregion

    private System.Windows.Forms.NumericUpDown _txtAngle;
    private System.Windows.Forms.NumericUpDown _txtCenterY;
    private System.Windows.Forms.NumericUpDown _txtCenterX;
    private System.Windows.Forms.NumericUpDown _txtK2;
    private System.Windows.Forms.NumericUpDown _txtK1;
    private System.Windows.Forms.NumericUpDown _txtSdvigY;
    private System.Windows.Forms.NumericUpDown _txtSdvigX;
    private System.Windows.Forms.NumericUpDown _txtSkosY;
    private System.Windows.Forms.NumericUpDown _txtSkosX;
    private System.Windows.Forms.NumericUpDown _txtMagnifyY;
    private System.Windows.Forms.NumericUpDown _txtMagnifyX;
    private System.Windows.Forms.CheckBox _chkActive;
    private Dalledor.Imaging.Image _image;
    private Label _txtMatrixSize;
    private NumericUpDown _txtResizeHeight;
    private NumericUpDown _txtResizeWidth;
    private NumericUpDown _txtCutTop;
    private NumericUpDown _txtCutBottom;
    private NumericUpDown _txtCutRight;
    private NumericUpDown _txtCutLeft;
    private CheckBox _chkResize;
    private Panel panel1;
    private Panel panel2;
    private Label label20;
    private Panel panel3;
    private Label label21;
    private Panel panel4;
    private Label label22;
    private Panel panel5;
    private Label label23;
    private Panel panel6;
    private Label label24;
    private Panel panel7;
    private Label label25;
    private Panel panel8;
    private Label label26;
    private Panel panel9;
    private Label label27;
    private Panel panel11;
    private Label label29;
    private Label label31;
    private Label label30;
    private Label _txtSourceMatrixSize;
    private TableLayoutPanel tableLayoutPanel1;
    private RadioButton _radPreview;
    private RadioButton _radSource;
    private ContextMenuStrip _ctxImagePreview;
}
}
