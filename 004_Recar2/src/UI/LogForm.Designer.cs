namespace Recar2.UI
{
    partial class LogForm
    {
        private System.ComponentModel.IContainer components;
        private Dalledor.Diagnostics.Logs.LogView logView1;
        private Dalledor.Diagnostics.Logs.LogViewToolStrip logViewToolStrip1;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.logView1 = new Dalledor.Diagnostics.Logs.LogView();
            this.logViewToolStrip1 = new Dalledor.Diagnostics.Logs.LogViewToolStrip();
            this.SuspendLayout();
            // 
            // logView1
            // 
            this.logView1.AccessibleRole = System.Windows.Forms.AccessibleRole.List;
            this.logView1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.logView1.CausesValidation = false;
            this.logView1.Location = new System.Drawing.Point(0, 31);
            this.logView1.MinimumSize = new System.Drawing.Size(50, 17);
            this.logView1.Name = "logView1";
            this.logView1.Size = new System.Drawing.Size(610, 233);
            this.logView1.TabIndex = 0;
            // 
            // logViewToolStrip1
            // 
            this.logViewToolStrip1.Dock = System.Windows.Forms.DockStyle.Top;
            this.logViewToolStrip1.Location = new System.Drawing.Point(0, 0);
            this.logViewToolStrip1.LogView = this.logView1;
            this.logViewToolStrip1.MaximumSize = new System.Drawing.Size(1920, 25);
            this.logViewToolStrip1.MinimumSize = new System.Drawing.Size(0, 25);
            this.logViewToolStrip1.Name = "logViewToolStrip1";
            this.logViewToolStrip1.Size = new System.Drawing.Size(610, 25);
            this.logViewToolStrip1.TabIndex = 1;
            // 
            // LogForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(610, 264);
            this.Controls.Add(this.logViewToolStrip1);
            this.Controls.Add(this.logView1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Name = "LogForm";
            this.Text = "Лог";
            this.ResumeLayout(false);
        }
    }
}
