using System.Drawing;
using System.Windows.Forms;

namespace Recar2.Controls
{
    partial class StencilsPickerControl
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
            this._cbxModel = new System.Windows.Forms.ComboBox();
            this._cbxStencil = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this._toolTipStencil = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // _cbxModel
            // 
            this._cbxModel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._cbxModel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cbxModel.FormattingEnabled = true;
            this._cbxModel.Location = new System.Drawing.Point(90, 1);
            this._cbxModel.Name = "_cbxModel";
            this._cbxModel.Size = new System.Drawing.Size(166, 21);
            this._cbxModel.TabIndex = 0;
            // 
            // _cbxStencil
            // 
            this._cbxStencil.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._cbxStencil.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cbxStencil.Font = new System.Drawing.Font("Microsoft Sans Serif", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this._cbxStencil.FormattingEnabled = true;
            this._cbxStencil.ItemHeight = 29;
            this._cbxStencil.Location = new System.Drawing.Point(90, 33);
            this._cbxStencil.Name = "_cbxStencil";
            this._cbxStencil.Size = new System.Drawing.Size(166, 37);
            this._cbxStencil.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 5);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(59, 13);
            this.label1.TabIndex = 6;
            this.label1.Text = "%Country%";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(3, 45);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(55, 13);
            this.label2.TabIndex = 7;
            this.label2.Text = "%Stencil%";
            // 
            // StencilsPickerControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this._cbxStencil);
            this.Controls.Add(this._cbxModel);
            this.Name = "StencilsPickerControl";
            this.Size = new System.Drawing.Size(256, 73);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.ComboBox _cbxModel;
        private System.Windows.Forms.ComboBox _cbxStencil;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ToolTip _toolTipStencil;
    }
}
