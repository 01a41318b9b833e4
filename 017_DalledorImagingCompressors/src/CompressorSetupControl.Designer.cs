namespace Dalledor.Imaging.Compressors
{
    partial class CompressorSetupControl
    {
        /// <summary>
        /// Контейнер компонентов элемента управления.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Освобождает используемые ресурсы.
        /// </summary>
        /// <param name="disposing">true - освободить управляемые ресурсы; false - нет.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Name = "CompressorSetupControl";
            this.Size = new System.Drawing.Size(188, 41);
            this.ResumeLayout(false);
        }
    }
}
