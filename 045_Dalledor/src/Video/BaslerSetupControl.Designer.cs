using System.ComponentModel;
using System.Windows.Forms;

namespace Dalledor.Video
{
    partial class BaslerSetupControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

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

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.addressInput = new System.Windows.Forms.TextBox();
            this.connectButton = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.timeoutInput = new System.Windows.Forms.NumericUpDown();
            this.label2 = new System.Windows.Forms.Label();
            this.buffersList = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this._gbxConnection = new System.Windows.Forms.GroupBox();
            this._txtTimestampCorrection = new System.Windows.Forms.NumericUpDown();
            this._chkCameraTimestamp = new System.Windows.Forms.CheckBox();
            this._gbxStreams = new System.Windows.Forms.GroupBox();
            this._gbxShowStreams = new System.Windows.Forms.GroupBox();
            this._btnChangeStream = new System.Windows.Forms.Button();
            this.textBox1 = new System.Windows.Forms.TextBox();
            System.Windows.Forms.Label label5 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.timeoutInput)).BeginInit();
            this._gbxConnection.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._txtTimestampCorrection)).BeginInit();
            this._gbxStreams.SuspendLayout();
            this._gbxShowStreams.SuspendLayout();
            this.SuspendLayout();
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.Location = new System.Drawing.Point(7, 98);
            label5.Name = "label5";
            label5.Size = new System.Drawing.Size(227, 15);
            label5.TabIndex = 10;
            label5.Text = "%label5%";
            // 
            // addressInput
            // 
            this.addressInput.Location = new System.Drawing.Point(216, 15);
            this.addressInput.Name = "addressInput";
            this.addressInput.Size = new System.Drawing.Size(232, 23);
            this.addressInput.TabIndex = 0;
            this.addressInput.TextChanged += new System.EventHandler(this.AnyParameterChanged);
            // 
            // connectButton
            // 
            this.connectButton.Location = new System.Drawing.Point(307, 46);
            this.connectButton.Name = "connectButton";
            this.connectButton.Size = new System.Drawing.Size(141, 54);
            this.connectButton.TabIndex = 1;
            this.connectButton.Text = "%connectButton%";
            this.connectButton.UseVisualStyleBackColor = true;
            this.connectButton.Click += new System.EventHandler(this.OnConnectClick);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(7, 18);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(172, 15);
            this.label1.TabIndex = 2;
            this.label1.Text = "%label1%";
            // 
            // timeoutInput
            // 
            this.timeoutInput.Location = new System.Drawing.Point(216, 46);
            this.timeoutInput.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.timeoutInput.Minimum = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.timeoutInput.Name = "timeoutInput";
            this.timeoutInput.Size = new System.Drawing.Size(54, 23);
            this.timeoutInput.TabIndex = 4;
            this.timeoutInput.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.timeoutInput.ValueChanged += new System.EventHandler(this.AnyParameterChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(7, 48);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(111, 15);
            this.label2.TabIndex = 5;
            this.label2.Text = "%label2%";
            // 
            // buffersList
            // 
            this.buffersList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.buffersList.FormattingEnabled = true;
            this.buffersList.Location = new System.Drawing.Point(6, 51);
            this.buffersList.Name = "buffersList";
            this.buffersList.Size = new System.Drawing.Size(395, 23);
            this.buffersList.TabIndex = 6;
            this.buffersList.SelectedIndexChanged += new System.EventHandler(this.OnBufferSelect);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(7, 18);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(371, 30);
            this.label3.TabIndex = 7;
            this.label3.Text = "%label3%";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(275, 48);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(22, 15);
            this.label4.TabIndex = 8;
            this.label4.Text = "%label4%";
            // 
            // _gbxConnection
            // 
            this._gbxConnection.Controls.Add(this._txtTimestampCorrection);
            this._gbxConnection.Controls.Add(label5);
            this._gbxConnection.Controls.Add(this._chkCameraTimestamp);
            this._gbxConnection.Controls.Add(this.label1);
            this._gbxConnection.Controls.Add(this.addressInput);
            this._gbxConnection.Controls.Add(this.label4);
            this._gbxConnection.Controls.Add(this.connectButton);
            this._gbxConnection.Controls.Add(this.timeoutInput);
            this._gbxConnection.Controls.Add(this.label2);
            this._gbxConnection.Location = new System.Drawing.Point(3, 3);
            this._gbxConnection.Name = "_gbxConnection";
            this._gbxConnection.Size = new System.Drawing.Size(454, 126);
            this._gbxConnection.TabIndex = 9;
            this._gbxConnection.TabStop = false;
            this._gbxConnection.Text = "%_gbxConnection%";
            // 
            // _txtTimestampCorrection
            // 
            this._txtTimestampCorrection.Location = new System.Drawing.Point(240, 96);
            this._txtTimestampCorrection.Maximum = new decimal(new int[] {
            9999,
            0,
            0,
            0});
            this._txtTimestampCorrection.Minimum = new decimal(new int[] {
            9999,
            0,
            0,
            -2147483648});
            this._txtTimestampCorrection.Name = "_txtTimestampCorrection";
            this._txtTimestampCorrection.Size = new System.Drawing.Size(57, 23);
            this._txtTimestampCorrection.TabIndex = 11;
            this._txtTimestampCorrection.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this._txtTimestampCorrection.Value = new decimal(new int[] {
            9999,
            0,
            0,
            -2147483648});
            // 
            // _chkCameraTimestamp
            // 
            this._chkCameraTimestamp.AutoSize = true;
            this._chkCameraTimestamp.Location = new System.Drawing.Point(10, 76);
            this._chkCameraTimestamp.Name = "_chkCameraTimestamp";
            this._chkCameraTimestamp.Size = new System.Drawing.Size(269, 19);
            this._chkCameraTimestamp.TabIndex = 9;
            this._chkCameraTimestamp.Text = "%_chkCameraTimestamp%";
            this._chkCameraTimestamp.UseVisualStyleBackColor = true;
            this._chkCameraTimestamp.CheckedChanged += new System.EventHandler(this.AnyParameterChanged);
            // 
            // _gbxStreams
            // 
            this._gbxStreams.Controls.Add(this.label3);
            this._gbxStreams.Controls.Add(this.buffersList);
            this._gbxStreams.Location = new System.Drawing.Point(3, 135);
            this._gbxStreams.Name = "_gbxStreams";
            this._gbxStreams.Size = new System.Drawing.Size(454, 101);
            this._gbxStreams.TabIndex = 0;
            this._gbxStreams.TabStop = false;
            this._gbxStreams.Text = "%_gbxStreams%";
            this._gbxStreams.Visible = false;
            // 
            // _gbxShowStreams
            // 
            this._gbxShowStreams.Controls.Add(this._btnChangeStream);
            this._gbxShowStreams.Controls.Add(this.textBox1);
            this._gbxShowStreams.Location = new System.Drawing.Point(3, 135);
            this._gbxShowStreams.Name = "_gbxShowStreams";
            this._gbxShowStreams.Size = new System.Drawing.Size(454, 102);
            this._gbxShowStreams.TabIndex = 8;
            this._gbxShowStreams.TabStop = false;
            this._gbxShowStreams.Text = "%_gbxShowStreams%";
            // 
            // _btnChangeStream
            // 
            this._btnChangeStream.Location = new System.Drawing.Point(307, 22);
            this._btnChangeStream.Name = "_btnChangeStream";
            this._btnChangeStream.Size = new System.Drawing.Size(141, 65);
            this._btnChangeStream.TabIndex = 1;
            this._btnChangeStream.Text = "%_btnChangeStream%";
            this._btnChangeStream.UseVisualStyleBackColor = true;
            this._btnChangeStream.Click += new System.EventHandler(this.OnChangeStreamClick);
            // 
            // textBox1
            // 
            this.textBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBox1.Location = new System.Drawing.Point(10, 22);
            this.textBox1.Multiline = true;
            this.textBox1.Name = "textBox1";
            this.textBox1.ReadOnly = true;
            this.textBox1.Size = new System.Drawing.Size(275, 65);
            this.textBox1.TabIndex = 0;
            this.textBox1.Text = "%textBox1%";
            // 
            // BaslerSetupControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this._gbxStreams);
            this.Controls.Add(this._gbxShowStreams);
            this.Controls.Add(this._gbxConnection);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.Name = "BaslerSetupControl";
            this.Size = new System.Drawing.Size(460, 245);
            ((System.ComponentModel.ISupportInitialize)(this.timeoutInput)).EndInit();
            this._gbxConnection.ResumeLayout(false);
            this._gbxConnection.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._txtTimestampCorrection)).EndInit();
            this._gbxStreams.ResumeLayout(false);
            this._gbxStreams.PerformLayout();
            this._gbxShowStreams.ResumeLayout(false);
            this._gbxShowStreams.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private TextBox addressInput;
        private Button connectButton;
        private Label label1;
        private NumericUpDown timeoutInput;
        private Label label2;
        private ComboBox buffersList;
        private Label label3;
        private Label label4;
        private GroupBox _gbxConnection;
        private GroupBox _gbxStreams;
        private TextBox textBox1;
        private Button _btnChangeStream;
        private GroupBox _gbxShowStreams;
        private CheckBox _chkCameraTimestamp;
        private NumericUpDown _txtTimestampCorrection;
    }
}
