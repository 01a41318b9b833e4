using System.Windows.Forms;
namespace Dalledor.IPL;

partial class GridView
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
        if (disposing && components != null)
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
        this._gridEnableBtn = new System.Windows.Forms.CheckBox();
        this.SuspendLayout();
        // 
        // _gridEnableBtn
        // 
        this._gridEnableBtn.Appearance = System.Windows.Forms.Appearance.Button;
        this._gridEnableBtn.Location = new System.Drawing.Point(0, 4);
        this._gridEnableBtn.Margin = new System.Windows.Forms.Padding(0, 4, 3, 3);
        this._gridEnableBtn.Name = "_gridEnableBtn";
        this._gridEnableBtn.Size = new System.Drawing.Size(24, 24);
        this._gridEnableBtn.TabIndex = 0;
        this._gridEnableBtn.UseVisualStyleBackColor = true;
        this._gridEnableBtn.CheckedChanged += new System.EventHandler(this.GridEnableBtnClicked);
        // 
        // GridView
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.BackColor = System.Drawing.SystemColors.Window;
        this.Controls.Add(this._gridEnableBtn);
        this.Name = "GridView";
        this.Size = new System.Drawing.Size(27, 30);
        this.ResumeLayout(false);
    }

    #endregion

    private CheckBox _gridEnableBtn;
}
