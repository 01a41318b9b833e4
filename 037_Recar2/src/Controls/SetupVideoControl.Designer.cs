namespace Recar2.Controls
{
    partial class SetupVideoControl
    {
        /// <summary> 
        /// Требуется переменная конструктора.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Освободить все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Код, автоматически созданный конструктором компонентов

        /// <summary> 
        /// Обязательный метод для поддержки конструктора - не изменяйте 
        /// содержимое данного метода при помощи редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            this._cmbVideoChannels = new System.Windows.Forms.ComboBox();
            System.Windows.Forms.Label label1;
            this._pnlCameras = new System.Windows.Forms.Panel();
            label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(0, 13);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(89, 13);
            label1.TabIndex = 2;
            label1.Text = "%VideoChannel%";
            // 
            // _cmbVideoChannels
            // 
            this._cmbVideoChannels.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this._cmbVideoChannels.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cmbVideoChannels.FormattingEnabled = true;
            this._cmbVideoChannels.Location = new System.Drawing.Point(109, 10);
            this._cmbVideoChannels.Name = "_cmbVideoChannels";
            this._cmbVideoChannels.Size = new System.Drawing.Size(309, 21);
            this._cmbVideoChannels.TabIndex = 0;
            this._cmbVideoChannels.SelectedIndexChanged += new System.EventHandler(this._cmbVideoChannels_SelectedIndexChanged);
            // 
            // _pnlCameras
            // 
            this._pnlCameras.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._pnlCameras.AutoScroll = true;
            this._pnlCameras.Location = new System.Drawing.Point(3, 37);
            this._pnlCameras.Name = "_pnlCameras";
            this._pnlCameras.Size = new System.Drawing.Size(415, 418);
            this._pnlCameras.TabIndex = 0;
            // 
            // SetupVideoControl
            // 
            this.Controls.Add(this._cmbVideoChannels);
            this.Controls.Add(label1);
            this.Controls.Add(this._pnlCameras);
            this.Name = "SetupVideoControl";
            this.Size = new System.Drawing.Size(421, 458);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Panel _pnlCameras;
        private System.Windows.Forms.ComboBox _cmbVideoChannels;
    }
}
