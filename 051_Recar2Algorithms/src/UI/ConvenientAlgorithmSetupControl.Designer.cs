using System.Drawing;
using System.Windows.Forms;


using Recar2.UI;

namespace Recar2.Algorithms.UI;

public sealed partial class ConvenientAlgorithmSetupControl
{
    private Dalledor.Widgets.WidgetHostControl _imageHost;
    private Recar2.UI.CheckBox _chkUseNativeRes;
    private Recar2.UI.CheckBox _chkKeepAspectRatio;
    private Recar2.UI.CheckBox _chkIsProcessAllMatrixes;
    private Recar2.UI.NumericUpDown _txtRealZone1Width;
    private Recar2.UI.NumericUpDown _txtRealZone2Height;
    private Recar2.UI.NumericUpDown _txtRealZone1Height;
    private Recar2.UI.NumericUpDown _txtRealZone2Width;
    private System.Windows.Forms.Label _lblMatrixesCount;
    private Recar2.UI.NumericUpDown _txtMatrixesCount;
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.ToolTip _toolTip;
    private GroupBox _grpPlateSize;
    private System.Windows.Forms.Label _txtRealZone1Pixels;
    private System.Windows.Forms.Label _txtRealZone2Pixels;
    private GroupBox _grpRecognition;
    private Recar2.UI.CheckBox _chkIsSuspendMainProcessing;
    private Recar2.UI.CheckBox _chkIsProcessing;
    private Dalledor.Widgets.WidgetHostControl _realZone1ImageHost;
    private Dalledor.Widgets.WidgetHostControl _realZone2ImageHost;
    private ImageSourceSelectorControl _imageSourceSelector;
    private Panel _pnlImageSourceSetupControlHost;
    private GroupBox _grpImageSource;
    private System.Windows.Forms.Label _lblMinimal;
    private System.Windows.Forms.Label _lblMaximal;
    private TableLayoutPanel _tblLayout;
    private Panel _pnlImage;

    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        this._imageHost = new Dalledor.Widgets.WidgetHostControl();
        this._lblMaximal = new System.Windows.Forms.Label();
        this._lblMinimal = new System.Windows.Forms.Label();
        this._txtRealZone1Pixels = new System.Windows.Forms.Label();
        this._txtRealZone2Pixels = new System.Windows.Forms.Label();
        this._grpPlateSize = new GroupBox();
        this._chkUseNativeRes = new Recar2.UI.CheckBox();
        this._realZone2ImageHost = new Dalledor.Widgets.WidgetHostControl();
        this._realZone1ImageHost = new Dalledor.Widgets.WidgetHostControl();
        this._txtRealZone2Height = new Recar2.UI.NumericUpDown();
        this._txtRealZone2Width = new Recar2.UI.NumericUpDown();
        this._txtRealZone1Height = new Recar2.UI.NumericUpDown();
        this._txtRealZone1Width = new Recar2.UI.NumericUpDown();
        System.Windows.Forms.Label label3 = new System.Windows.Forms.Label();
        System.Windows.Forms.Label label4 = new System.Windows.Forms.Label();
        System.Windows.Forms.Label label2 = new System.Windows.Forms.Label();
        System.Windows.Forms.Label label1 = new System.Windows.Forms.Label();
        this._chkKeepAspectRatio = new Recar2.UI.CheckBox();
        this._chkIsProcessAllMatrixes = new Recar2.UI.CheckBox();
        this._lblMatrixesCount = new System.Windows.Forms.Label();
        this._txtMatrixesCount = new Recar2.UI.NumericUpDown();
        this._toolTip = new System.Windows.Forms.ToolTip(this.components);
        this._grpRecognition = new GroupBox();
        this._chkIsProcessing = new Recar2.UI.CheckBox();
        this._chkIsSuspendMainProcessing = new Recar2.UI.CheckBox();
        this._pnlImageSourceSetupControlHost = new Panel();
        this._grpImageSource = new GroupBox();
        this._imageSourceSelector = new ImageSourceSelectorControl();
        this._tblLayout = new TableLayoutPanel();
        this._pnlImage = new Panel();
        this._grpPlateSize.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this._txtRealZone2Height)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this._txtRealZone2Width)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this._txtRealZone1Height)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this._txtRealZone1Width)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this._txtMatrixesCount)).BeginInit();
        this._grpRecognition.SuspendLayout();
        this._grpImageSource.SuspendLayout();
        this._tblLayout.SuspendLayout();
        this._pnlImage.SuspendLayout();
        this.SuspendLayout();
        // 
        // label3
        // 
        label3.AutoSize = true;
        label3.Location = new System.Drawing.Point(8, 151);
        label3.Name = "label3";
        label3.Size = new System.Drawing.Size(51, 13);
        label3.TabIndex = 13;
        label3.Text = "%label3%";
        // 
        // label4
        // 
        label4.AutoSize = true;
        label4.Location = new System.Drawing.Point(8, 122);
        label4.Name = "label4";
        label4.Size = new System.Drawing.Size(51, 13);
        label4.TabIndex = 12;
        label4.Text = "%label4%";
        // 
        // label2
        // 
        label2.AutoSize = true;
        label2.Location = new System.Drawing.Point(8, 74);
        label2.Name = "label2";
        label2.Size = new System.Drawing.Size(51, 13);
        label2.TabIndex = 9;
        label2.Text = "%label2%";
        // 
        // label1
        // 
        label1.AutoSize = true;
        label1.Location = new System.Drawing.Point(8, 45);
        label1.Name = "label1";
        label1.Size = new System.Drawing.Size(51, 13);
        label1.TabIndex = 8;
        label1.Text = "%label1%";
        // 
        // _imageHost
        // 
        this._imageHost.Dock = System.Windows.Forms.DockStyle.Fill;
        this._imageHost.Location = new System.Drawing.Point(0, 0);
        this._imageHost.Margin = new Padding(0, 0, 0, 3);
        this._imageHost.Name = "_imageHost";
        this._imageHost.Size = new System.Drawing.Size(768, 342);
        this._imageHost.TabIndex = 2;
        // 
        // _lblMaximal
        // 
        this._lblMaximal.AutoSize = true;
        this._lblMaximal.Location = new System.Drawing.Point(6, 102);
        this._lblMaximal.Name = "_lblMaximal";
        this._lblMaximal.Size = new System.Drawing.Size(61, 13);
        this._lblMaximal.TabIndex = 15;
        this._lblMaximal.Text = "[MAXIMAL]";
        // 
        // _lblMinimal
        // 
        this._lblMinimal.AutoSize = true;
        this._lblMinimal.Location = new System.Drawing.Point(6, 25);
        this._lblMinimal.Name = "_lblMinimal";
        this._lblMinimal.Size = new System.Drawing.Size(58, 13);
        this._lblMinimal.TabIndex = 14;
        this._lblMinimal.Text = "[MINIMAL]";
        // 
        // _txtRealZone1Pixels
        // 
        this._txtRealZone1Pixels.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
        this._txtRealZone1Pixels.AutoSize = true;
        this._txtRealZone1Pixels.Location = new System.Drawing.Point(145, 25);
        this._txtRealZone1Pixels.Name = "_txtRealZone1Pixels";
        this._txtRealZone1Pixels.Size = new System.Drawing.Size(50, 13);
        this._txtRealZone1Pixels.TabIndex = 16;
        this._txtRealZone1Pixels.Text = "[PIXELS]";
        // 
        // _txtRealZone2Pixels
        // 
        this._txtRealZone2Pixels.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
        this._txtRealZone2Pixels.AutoSize = true;
        this._txtRealZone2Pixels.Location = new System.Drawing.Point(145, 102);
        this._txtRealZone2Pixels.Name = "_txtRealZone2Pixels";
        this._txtRealZone2Pixels.Size = new System.Drawing.Size(50, 13);
        this._txtRealZone2Pixels.TabIndex = 17;
        this._txtRealZone2Pixels.Text = "[PIXELS]";
        // 
        // _grpPlateSize
        // 
        this._grpPlateSize.Controls.Add(this._chkUseNativeRes);
        this._grpPlateSize.Controls.Add(this._realZone2ImageHost);
        this._grpPlateSize.Controls.Add(this._realZone1ImageHost);
        this._grpPlateSize.Controls.Add(this._txtRealZone2Pixels);
        this._grpPlateSize.Controls.Add(this._txtRealZone1Pixels);
        this._grpPlateSize.Controls.Add(this._lblMaximal);
        this._grpPlateSize.Controls.Add(this._lblMinimal);
        this._grpPlateSize.Controls.Add(label3);
        this._grpPlateSize.Controls.Add(label4);
        this._grpPlateSize.Controls.Add(this._txtRealZone2Height);
        this._grpPlateSize.Controls.Add(this._txtRealZone2Width);
        this._grpPlateSize.Controls.Add(label2);
        this._grpPlateSize.Controls.Add(label1);
        this._grpPlateSize.Controls.Add(this._txtRealZone1Height);
        this._grpPlateSize.Controls.Add(this._txtRealZone1Width);
        this._grpPlateSize.Controls.Add(this._chkKeepAspectRatio);
        this._grpPlateSize.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this._grpPlateSize.Location = new System.Drawing.Point(404, 3);
        this._grpPlateSize.Name = "_grpPlateSize";
        this._tblLayout.SetRowSpan(this._grpPlateSize, 2);
        this._grpPlateSize.Size = new System.Drawing.Size(361, 203);
        this._grpPlateSize.TabIndex = 0;
        this._grpPlateSize.TabStop = false;
        this._grpPlateSize.Text = "%PlateSize%";
        // 
        // _chkUseNativeRes
        // 
        this._chkUseNativeRes.AltBackColor = System.Drawing.Color.Bisque;
        this._chkUseNativeRes.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
        this._chkUseNativeRes.AutoSize = true;
        this._chkUseNativeRes.FlatStyle = FlatStyle.System;
        this._chkUseNativeRes.Location = new System.Drawing.Point(8, 179);
        this._chkUseNativeRes.Name = "_chkUseNativeRes";
        this._chkUseNativeRes.Size = new System.Drawing.Size(117, 18);
        this._chkUseNativeRes.TabIndex = 20;
        this._chkUseNativeRes.Text = "%UseNativeRes%";
        // 
        // _realZone2ImageHost
        // 
        this._realZone2ImageHost.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
        this._realZone2ImageHost.Location = new System.Drawing.Point(148, 120);
        this._realZone2ImageHost.Name = "_realZone2ImageHost";
        this._realZone2ImageHost.Size = new System.Drawing.Size(206, 52);
        this._realZone2ImageHost.TabIndex = 19;
        // 
        // _realZone1ImageHost
        // 
        this._realZone1ImageHost.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
        this._realZone1ImageHost.Location = new System.Drawing.Point(148, 43);
        this._realZone1ImageHost.Name = "_realZone1ImageHost";
        this._realZone1ImageHost.Size = new System.Drawing.Size(206, 52);
        this._realZone1ImageHost.TabIndex = 18;
        // 
        // _txtRealZone2Height
        // 
        this._txtRealZone2Height.AltBackColor = System.Drawing.Color.Bisque;
        this._txtRealZone2Height.BackColor = System.Drawing.Color.Empty;
        this._txtRealZone2Height.DecimalPlaces = 1;
        this._txtRealZone2Height.DefaultValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
        this._txtRealZone2Height.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
        this._txtRealZone2Height.Location = new System.Drawing.Point(70, 149);
        this._txtRealZone2Height.Maximum = new decimal(new int[] {
            99,
            0,
            0,
            0});
        this._txtRealZone2Height.Name = "_txtRealZone2Height";
        this._txtRealZone2Height.Size = new System.Drawing.Size(64, 20);
        this._txtRealZone2Height.TabIndex = 3;
        this._txtRealZone2Height.TextAlign = HorizontalAlignment.Center;
        this._txtRealZone2Height.Value = new decimal(new int[] {
            99,
            0,
            0,
            0});
        // 
        // _txtRealZone2Width
        // 
        this._txtRealZone2Width.AltBackColor = System.Drawing.Color.Bisque;
        this._txtRealZone2Width.BackColor = System.Drawing.Color.Empty;
        this._txtRealZone2Width.DecimalPlaces = 1;
        this._txtRealZone2Width.DefaultValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
        this._txtRealZone2Width.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
        this._txtRealZone2Width.Location = new System.Drawing.Point(70, 120);
        this._txtRealZone2Width.Maximum = new decimal(new int[] {
            99,
            0,
            0,
            0});
        this._txtRealZone2Width.Name = "_txtRealZone2Width";
        this._txtRealZone2Width.Size = new System.Drawing.Size(64, 20);
        this._txtRealZone2Width.TabIndex = 2;
        this._txtRealZone2Width.TextAlign = HorizontalAlignment.Center;
        this._txtRealZone2Width.Value = new decimal(new int[] {
            99,
            0,
            0,
            0});
        // 
        // _txtRealZone1Height
        // 
        this._txtRealZone1Height.AltBackColor = System.Drawing.Color.Bisque;
        this._txtRealZone1Height.BackColor = System.Drawing.Color.Empty;
        this._txtRealZone1Height.DecimalPlaces = 1;
        this._txtRealZone1Height.DefaultValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
        this._txtRealZone1Height.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
        this._txtRealZone1Height.Location = new System.Drawing.Point(70, 72);
        this._txtRealZone1Height.Maximum = new decimal(new int[] {
            99,
            0,
            0,
            0});
        this._txtRealZone1Height.Name = "_txtRealZone1Height";
        this._txtRealZone1Height.Size = new System.Drawing.Size(64, 20);
        this._txtRealZone1Height.TabIndex = 1;
        this._txtRealZone1Height.TextAlign = HorizontalAlignment.Center;
        this._txtRealZone1Height.Value = new decimal(new int[] {
            99,
            0,
            0,
            0});
        // 
        // _txtRealZone1Width
        // 
        this._txtRealZone1Width.AltBackColor = System.Drawing.Color.Bisque;
        this._txtRealZone1Width.BackColor = System.Drawing.Color.Empty;
        this._txtRealZone1Width.DecimalPlaces = 1;
        this._txtRealZone1Width.DefaultValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
        this._txtRealZone1Width.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
        this._txtRealZone1Width.Location = new System.Drawing.Point(70, 43);
        this._txtRealZone1Width.Maximum = new decimal(new int[] {
            99,
            0,
            0,
            0});
        this._txtRealZone1Width.Name = "_txtRealZone1Width";
        this._txtRealZone1Width.Size = new System.Drawing.Size(64, 20);
        this._txtRealZone1Width.TabIndex = 0;
        this._txtRealZone1Width.TextAlign = HorizontalAlignment.Center;
        this._txtRealZone1Width.Value = new decimal(new int[] {
            99,
            0,
            0,
            0});
        // 
        // _chkKeepAspectRatio
        // 
        this._chkKeepAspectRatio.AltBackColor = System.Drawing.Color.Bisque;
        this._chkKeepAspectRatio.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
        this._chkKeepAspectRatio.AutoSize = true;
        this._chkKeepAspectRatio.FlatStyle = FlatStyle.System;
        this._chkKeepAspectRatio.Location = new System.Drawing.Point(148, 179);
        this._chkKeepAspectRatio.Name = "_chkKeepAspectRatio";
        this._chkKeepAspectRatio.Size = new System.Drawing.Size(114, 18);
        this._chkKeepAspectRatio.TabIndex = 4;
        this._chkKeepAspectRatio.Text = "%IsAspectRatio%";
        this._chkKeepAspectRatio.CheckedChanged += this.OnKeepAspectRatioCheckedChanged;
        // 
        // _chkIsProcessAllMatrixes
        // 
        this._chkIsProcessAllMatrixes.AltBackColor = System.Drawing.Color.Bisque;
        this._chkIsProcessAllMatrixes.AutoSize = true;
        this._chkIsProcessAllMatrixes.FlatStyle = FlatStyle.System;
        this._chkIsProcessAllMatrixes.Location = new System.Drawing.Point(10, 62);
        this._chkIsProcessAllMatrixes.Name = "_chkIsProcessAllMatrixes";
        this._chkIsProcessAllMatrixes.Size = new System.Drawing.Size(144, 18);
        this._chkIsProcessAllMatrixes.TabIndex = 5;
        this._chkIsProcessAllMatrixes.Text = "%IsProcessAllMatrixes%";
        this._chkIsProcessAllMatrixes.CheckedChanged += this.OnSettingChanged;
        // 
        // _lblMatrixesCount
        // 
        this._lblMatrixesCount.AutoSize = true;
        this._lblMatrixesCount.Location = new System.Drawing.Point(7, 88);
        this._lblMatrixesCount.Name = "_lblMatrixesCount";
        this._lblMatrixesCount.Size = new System.Drawing.Size(90, 13);
        this._lblMatrixesCount.TabIndex = 3;
        this._lblMatrixesCount.Text = "%MatrixesCount%";
        // 
        // _txtMatrixesCount
        // 
        this._txtMatrixesCount.AltBackColor = System.Drawing.Color.Bisque;
        this._txtMatrixesCount.DefaultValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
        this._txtMatrixesCount.Location = new System.Drawing.Point(203, 86);
        this._txtMatrixesCount.Name = "_txtMatrixesCount";
        this._txtMatrixesCount.Size = new System.Drawing.Size(64, 20);
        this._txtMatrixesCount.TabIndex = 6;
        this._txtMatrixesCount.TextAlign = HorizontalAlignment.Center;
        this._txtMatrixesCount.ValueChanged += this.OnMatrixesCountValueChanged;
        // 
        // _grpRecognition
        // 
        this._grpRecognition.Controls.Add(this._chkIsProcessing);
        this._grpRecognition.Controls.Add(this._chkIsSuspendMainProcessing);
        this._grpRecognition.Controls.Add(this._chkIsProcessAllMatrixes);
        this._grpRecognition.Controls.Add(this._lblMatrixesCount);
        this._grpRecognition.Controls.Add(this._txtMatrixesCount);
        this._grpRecognition.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this._grpRecognition.Location = new System.Drawing.Point(3, 92);
        this._grpRecognition.Name = "_grpRecognition";
        this._grpRecognition.Size = new System.Drawing.Size(395, 114);
        this._grpRecognition.TabIndex = 7;
        this._grpRecognition.TabStop = false;
        this._grpRecognition.Text = "%Processing%";
        // 
        // _chkIsProcessing
        // 
        this._chkIsProcessing.AltBackColor = System.Drawing.Color.Bisque;
        this._chkIsProcessing.AutoSize = true;
        this._chkIsProcessing.FlatStyle = FlatStyle.System;
        this._chkIsProcessing.Location = new System.Drawing.Point(10, 42);
        this._chkIsProcessing.Name = "_chkIsProcessing";
        this._chkIsProcessing.Size = new System.Drawing.Size(108, 18);
        this._chkIsProcessing.TabIndex = 6;
        this._chkIsProcessing.Text = "%IsProcessing%";
        this._chkIsProcessing.CheckedChanged += this.OnIsProcessingCheckedChanged;
        // 
        // _chkIsSuspendMainProcessing
        // 
        this._chkIsSuspendMainProcessing.AltBackColor = System.Drawing.Color.Bisque;
        this._chkIsSuspendMainProcessing.AutoSize = true;
        this._chkIsSuspendMainProcessing.FlatStyle = FlatStyle.System;
        this._chkIsSuspendMainProcessing.Location = new System.Drawing.Point(10, 22);
        this._chkIsSuspendMainProcessing.Name = "_chkIsSuspendMainProcessing";
        this._chkIsSuspendMainProcessing.Size = new System.Drawing.Size(173, 18);
        this._chkIsSuspendMainProcessing.TabIndex = 5;
        this._chkIsSuspendMainProcessing.Text = "%IsSuspendMainProcessing%";
        this._chkIsSuspendMainProcessing.CheckedChanged += this.OnIsSuspendMainProcessingCheckedChanged;
        // 
        // _pnlImageSourceSetupControlHost
        // 
        this._tblLayout.SetColumnSpan(this._pnlImageSourceSetupControlHost, 2);
        this._pnlImageSourceSetupControlHost.Dock = System.Windows.Forms.DockStyle.Fill;
        this._pnlImageSourceSetupControlHost.Location = new System.Drawing.Point(0, 554);
        this._pnlImageSourceSetupControlHost.Margin = new Padding(0);
        this._pnlImageSourceSetupControlHost.Name = "_pnlImageSourceSetupControlHost";
        this._pnlImageSourceSetupControlHost.Size = new System.Drawing.Size(768, 36);
        this._pnlImageSourceSetupControlHost.TabIndex = 9;
        // 
        // _grpImageSource
        // 
        this._grpImageSource.Controls.Add(this._imageSourceSelector);
        this._grpImageSource.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this._grpImageSource.Location = new System.Drawing.Point(3, 3);
        this._grpImageSource.Name = "_grpImageSource";
        this._grpImageSource.Size = new System.Drawing.Size(395, 83);
        this._grpImageSource.TabIndex = 10;
        this._grpImageSource.TabStop = false;
        this._grpImageSource.Text = "%ImageSource%";
        // 
        // _imageSourceSelector
        // 
        this._imageSourceSelector.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
        this._imageSourceSelector.Location = new System.Drawing.Point(6, 19);
        this._imageSourceSelector.Margin = new Padding(0);
        this._imageSourceSelector.Name = "_imageSourceSelector";
        this._imageSourceSelector.Size = new System.Drawing.Size(383, 58);
        this._imageSourceSelector.TabIndex = 8;
        // 
        // _tblLayout
        // 
        this._tblLayout.ColumnCount = 2;
        this._tblLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this._tblLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 367F));
        this._tblLayout.Controls.Add(this._pnlImageSourceSetupControlHost, 0, 3);
        this._tblLayout.Controls.Add(this._grpRecognition, 0, 1);
        this._tblLayout.Controls.Add(this._grpPlateSize, 1, 0);
        this._tblLayout.Controls.Add(this._grpImageSource, 0, 0);
        this._tblLayout.Controls.Add(this._pnlImage, 0, 2);
        this._tblLayout.Dock = System.Windows.Forms.DockStyle.Fill;
        this._tblLayout.Location = new System.Drawing.Point(0, 0);
        this._tblLayout.Margin = new Padding(0);
        this._tblLayout.Name = "_tblLayout";
        this._tblLayout.RowCount = 4;
        this._tblLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 89F));
        this._tblLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 120F));
        this._tblLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this._tblLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 36F));
        this._tblLayout.Size = new System.Drawing.Size(768, 590);
        this._tblLayout.TabIndex = 11;
        // 
        // pnlImage
        // 
        this._tblLayout.SetColumnSpan(this._pnlImage, 2);
        this._pnlImage.Controls.Add(this._imageHost);
        this._pnlImage.Dock = System.Windows.Forms.DockStyle.Fill;
        this._pnlImage.Location = new System.Drawing.Point(0, 209);
        this._pnlImage.Margin = new Padding(0, 0, 0, 3);
        this._pnlImage.Name = "_pnlImage";
        this._pnlImage.Size = new System.Drawing.Size(768, 342);
        this._pnlImage.TabIndex = 11;
        // 
        // ConvenientAlgorithmSetupControl
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.BackColor = System.Drawing.SystemColors.Window;
        this.Controls.Add(this._tblLayout);
        this.Name = "ConvenientAlgorithmSetupControl";
        this.Size = new System.Drawing.Size(768, 590);
        this._grpPlateSize.ResumeLayout(false);
        this._grpPlateSize.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this._txtRealZone2Height)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this._txtRealZone2Width)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this._txtRealZone1Height)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this._txtRealZone1Width)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this._txtMatrixesCount)).EndInit();
        this._grpRecognition.ResumeLayout(false);
        this._grpRecognition.PerformLayout();
        this._grpImageSource.ResumeLayout(false);
        this._tblLayout.ResumeLayout(false);
        this._pnlImage.ResumeLayout(false);
        this.ResumeLayout(false);
    }
}
