using System.ComponentModel;
using System.Windows.Forms;
using CarControl.Controls;

namespace CarControl.Framework.Triggers
{
    partial class TriggerForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private GroupBox _gbMetadata;
        private TextBox _txtTriggerComment;
        private TextBox _txtTriggerName;
        private Label _lblTriggerDescription;
        private Label _lblTriggerName;
        private Button _btnOK;
        private Button _btnCancel;
        private GroupBox _gbConditions;
        private ItemsControl _lstConditions;
        private Button _btnRemoveCondition;
        private Button _btnAddCondition;
        private GroupBox _gbEvent;
        private Button _btnSelectEvent;
        private Panel _pnlActivator;
        private GroupBox _gbActions;
        private Button _btnMoveActionDown;
        private Button _btnMoveActionUp;
        private ItemsControl _lstActions;
        private Button _btnRemoveAction;
        private Button _btnAddAction;
        private TableLayoutPanel _tableLayoutPanel;
        private CheckBox _chkEnabled;
        private Panel panel1;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TriggerForm));
            this._gbMetadata = new System.Windows.Forms.GroupBox();
            this._chkEnabled = new System.Windows.Forms.CheckBox();
            this._txtTriggerComment = new System.Windows.Forms.TextBox();
            this._txtTriggerName = new System.Windows.Forms.TextBox();
            this._lblTriggerDescription = new System.Windows.Forms.Label();
            this._lblTriggerName = new System.Windows.Forms.Label();
            this._btnOK = new System.Windows.Forms.Button();
            this._btnCancel = new System.Windows.Forms.Button();
            this._gbConditions = new System.Windows.Forms.GroupBox();
            this._lstConditions = new CarControl.Controls.ItemsControl();
            this._btnRemoveCondition = new System.Windows.Forms.Button();
            this._btnAddCondition = new System.Windows.Forms.Button();
            this._gbEvent = new System.Windows.Forms.GroupBox();
            this._btnSelectEvent = new System.Windows.Forms.Button();
            this._pnlActivator = new System.Windows.Forms.Panel();
            this._gbActions = new System.Windows.Forms.GroupBox();
            this._btnMoveActionDown = new System.Windows.Forms.Button();
            this._btnMoveActionUp = new System.Windows.Forms.Button();
            this._lstActions = new CarControl.Controls.ItemsControl();
            this._btnRemoveAction = new System.Windows.Forms.Button();
            this._btnAddAction = new System.Windows.Forms.Button();
            this._tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.panel1 = new System.Windows.Forms.Panel();
            this._gbMetadata.SuspendLayout();
            this._gbConditions.SuspendLayout();
            this._gbEvent.SuspendLayout();
            this._gbActions.SuspendLayout();
            this._tableLayoutPanel.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _gbMetadata
            // 
            this._tableLayoutPanel.SetColumnSpan(this._gbMetadata, 2);
            this._gbMetadata.Controls.Add(this._chkEnabled);
            this._gbMetadata.Controls.Add(this._txtTriggerComment);
            this._gbMetadata.Controls.Add(this._txtTriggerName);
            this._gbMetadata.Controls.Add(this._lblTriggerDescription);
            this._gbMetadata.Controls.Add(this._lblTriggerName);
            this._gbMetadata.Dock = System.Windows.Forms.DockStyle.Fill;
            this._gbMetadata.Location = new System.Drawing.Point(3, 0);
            this._gbMetadata.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
            this._gbMetadata.Name = "_gbMetadata";
            this._gbMetadata.Size = new System.Drawing.Size(859, 47);
            this._gbMetadata.TabIndex = 0;
            this._gbMetadata.TabStop = false;
            this._gbMetadata.Text = "%Parameters%";
            // 
            // _chkEnabled
            // 
            this._chkEnabled.AutoSize = true;
            this._chkEnabled.Location = new System.Drawing.Point(6, 20);
            this._chkEnabled.Name = "_chkEnabled";
            this._chkEnabled.Size = new System.Drawing.Size(84, 17);
            this._chkEnabled.TabIndex = 4;
            this._chkEnabled.Text = "//enabled//";
            this._chkEnabled.UseVisualStyleBackColor = true;
            this._chkEnabled.CheckedChanged += new System.EventHandler(this.OnEnabledCheckedChanged);
            // 
            // _txtTriggerComment
            // 
            this._txtTriggerComment.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this._txtTriggerComment.Location = new System.Drawing.Point(553, 18);
            this._txtTriggerComment.Name = "_txtTriggerComment";
            this._txtTriggerComment.Size = new System.Drawing.Size(300, 20);
            this._txtTriggerComment.TabIndex = 3;
            // 
            // _txtTriggerName
            // 
            this._txtTriggerName.Location = new System.Drawing.Point(205, 18);
            this._txtTriggerName.MaxLength = 50;
            this._txtTriggerName.Name = "_txtTriggerName";
            this._txtTriggerName.Size = new System.Drawing.Size(216, 20);
            this._txtTriggerName.TabIndex = 1;
            this._txtTriggerName.Text = "%DefaultTriggerName%";
            // 
            // _lblTriggerDescription
            // 
            this._lblTriggerDescription.AutoSize = true;
            this._lblTriggerDescription.Location = new System.Drawing.Point(438, 21);
            this._lblTriggerDescription.Name = "_lblTriggerDescription";
            this._lblTriggerDescription.Size = new System.Drawing.Size(67, 13);
            this._lblTriggerDescription.TabIndex = 2;
            this._lblTriggerDescription.Text = "%Comment%";
            // 
            // _lblTriggerName
            // 
            this._lblTriggerName.AutoSize = true;
            this._lblTriggerName.Location = new System.Drawing.Point(115, 21);
            this._lblTriggerName.Name = "_lblTriggerName";
            this._lblTriggerName.Size = new System.Drawing.Size(84, 13);
            this._lblTriggerName.TabIndex = 0;
            this._lblTriggerName.Text = "%TriggerName%";
            // 
            // _btnOK
            // 
            this._btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._btnOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._btnOK.Location = new System.Drawing.Point(706, 10);
            this._btnOK.Name = "_btnOK";
            this._btnOK.Size = new System.Drawing.Size(75, 23);
            this._btnOK.TabIndex = 4;
            this._btnOK.Text = "%OK%";
            this._btnOK.UseVisualStyleBackColor = true;
            this._btnOK.Click += new System.EventHandler(this.OnOKButtonClick);
            // 
            // _btnCancel
            // 
            this._btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._btnCancel.Location = new System.Drawing.Point(787, 10);
            this._btnCancel.Name = "_btnCancel";
            this._btnCancel.Size = new System.Drawing.Size(75, 23);
            this._btnCancel.TabIndex = 5;
            this._btnCancel.Text = "%Cancel%";
            this._btnCancel.UseVisualStyleBackColor = true;
            this._btnCancel.Click += new System.EventHandler(this.OnCancelButtonClick);
            // 
            // _gbConditions
            // 
            this._gbConditions.Controls.Add(this._lstConditions);
            this._gbConditions.Controls.Add(this._btnRemoveCondition);
            this._gbConditions.Controls.Add(this._btnAddCondition);
            this._gbConditions.Dock = System.Windows.Forms.DockStyle.Fill;
            this._gbConditions.Location = new System.Drawing.Point(3, 402);
            this._gbConditions.Name = "_gbConditions";
            this._gbConditions.Size = new System.Drawing.Size(426, 182);
            this._gbConditions.TabIndex = 3;
            this._gbConditions.TabStop = false;
            this._gbConditions.Text = "%Conditions%";
            // 
            // _lstConditions
            // 
            this._lstConditions.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this._lstConditions.AutoScroll = true;
            this._lstConditions.BackColor = System.Drawing.SystemColors.Window;
            this._lstConditions.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._lstConditions.Location = new System.Drawing.Point(6, 19);
            this._lstConditions.Name = "_lstConditions";
            this._lstConditions.SelectedControl = null;
            this._lstConditions.Size = new System.Drawing.Size(414, 128);
            this._lstConditions.TabIndex = 0;
            // 
            // _btnRemoveCondition
            // 
            this._btnRemoveCondition.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._btnRemoveCondition.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._btnRemoveCondition.Location = new System.Drawing.Point(345, 153);
            this._btnRemoveCondition.Name = "_btnRemoveCondition";
            this._btnRemoveCondition.Size = new System.Drawing.Size(75, 23);
            this._btnRemoveCondition.TabIndex = 2;
            this._btnRemoveCondition.Text = "%RemoveCondition%";
            this._btnRemoveCondition.UseVisualStyleBackColor = true;
            this._btnRemoveCondition.Click += new System.EventHandler(this.OnRemoveConditionButtonClick);
            // 
            // _btnAddCondition
            // 
            this._btnAddCondition.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._btnAddCondition.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._btnAddCondition.Location = new System.Drawing.Point(264, 153);
            this._btnAddCondition.Name = "_btnAddCondition";
            this._btnAddCondition.Size = new System.Drawing.Size(75, 23);
            this._btnAddCondition.TabIndex = 1;
            this._btnAddCondition.Text = "%AddCondition%";
            this._btnAddCondition.UseVisualStyleBackColor = true;
            this._btnAddCondition.Click += new System.EventHandler(this.OnAddConditionButtonClick);
            // 
            // _gbEvent
            // 
            this._gbEvent.Controls.Add(this._btnSelectEvent);
            this._gbEvent.Controls.Add(this._pnlActivator);
            this._gbEvent.Dock = System.Windows.Forms.DockStyle.Fill;
            this._gbEvent.Location = new System.Drawing.Point(3, 53);
            this._gbEvent.Name = "_gbEvent";
            this._gbEvent.Size = new System.Drawing.Size(426, 343);
            this._gbEvent.TabIndex = 1;
            this._gbEvent.TabStop = false;
            this._gbEvent.Text = "%Activators%";
            // 
            // _btnSelectEvent
            // 
            this._btnSelectEvent.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._btnSelectEvent.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._btnSelectEvent.Location = new System.Drawing.Point(345, 314);
            this._btnSelectEvent.Name = "_btnSelectEvent";
            this._btnSelectEvent.Size = new System.Drawing.Size(75, 23);
            this._btnSelectEvent.TabIndex = 1;
            this._btnSelectEvent.Text = "%SelectEvent%";
            this._btnSelectEvent.UseVisualStyleBackColor = true;
            this._btnSelectEvent.Click += new System.EventHandler(this.OnSelectEventButtonClick);
            // 
            // _pnlActivator
            // 
            this._pnlActivator.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this._pnlActivator.AutoScroll = true;
            this._pnlActivator.BackColor = System.Drawing.SystemColors.Window;
            this._pnlActivator.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._pnlActivator.Location = new System.Drawing.Point(6, 19);
            this._pnlActivator.Name = "_pnlActivator";
            this._pnlActivator.Size = new System.Drawing.Size(414, 289);
            this._pnlActivator.TabIndex = 0;
            // 
            // _gbActions
            // 
            this._gbActions.Controls.Add(this._btnMoveActionDown);
            this._gbActions.Controls.Add(this._btnMoveActionUp);
            this._gbActions.Controls.Add(this._lstActions);
            this._gbActions.Controls.Add(this._btnRemoveAction);
            this._gbActions.Controls.Add(this._btnAddAction);
            this._gbActions.Dock = System.Windows.Forms.DockStyle.Fill;
            this._gbActions.Location = new System.Drawing.Point(435, 53);
            this._gbActions.Name = "_gbActions";
            this._tableLayoutPanel.SetRowSpan(this._gbActions, 2);
            this._gbActions.Size = new System.Drawing.Size(427, 531);
            this._gbActions.TabIndex = 2;
            this._gbActions.TabStop = false;
            this._gbActions.Text = "%Actions%";
            // 
            // _btnMoveActionDown
            // 
            this._btnMoveActionDown.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._btnMoveActionDown.Image = ((System.Drawing.Image)(resources.GetObject("_btnMoveActionDown.Image")));
            this._btnMoveActionDown.Location = new System.Drawing.Point(398, 502);
            this._btnMoveActionDown.Name = "_btnMoveActionDown";
            this._btnMoveActionDown.Size = new System.Drawing.Size(23, 23);
            this._btnMoveActionDown.TabIndex = 4;
            this._btnMoveActionDown.UseVisualStyleBackColor = true;
            this._btnMoveActionDown.Click += new System.EventHandler(this.OnMoveActionDownButtonClick);
            // 
            // _btnMoveActionUp
            // 
            this._btnMoveActionUp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._btnMoveActionUp.Image = ((System.Drawing.Image)(resources.GetObject("_btnMoveActionUp.Image")));
            this._btnMoveActionUp.Location = new System.Drawing.Point(369, 502);
            this._btnMoveActionUp.Name = "_btnMoveActionUp";
            this._btnMoveActionUp.Size = new System.Drawing.Size(23, 23);
            this._btnMoveActionUp.TabIndex = 3;
            this._btnMoveActionUp.UseVisualStyleBackColor = true;
            this._btnMoveActionUp.Click += new System.EventHandler(this.OnMoveActionUpButtonClick);
            // 
            // _lstActions
            // 
            this._lstActions.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this._lstActions.AutoScroll = true;
            this._lstActions.BackColor = System.Drawing.SystemColors.Window;
            this._lstActions.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._lstActions.Location = new System.Drawing.Point(6, 19);
            this._lstActions.Name = "_lstActions";
            this._lstActions.SelectedControl = null;
            this._lstActions.Size = new System.Drawing.Size(415, 477);
            this._lstActions.TabIndex = 0;
            // 
            // _btnRemoveAction
            // 
            this._btnRemoveAction.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._btnRemoveAction.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._btnRemoveAction.Location = new System.Drawing.Point(288, 502);
            this._btnRemoveAction.Name = "_btnRemoveAction";
            this._btnRemoveAction.Size = new System.Drawing.Size(75, 23);
            this._btnRemoveAction.TabIndex = 2;
            this._btnRemoveAction.Text = "%RemoveAction%";
            this._btnRemoveAction.UseVisualStyleBackColor = true;
            this._btnRemoveAction.Click += new System.EventHandler(this.OnRemoveActionButtonClick);
            // 
            // _btnAddAction
            // 
            this._btnAddAction.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._btnAddAction.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._btnAddAction.Location = new System.Drawing.Point(207, 502);
            this._btnAddAction.Name = "_btnAddAction";
            this._btnAddAction.Size = new System.Drawing.Size(75, 23);
            this._btnAddAction.TabIndex = 1;
            this._btnAddAction.Text = "%AddAction%";
            this._btnAddAction.UseVisualStyleBackColor = true;
            this._btnAddAction.Click += new System.EventHandler(this.OnAddActionButtonClick);
            // 
            // _tableLayoutPanel
            // 
            this._tableLayoutPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this._tableLayoutPanel.ColumnCount = 2;
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this._tableLayoutPanel.Controls.Add(this._gbMetadata, 0, 0);
            this._tableLayoutPanel.Controls.Add(this._gbActions, 1, 1);
            this._tableLayoutPanel.Controls.Add(this._gbEvent, 0, 1);
            this._tableLayoutPanel.Controls.Add(this._gbConditions, 0, 2);
            this._tableLayoutPanel.Controls.Add(this.panel1, 0, 3);
            this._tableLayoutPanel.Location = new System.Drawing.Point(6, 12);
            this._tableLayoutPanel.Name = "_tableLayoutPanel";
            this._tableLayoutPanel.RowCount = 4;
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 50F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 65F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 35F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this._tableLayoutPanel.Size = new System.Drawing.Size(865, 628);
            this._tableLayoutPanel.TabIndex = 0;
            // 
            // panel1
            // 
            this._tableLayoutPanel.SetColumnSpan(this.panel1, 2);
            this.panel1.Controls.Add(this._btnOK);
            this.panel1.Controls.Add(this._btnCancel);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 587);
            this.panel1.Margin = new System.Windows.Forms.Padding(0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(865, 41);
            this.panel1.TabIndex = 4;
            // 
            // TriggerForm
            // 
            this.AcceptButton = this._btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this._btnCancel;
            this.ClientSize = new System.Drawing.Size(878, 641);
            this.Controls.Add(this._tableLayoutPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(894, 680);
            this.Name = "TriggerForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "%TriggerForm%";
            this._gbMetadata.ResumeLayout(false);
            this._gbMetadata.PerformLayout();
            this._gbConditions.ResumeLayout(false);
            this._gbEvent.ResumeLayout(false);
            this._gbActions.ResumeLayout(false);
            this._tableLayoutPanel.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
