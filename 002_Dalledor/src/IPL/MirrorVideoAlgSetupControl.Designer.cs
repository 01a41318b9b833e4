using System.ComponentModel;
using System.Windows.Forms;
namespace Dalledor.IPL
{
    internal partial class MirrorVideoAlgSetupControl
    {
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private IContainer components;
        private ToolTip toolTip1;
        private CheckBox _chkVMir;
        private CheckBox _chkHMir;

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this._chkVMir = new System.Windows.Forms.CheckBox();
            this._chkHMir = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // _chkVMir
            // 
            this._chkVMir.AutoSize = true;
            this._chkVMir.Location = new System.Drawing.Point(3, 6);
            this._chkVMir.Name = "_chkVMir";
            this._chkVMir.Size = new System.Drawing.Size(156, 17);
            this._chkVMir.TabIndex = 0;
            this._chkVMir.Text = "Вертикальное отражение";
            this._chkVMir.UseVisualStyleBackColor = true;
            this._chkVMir.CheckedChanged += new System.EventHandler(this.OnModify);
            // 
            // _chkHMir
            // 
            this._chkHMir.AutoSize = true;
            this._chkHMir.Location = new System.Drawing.Point(3, 29);
            this._chkHMir.Name = "_chkHMir";
            this._chkHMir.Size = new System.Drawing.Size(167, 17);
            this._chkHMir.TabIndex = 1;
            this._chkHMir.Text = "Горизонтальное отражение";
            this._chkHMir.UseVisualStyleBackColor = true;
            this._chkHMir.CheckedChanged += new System.EventHandler(this.OnModify);
            // 
            // MirrorVideoAlgSetupControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.Controls.Add(this._chkHMir);
            this.Controls.Add(this._chkVMir);
            this.Name = "MirrorVideoAlgSetupControl";
            this.Size = new System.Drawing.Size(193, 231);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
