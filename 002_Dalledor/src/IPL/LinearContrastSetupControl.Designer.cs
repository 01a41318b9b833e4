namespace Dalledor.IPL
{
    partial class LinearContrastSetupControl
    {
        /// <summary> 
        /// Обязательная переменная конструктора.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Освободить все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
        protected override void Dispose(bool disposing)
        {
            if(disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Код, созданный конструктором компонентов

        /// <summary> 
        /// Требуемый метод для поддержки конструктора — не изменяйте 
        /// содержимое этого метода с помощью редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this._chkActive = new System.Windows.Forms.CheckBox();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this._mnuShowFrames = new System.Windows.Forms.ToolStripMenuItem();
            this.panel2 = new System.Windows.Forms.Panel();
            this._chlStopVideo = new System.Windows.Forms.CheckBox();
            this._numXn = new System.Windows.Forms.NumericUpDown();
            this.label3 = new System.Windows.Forms.Label();
            this._numX0 = new System.Windows.Forms.NumericUpDown();
            this.label2 = new System.Windows.Forms.Label();
            this._numK2 = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.label20 = new System.Windows.Forms.Label();
            this._numK1 = new System.Windows.Forms.NumericUpDown();
            this.label30 = new System.Windows.Forms.Label();
            this._grBoxBaseImage = new System.Windows.Forms.GroupBox();
            this._baseImage = new Dalledor.Imaging.ScrollImage();
            this._grBoxResImage = new System.Windows.Forms.GroupBox();
            this._resImage = new Dalledor.Imaging.ScrollImage();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this._histImage = new System.Windows.Forms.PictureBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.contextMenuStrip1.SuspendLayout();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numXn)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numX0)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numK2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numK1)).BeginInit();
            this._grBoxBaseImage.SuspendLayout();
            this._grBoxResImage.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._histImage)).BeginInit();
            this.SuspendLayout();
            // 
            // _chkActive
            // 
            this._chkActive.AutoSize = true;
            this._chkActive.Location = new System.Drawing.Point(6, 19);
            this._chkActive.Name = "_chkActive";
            this._chkActive.Size = new System.Drawing.Size(75, 17);
            this._chkActive.TabIndex = 0;
            this._chkActive.Text = "%_chkActive%";
            this._chkActive.UseVisualStyleBackColor = true;
            this._chkActive.CheckedChanged += new System.EventHandler(this.ValueChanged);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._mnuShowFrames});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(173, 26);
            // 
            // _mnuShowFrames
            // 
            this._mnuShowFrames.Checked = true;
            this._mnuShowFrames.CheckState = System.Windows.Forms.CheckState.Checked;
            this._mnuShowFrames.Name = "_mnuShowFrames";
            this._mnuShowFrames.Size = new System.Drawing.Size(172, 22);
            this._mnuShowFrames.Text = "%_mnuShowFrames%";
            // 
            // panel2
            // 
            this.panel2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.panel2.BackColor = System.Drawing.SystemColors.Window;
            this.panel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel2.Controls.Add(this._chlStopVideo);
            this.panel2.Controls.Add(this._numXn);
            this.panel2.Controls.Add(this.label3);
            this.panel2.Controls.Add(this._numX0);
            this.panel2.Controls.Add(this.label2);
            this.panel2.Controls.Add(this._numK2);
            this.panel2.Controls.Add(this.label1);
            this.panel2.Controls.Add(this.label20);
            this.panel2.Controls.Add(this._chkActive);
            this.panel2.Controls.Add(this._numK1);
            this.panel2.Controls.Add(this.label30);
            this.panel2.Location = new System.Drawing.Point(3, 296);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(282, 92);
            this.panel2.TabIndex = 39;
            // 
            // _chlStopVideo
            // 
            this._chlStopVideo.AutoSize = true;
            this._chlStopVideo.Location = new System.Drawing.Point(116, 19);
            this._chlStopVideo.Name = "_chlStopVideo";
            this._chlStopVideo.Size = new System.Drawing.Size(119, 17);
            this._chlStopVideo.TabIndex = 49;
            this._chlStopVideo.Text = "%_chlStopVideo%";
            this._chlStopVideo.UseVisualStyleBackColor = true;
            this._chlStopVideo.CheckedChanged += new System.EventHandler(this._chlStopVideo_CheckedChanged);
            // 
            // _numXn
            // 
            this._numXn.Location = new System.Drawing.Point(225, 65);
            this._numXn.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this._numXn.Name = "_numXn";
            this._numXn.Size = new System.Drawing.Size(53, 20);
            this._numXn.TabIndex = 48;
            this._numXn.ValueChanged += new System.EventHandler(this.ValueChanged);
            this._numXn.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            this._numXn.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnKeyPress);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(201, 67);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(23, 13);
            this.label3.TabIndex = 47;
            this.label3.Text = "%label3%";
            // 
            // _numX0
            // 
            this._numX0.Location = new System.Drawing.Point(225, 39);
            this._numX0.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this._numX0.Name = "_numX0";
            this._numX0.Size = new System.Drawing.Size(53, 20);
            this._numX0.TabIndex = 46;
            this._numX0.ValueChanged += new System.EventHandler(this.ValueChanged);
            this._numX0.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            this._numX0.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnKeyPress);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(201, 41);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(23, 13);
            this.label2.TabIndex = 45;
            this.label2.Text = "%label2%";
            // 
            // _numK2
            // 
            this._numK2.Location = new System.Drawing.Point(140, 65);
            this._numK2.Name = "_numK2";
            this._numK2.Size = new System.Drawing.Size(53, 20);
            this._numK2.TabIndex = 44;
            this._numK2.ValueChanged += new System.EventHandler(this.ValueChanged);
            this._numK2.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            this._numK2.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnKeyPress);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 67);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(114, 13);
            this.label1.TabIndex = 43;
            this.label1.Text = "%label1%";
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
            this.label20.Size = new System.Drawing.Size(283, 17);
            this.label20.TabIndex = 1;
            this.label20.Text = "%label20%";
            this.label20.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _numK1
            // 
            this._numK1.Location = new System.Drawing.Point(140, 39);
            this._numK1.Name = "_numK1";
            this._numK1.Size = new System.Drawing.Size(53, 20);
            this._numK1.TabIndex = 42;
            this._numK1.ValueChanged += new System.EventHandler(this.ValueChanged);
            this._numK1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            this._numK1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnKeyPress);
            // 
            // label30
            // 
            this.label30.AutoSize = true;
            this.label30.Location = new System.Drawing.Point(3, 41);
            this.label30.Name = "label30";
            this.label30.Size = new System.Drawing.Size(111, 13);
            this.label30.TabIndex = 0;
            this.label30.Text = "%label30%";
            // 
            // _grBoxBaseImage
            // 
            this._grBoxBaseImage.Controls.Add(this._baseImage);
            this._grBoxBaseImage.Location = new System.Drawing.Point(3, 3);
            this._grBoxBaseImage.Name = "_grBoxBaseImage";
            this._grBoxBaseImage.Size = new System.Drawing.Size(282, 287);
            this._grBoxBaseImage.TabIndex = 40;
            this._grBoxBaseImage.TabStop = false;
            this._grBoxBaseImage.Text = "%_grBoxBaseImage%";
            // 
            // _baseImage
            // 
            this._baseImage.CoordsFont = new System.Drawing.Font("Verdana", 8F);
            this._baseImage.Dock = System.Windows.Forms.DockStyle.Fill;
            this._baseImage.FooterFont = new System.Drawing.Font("Courier New", 20F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this._baseImage.FPSFont = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this._baseImage.FramePixel = Dalledor.Imaging.FramePixel.Screen;
            this._baseImage.FrameValidation = true;
            this._baseImage.Location = new System.Drawing.Point(3, 16);
            this._baseImage.MarkerSize = 1;
            this._baseImage.MinimumZoomSize = new System.Drawing.Size(15, 15);
            this._baseImage.Name = "_baseImage";
            this._baseImage.ScrollStyle = Dalledor.Imaging.ScrollStyle.MouseWheelAndButtons;
            this._baseImage.Size = new System.Drawing.Size(276, 268);
            this._baseImage.SizeMode = Dalledor.Imaging.ImageSizeMode.Zoom;
            this._baseImage.TabIndex = 1;
            // 
            // _grBoxResImage
            // 
            this._grBoxResImage.Controls.Add(this._resImage);
            this._grBoxResImage.Location = new System.Drawing.Point(291, 3);
            this._grBoxResImage.Name = "_grBoxResImage";
            this._grBoxResImage.Size = new System.Drawing.Size(282, 287);
            this._grBoxResImage.TabIndex = 41;
            this._grBoxResImage.TabStop = false;
            this._grBoxResImage.Text = "%_grBoxResImage%";
            // 
            // _resImage
            // 
            this._resImage.CoordsFont = new System.Drawing.Font("Verdana", 8F);
            this._resImage.Dock = System.Windows.Forms.DockStyle.Fill;
            this._resImage.FooterFont = new System.Drawing.Font("Courier New", 20F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this._resImage.FPSFont = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this._resImage.FramePixel = Dalledor.Imaging.FramePixel.Screen;
            this._resImage.FrameValidation = true;
            this._resImage.Location = new System.Drawing.Point(3, 16);
            this._resImage.MarkerSize = 1;
            this._resImage.MinimumZoomSize = new System.Drawing.Size(15, 15);
            this._resImage.Name = "_resImage";
            this._resImage.ScrollStyle = Dalledor.Imaging.ScrollStyle.MouseWheelAndButtons;
            this._resImage.Size = new System.Drawing.Size(276, 268);
            this._resImage.SizeMode = Dalledor.Imaging.ImageSizeMode.Zoom;
            this._resImage.TabIndex = 0;
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.groupBox1.Controls.Add(this._histImage);
            this.groupBox1.Location = new System.Drawing.Point(291, 296);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(262, 92);
            this.groupBox1.TabIndex = 42;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "%groupBox1%";
            // 
            // _histImage
            // 
            this._histImage.BackColor = System.Drawing.Color.White;
            this._histImage.Dock = System.Windows.Forms.DockStyle.Fill;
            this._histImage.Location = new System.Drawing.Point(3, 16);
            this._histImage.Name = "_histImage";
            this._histImage.Size = new System.Drawing.Size(256, 73);
            this._histImage.TabIndex = 0;
            this._histImage.TabStop = false;
            // 
            // LinearContrastSetupControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._grBoxBaseImage);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this._grBoxResImage);
            this.MinimumSize = new System.Drawing.Size(578, 300);
            this.Name = "LinearContrastSetupControl";
            this.Text = "%LinearContrastSetupControlText%";
            this.Size = new System.Drawing.Size(578, 391);
            this.Resize += new System.EventHandler(this.LinearContrastSetupControl_Resize);
            this.contextMenuStrip1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numXn)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numX0)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numK2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numK1)).EndInit();
            this._grBoxBaseImage.ResumeLayout(false);
            this._grBoxResImage.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._histImage)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.CheckBox _chkActive;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.Label label30;
        #region Fields

        private readonly LinearContrastAlg _alg;
        private readonly Video.IImageProvider _source;

        private readonly Dalledor.Imaging.IImageMatrix _matrix;
        private readonly Dalledor.Imaging.IImageMatrix _transformedMatrix;

        private bool _updating;

        private readonly LinearContrastAlgConfiguration _configuration;

        #endregion

        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem _mnuShowFrames;
        private System.Windows.Forms.NumericUpDown _numK2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.NumericUpDown _numK1;
        private System.Windows.Forms.GroupBox _grBoxBaseImage;
        private Dalledor.Imaging.ScrollImage _baseImage;
        private System.Windows.Forms.GroupBox _grBoxResImage;
        private Dalledor.Imaging.ScrollImage _resImage;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.NumericUpDown _numXn;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.NumericUpDown _numX0;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.PictureBox _histImage;
        private System.Windows.Forms.CheckBox _chlStopVideo;
    }
}
