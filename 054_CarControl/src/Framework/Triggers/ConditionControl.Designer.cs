namespace CarControl.Framework.Triggers
{
    partial class ConditionControl
    {
        /// <summary>
        /// Контейнер компонентов.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Иконка условия.
        /// </summary>
        private System.Windows.Forms.PictureBox _pbConditionIcon;

        /// <summary>
        /// Имя условия.
        /// </summary>
        private System.Windows.Forms.Label _lblConditionName;

        /// <summary>
        /// Освобождает используемые ресурсы.
        /// </summary>
        /// <param name="disposing">Освобождать ли управляемые ресурсы.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this._lblConditionName = new System.Windows.Forms.Label();
            this._pbConditionIcon = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this._pbConditionIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // _lblConditionName
            // 
            this._lblConditionName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this._lblConditionName.AutoEllipsis = true;
            this._lblConditionName.Location = new System.Drawing.Point(18, 0);
            this._lblConditionName.Name = "_lblConditionName";
            this._lblConditionName.Size = new System.Drawing.Size(257, 18);
            this._lblConditionName.TabIndex = 1;
            this._lblConditionName.Text = "//CONDITION_NAME//";
            this._lblConditionName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _pbConditionIcon
            // 
            this._pbConditionIcon.Location = new System.Drawing.Point(1, 1);
            this._pbConditionIcon.Name = "_pbConditionIcon";
            this._pbConditionIcon.Size = new System.Drawing.Size(16, 16);
            this._pbConditionIcon.TabIndex = 0;
            this._pbConditionIcon.TabStop = false;
            // 
            // ConditionControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this._lblConditionName);
            this.Controls.Add(this._pbConditionIcon);
            this.DoubleBuffered = true;
            this.Name = "ConditionControl";
            this.Size = new System.Drawing.Size(275, 18);
            ((System.ComponentModel.ISupportInitialize)(this._pbConditionIcon)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
