using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Recar2.Algorithms.UI.Properties;

namespace Recar2.Algorithms.UI
{
    partial class ImageMatrixSetupControl
    {
        private IContainer components;
        private Button _btnPasteFromClipboard;
        private Button _btnLoadFromFile;
        private Panel _pnlImageSizeWarning;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._btnPasteFromClipboard = new System.Windows.Forms.Button();
            this._btnLoadFromFile = new System.Windows.Forms.Button();
            this._pnlImageSizeWarning = new System.Windows.Forms.Panel();
            var label1 = new System.Windows.Forms.Label();
            var pictureBox1 = new System.Windows.Forms.PictureBox();
            this._pnlImageSizeWarning.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            label1.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right)));
            label1.AutoEllipsis = true;
            label1.Location = new System.Drawing.Point(16, 9);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(480, 18);
            label1.TabIndex = 0;
            label1.Text = "%ImageSizeWarning%";
            // 
            // pictureBox1
            // 
            pictureBox1.Image = Resources.ImgImageMatrixImageSource;
            pictureBox1.Location = new System.Drawing.Point(0, 8);
            pictureBox1.Name = "pictureBox1";
            pictureBox1.Size = new System.Drawing.Size(16, 16);
            pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            pictureBox1.TabIndex = 1;
            pictureBox1.TabStop = false;
            // 
            // _btnPasteFromClipboard
            // 
            this._btnPasteFromClipboard.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this._btnPasteFromClipboard.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._btnPasteFromClipboard.Location = new System.Drawing.Point(502, 9);
            this._btnPasteFromClipboard.Name = "_btnPasteFromClipboard";
            this._btnPasteFromClipboard.Size = new System.Drawing.Size(185, 23);
            this._btnPasteFromClipboard.TabIndex = 0;
            this._btnPasteFromClipboard.Text = "%PasteImageFromClipboard%";
            this._btnPasteFromClipboard.UseVisualStyleBackColor = true;
            this._btnPasteFromClipboard.Click += (sender, e) => _btnPasteFromClipboard_Click(sender!, e);
            // 
            // _btnLoadFromFile
            // 
            this._btnLoadFromFile.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this._btnLoadFromFile.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._btnLoadFromFile.Location = new System.Drawing.Point(693, 9);
            this._btnLoadFromFile.Name = "_btnLoadFromFile";
            this._btnLoadFromFile.Size = new System.Drawing.Size(100, 23);
            this._btnLoadFromFile.TabIndex = 1;
            this._btnLoadFromFile.Text = "%Open%";
            this._btnLoadFromFile.UseVisualStyleBackColor = true;
            this._btnLoadFromFile.Click += (sender, e) => _btnLoadFromFile_Click(sender!, e);
            //
            // _pnlImageSizeWarning
            //
            this._pnlImageSizeWarning.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right)));
            this._pnlImageSizeWarning.Controls.Add(pictureBox1);
            this._pnlImageSizeWarning.Controls.Add(label1);
            this._pnlImageSizeWarning.Location = new System.Drawing.Point(0, 5);
            this._pnlImageSizeWarning.Name = "_pnlImageSizeWarning";
            this._pnlImageSizeWarning.Size = new System.Drawing.Size(496, 26);
            this._pnlImageSizeWarning.TabIndex = 2;
            this._pnlImageSizeWarning.Visible = false;
            // 
            // ImageMatrixSetupControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this._pnlImageSizeWarning);
            this.Controls.Add(this._btnLoadFromFile);
            this.Controls.Add(this._btnPasteFromClipboard);
            this.Name = "ImageMatrixSetupControl";
            this.Size = new System.Drawing.Size(792, 35);
            this._pnlImageSizeWarning.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(pictureBox1)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
