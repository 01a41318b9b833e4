using System.Windows.Forms;

namespace Recar2.Controls
{
    partial class SetupOpenVinoParameter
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
                if (_cmbParameter != null)
                {
                    _cmbParameter.SelectedIndexChanged -= _cmbParameter_SelectedIndexChanged;
                    _cmbParameter.TextChanged -= _cmbParameter_TextChanged;
                }
                if (_cmbValue != null)
                {
                    _cmbValue.SelectedIndexChanged -= _cmbValue_SelectedIndexChanged;
                    _cmbValue.TextChanged -= _cmbValue_TextChanged;
                }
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
            this.panel1 = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this._cmbValue = new System.Windows.Forms.ComboBox();
            this._cmbParameter = new System.Windows.Forms.ComboBox();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this._cmbValue);
            this.panel1.Controls.Add(this._cmbParameter);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Margin = new System.Windows.Forms.Padding(0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(374, 46);
            this.panel1.TabIndex = 0;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(204, 4);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(34, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "Value";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(4, 4);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(55, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "Parameter";
            // 
            // _cmbValue
            // 
            this._cmbValue.FormattingEnabled = true;
            this._cmbValue.Location = new System.Drawing.Point(207, 22);
            this._cmbValue.Name = "_cmbValue";
            this._cmbValue.Size = new System.Drawing.Size(164, 21);
            this._cmbValue.TabIndex = 1;
            // 
            // _cmbParameter
            // 
            this._cmbParameter.FormattingEnabled = true;
            this._cmbParameter.Location = new System.Drawing.Point(3, 22);
            this._cmbParameter.Name = "_cmbParameter";
            this._cmbParameter.Size = new System.Drawing.Size(197, 21);
            this._cmbParameter.TabIndex = 0;
            // 
            // SetupOpenVinoParameter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.panel1);
            this.Name = "SetupOpenVinoParameter";
            this.Size = new System.Drawing.Size(374, 46);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox _cmbValue;
        private System.Windows.Forms.ComboBox _cmbParameter;
    }
}
