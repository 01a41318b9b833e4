namespace Dalledor.Diagnostics.Logs
{
    internal partial class ConfigurableFilterForm
    {
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Освободить все используемые ресурсы.
        /// </summary>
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
        /// Требуемый метод для поддержки конструктора — не изменяйте 
        /// содержимое этого метода с помощью редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.GroupBox groupBox1;
            System.Windows.Forms.GroupBox groupBox2;
            System.Windows.Forms.GroupBox groupBox3;
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this._btnSelectAll = new System.Windows.Forms.ToolStripButton();
            this._btnSelectNone = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this._btnExpandAll = new System.Windows.Forms.ToolStripButton();
            this._btnCollapseAll = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this._btnRefresh = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this._txtSearch = new System.Windows.Forms.ToolStripTextBox();
            this._btnSearch = new System.Windows.Forms.ToolStripButton();
            this._chkAllowAllLoggers = new System.Windows.Forms.CheckBox();
            this._treeLoggers = new System.Windows.Forms.TreeView();
            this._endTime = new System.Windows.Forms.DateTimePicker();
            this._startTime = new System.Windows.Forms.DateTimePicker();
            this._chkEndsWith = new System.Windows.Forms.CheckBox();
            this._endDate = new System.Windows.Forms.DateTimePicker();
            this._chkStartsWith = new System.Windows.Forms.CheckBox();
            this._startDate = new System.Windows.Forms.DateTimePicker();
            this._lstLevels = new System.Windows.Forms.ListView();
            this.columnHeader1 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this._images = new System.Windows.Forms.ImageList(this.components);
            this._btnOK = new System.Windows.Forms.Button();
            this._btnCancel = new System.Windows.Forms.Button();
            this._imgLevels = new System.Windows.Forms.ImageList(this.components);
            this._btnApply = new System.Windows.Forms.Button();
            groupBox1 = new System.Windows.Forms.GroupBox();
            groupBox2 = new System.Windows.Forms.GroupBox();
            groupBox3 = new System.Windows.Forms.GroupBox();
            groupBox1.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            groupBox2.SuspendLayout();
            groupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            groupBox1.Controls.Add(this.toolStrip1);
            groupBox1.Controls.Add(this._chkAllowAllLoggers);
            groupBox1.Controls.Add(this._treeLoggers);
            groupBox1.Location = new System.Drawing.Point(6, 8);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new System.Drawing.Size(288, 318);
            groupBox1.TabIndex = 1;
            groupBox1.TabStop = false;
            groupBox1.Text = "%ByMessageSource%";
            // 
            // toolStrip1
            // 
            this.toolStrip1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.toolStrip1.AutoSize = false;
            this.toolStrip1.Dock = System.Windows.Forms.DockStyle.None;
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._btnSelectAll,
            this._btnSelectNone,
            this.toolStripSeparator1,
            this._btnExpandAll,
            this._btnCollapseAll,
            this.toolStripSeparator3,
            this._btnRefresh,
            this.toolStripSeparator2,
            this._txtSearch,
            this._btnSearch});
            this.toolStrip1.Location = new System.Drawing.Point(6, 39);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(276, 25);
            this.toolStrip1.TabIndex = 1;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // _btnSelectAll
            // 
            this._btnSelectAll.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._btnSelectAll.Image = global::Dalledor.Properties.Resources.check;
            this._btnSelectAll.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._btnSelectAll.Name = "_btnSelectAll";
            this._btnSelectAll.Size = new System.Drawing.Size(23, 22);
            this._btnSelectAll.Text = "%SelectAll%";
            this._btnSelectAll.ToolTipText = "%SelectAllTip%";
            this._btnSelectAll.Click += new System.EventHandler(this._btnSelectAll_Click);
            // 
            // _btnSelectNone
            // 
            this._btnSelectNone.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._btnSelectNone.Image = global::Dalledor.Properties.Resources.uncheck;
            this._btnSelectNone.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._btnSelectNone.Name = "_btnSelectNone";
            this._btnSelectNone.Size = new System.Drawing.Size(23, 22);
            this._btnSelectNone.Text = "%SelectNone%";
            this._btnSelectNone.ToolTipText = "%SelectNoneTip%";
            this._btnSelectNone.Click += new System.EventHandler(this._btnSelectNone_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // _btnExpandAll
            // 
            this._btnExpandAll.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._btnExpandAll.Image = global::Dalledor.Properties.Resources.expand;
            this._btnExpandAll.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._btnExpandAll.Name = "_btnExpandAll";
            this._btnExpandAll.Size = new System.Drawing.Size(23, 22);
            this._btnExpandAll.Text = "%ExpandAll%";
            this._btnExpandAll.ToolTipText = "%ExpandAllTip%";
            this._btnExpandAll.Click += new System.EventHandler(this._btnExpandAll_Click);
            // 
            // _btnCollapseAll
            // 
            this._btnCollapseAll.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._btnCollapseAll.Image = global::Dalledor.Properties.Resources.collapse;
            this._btnCollapseAll.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._btnCollapseAll.Name = "_btnCollapseAll";
            this._btnCollapseAll.Size = new System.Drawing.Size(23, 22);
            this._btnCollapseAll.Text = "%CollapseAll%";
            this._btnCollapseAll.ToolTipText = "%CollapseAllTip%";
            this._btnCollapseAll.Click += new System.EventHandler(this._btnCollapseAll_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 25);
            // 
            // _btnRefresh
            // 
            this._btnRefresh.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._btnRefresh.Image = global::Dalledor.Properties.Resources.refresh;
            this._btnRefresh.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._btnRefresh.Name = "_btnRefresh";
            this._btnRefresh.Size = new System.Drawing.Size(23, 22);
            this._btnRefresh.Text = "%Refresh%";
            this._btnRefresh.ToolTipText = "%RefreshTip%";
            this._btnRefresh.Click += new System.EventHandler(this._btnRefresh_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
            // 
            // _txtSearch
            // 
            this._txtSearch.Name = "_txtSearch";
            this._txtSearch.Size = new System.Drawing.Size(100, 25);
            this._txtSearch.ToolTipText = "%SearchTip%";
            this._txtSearch.TextChanged += new System.EventHandler(this._txtSearch_TextChanged);
            // 
            // _btnSearch
            // 
            this._btnSearch.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._btnSearch.Image = global::Dalledor.Properties.Resources.search;
            this._btnSearch.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._btnSearch.Name = "_btnSearch";
            this._btnSearch.Size = new System.Drawing.Size(23, 22);
            this._btnSearch.Text = "%FindNext%";
            this._btnSearch.ToolTipText = "%FindNextTip%";
            this._btnSearch.Click += new System.EventHandler(this._btnSearch_Click);
            // 
            // _chkAllowAllLoggers
            // 
            this._chkAllowAllLoggers.AutoSize = true;
            this._chkAllowAllLoggers.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._chkAllowAllLoggers.Location = new System.Drawing.Point(6, 19);
            this._chkAllowAllLoggers.Name = "_chkAllowAllLoggers";
            this._chkAllowAllLoggers.Size = new System.Drawing.Size(132, 18);
            this._chkAllowAllLoggers.TabIndex = 0;
            this._chkAllowAllLoggers.Text = "%AllowAllSources%";
            this._chkAllowAllLoggers.UseVisualStyleBackColor = true;
            this._chkAllowAllLoggers.CheckedChanged += new System.EventHandler(this._chkAllowAllLoggers_CheckedChanged);
            // 
            // _treeLoggers
            // 
            this._treeLoggers.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._treeLoggers.CheckBoxes = true;
            this._treeLoggers.HideSelection = false;
            this._treeLoggers.Location = new System.Drawing.Point(6, 67);
            this._treeLoggers.Name = "_treeLoggers";
            this._treeLoggers.PathSeparator = ".";
            this._treeLoggers.Size = new System.Drawing.Size(276, 245);
            this._treeLoggers.TabIndex = 2;
            this._treeLoggers.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this._treeLoggers_AfterCheck);
            // 
            // groupBox2
            // 
            groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            groupBox2.Controls.Add(this._endTime);
            groupBox2.Controls.Add(this._startTime);
            groupBox2.Controls.Add(this._chkEndsWith);
            groupBox2.Controls.Add(this._endDate);
            groupBox2.Controls.Add(this._chkStartsWith);
            groupBox2.Controls.Add(this._startDate);
            groupBox2.Location = new System.Drawing.Point(300, 8);
            groupBox2.Name = "groupBox2";
            groupBox2.Size = new System.Drawing.Size(247, 115);
            groupBox2.TabIndex = 4;
            groupBox2.TabStop = false;
            groupBox2.Text = "%ByDate%";
            // 
            // _endTime
            // 
            this._endTime.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._endTime.CustomFormat = "HH:mm:ss";
            this._endTime.Enabled = false;
            this._endTime.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this._endTime.Location = new System.Drawing.Point(168, 87);
            this._endTime.Name = "_endTime";
            this._endTime.ShowUpDown = true;
            this._endTime.Size = new System.Drawing.Size(73, 22);
            this._endTime.TabIndex = 8;
            this._endTime.ValueChanged += new System.EventHandler(this.OnValueChanged);
            // 
            // _startTime
            // 
            this._startTime.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._startTime.CustomFormat = "HH:mm:ss";
            this._startTime.Enabled = false;
            this._startTime.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this._startTime.Location = new System.Drawing.Point(168, 40);
            this._startTime.Name = "_startTime";
            this._startTime.ShowUpDown = true;
            this._startTime.Size = new System.Drawing.Size(73, 22);
            this._startTime.TabIndex = 5;
            this._startTime.ValueChanged += new System.EventHandler(this.OnValueChanged);
            // 
            // _chkEndsWith
            // 
            this._chkEndsWith.AutoSize = true;
            this._chkEndsWith.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._chkEndsWith.Location = new System.Drawing.Point(6, 66);
            this._chkEndsWith.Name = "_chkEndsWith";
            this._chkEndsWith.Size = new System.Drawing.Size(112, 18);
            this._chkEndsWith.TabIndex = 6;
            this._chkEndsWith.Text = "%EndingWith%";
            this._chkEndsWith.UseVisualStyleBackColor = true;
            this._chkEndsWith.CheckedChanged += new System.EventHandler(this._chkEndsWith_CheckedChanged);
            // 
            // _endDate
            // 
            this._endDate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._endDate.Enabled = false;
            this._endDate.Location = new System.Drawing.Point(6, 87);
            this._endDate.Name = "_endDate";
            this._endDate.Size = new System.Drawing.Size(156, 22);
            this._endDate.TabIndex = 7;
            this._endDate.ValueChanged += new System.EventHandler(this.OnValueChanged);
            // 
            // _chkStartsWith
            // 
            this._chkStartsWith.AutoSize = true;
            this._chkStartsWith.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._chkStartsWith.Location = new System.Drawing.Point(6, 19);
            this._chkStartsWith.Name = "_chkStartsWith";
            this._chkStartsWith.Size = new System.Drawing.Size(116, 18);
            this._chkStartsWith.TabIndex = 3;
            this._chkStartsWith.Text = "%StartingWith%";
            this._chkStartsWith.UseVisualStyleBackColor = true;
            this._chkStartsWith.CheckedChanged += new System.EventHandler(this._chkStartsWith_CheckedChanged);
            // 
            // _startDate
            // 
            this._startDate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._startDate.Enabled = false;
            this._startDate.Location = new System.Drawing.Point(6, 40);
            this._startDate.Name = "_startDate";
            this._startDate.Size = new System.Drawing.Size(156, 22);
            this._startDate.TabIndex = 4;
            this._startDate.ValueChanged += new System.EventHandler(this.OnValueChanged);
            // 
            // groupBox3
            // 
            groupBox3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            groupBox3.Controls.Add(this._lstLevels);
            groupBox3.Location = new System.Drawing.Point(300, 129);
            groupBox3.Name = "groupBox3";
            groupBox3.Size = new System.Drawing.Size(247, 197);
            groupBox3.TabIndex = 5;
            groupBox3.TabStop = false;
            groupBox3.Text = "%ByLevel%";
            // 
            // _lstLevels
            // 
            this._lstLevels.CheckBoxes = true;
            this._lstLevels.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
            this._lstLevels.FullRowSelect = true;
            this._lstLevels.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this._lstLevels.Location = new System.Drawing.Point(6, 19);
            this._lstLevels.Name = "_lstLevels";
            this._lstLevels.Size = new System.Drawing.Size(235, 172);
            this._lstLevels.TabIndex = 9;
            this._lstLevels.UseCompatibleStateImageBehavior = false;
            this._lstLevels.View = System.Windows.Forms.View.Details;
            this._lstLevels.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this._lstLevels_ItemCheck);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Width = 220;
            // 
            // _images
            // 
            this._images.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this._images.ImageSize = new System.Drawing.Size(16, 16);
            this._images.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // _btnOK
            // 
            this._btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._btnOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._btnOK.Location = new System.Drawing.Point(310, 332);
            this._btnOK.Name = "_btnOK";
            this._btnOK.Size = new System.Drawing.Size(75, 23);
            this._btnOK.TabIndex = 10;
            this._btnOK.Text = "%OK%";
            this._btnOK.UseVisualStyleBackColor = true;
            this._btnOK.Click += new System.EventHandler(this._btnOK_Click);
            // 
            // _btnCancel
            // 
            this._btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._btnCancel.Location = new System.Drawing.Point(391, 332);
            this._btnCancel.Name = "_btnCancel";
            this._btnCancel.Size = new System.Drawing.Size(75, 23);
            this._btnCancel.TabIndex = 11;
            this._btnCancel.Text = "%Cancel%";
            this._btnCancel.UseVisualStyleBackColor = true;
            // 
            // _imgLevels
            // 
            this._imgLevels.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this._imgLevels.ImageSize = new System.Drawing.Size(16, 16);
            this._imgLevels.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // _btnApply
            // 
            this._btnApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._btnApply.Enabled = false;
            this._btnApply.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._btnApply.Location = new System.Drawing.Point(472, 332);
            this._btnApply.Name = "_btnApply";
            this._btnApply.Size = new System.Drawing.Size(75, 23);
            this._btnApply.TabIndex = 12;
            this._btnApply.Text = "%Apply%";
            this._btnApply.UseVisualStyleBackColor = true;
            this._btnApply.Click += new System.EventHandler(this._btnApply_Click);
            // 
            // ConfigurableFilterForm
            // 
            this.AcceptButton = this._btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this._btnCancel;
            this.ClientSize = new System.Drawing.Size(553, 362);
            this.Controls.Add(groupBox3);
            this.Controls.Add(groupBox2);
            this.Controls.Add(this._btnApply);
            this.Controls.Add(this._btnCancel);
            this.Controls.Add(this._btnOK);
            this.Controls.Add(groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConfigurableFilterForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "%Title%";
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            groupBox2.ResumeLayout(false);
            groupBox2.PerformLayout();
            groupBox3.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private static Dalledor.Localization.LocalizationScope LocalizationScope { get; }
            = new Dalledor.Localization.LocalizationScope("Dalledor.Diagnostics.Logs.ConfigurableFilterForm");

        private System.Windows.Forms.TreeView _treeLoggers;
        private System.Windows.Forms.ImageList _images;
        private System.Windows.Forms.CheckBox _chkAllowAllLoggers;
        private System.Windows.Forms.Button _btnOK;
        private System.Windows.Forms.Button _btnCancel;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton _btnSelectAll;
        private System.Windows.Forms.ToolStripButton _btnSelectNone;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton _btnExpandAll;
        private System.Windows.Forms.ToolStripButton _btnCollapseAll;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripTextBox _txtSearch;
        private System.Windows.Forms.ToolStripButton _btnSearch;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripButton _btnRefresh;
        private System.Windows.Forms.DateTimePicker _startDate;
        private System.Windows.Forms.DateTimePicker _endTime;
        private System.Windows.Forms.DateTimePicker _startTime;
        private System.Windows.Forms.CheckBox _chkEndsWith;
        private System.Windows.Forms.DateTimePicker _endDate;
        private System.Windows.Forms.CheckBox _chkStartsWith;
        private System.Windows.Forms.ListView _lstLevels;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ImageList _imgLevels;
        private System.Windows.Forms.Button _btnApply;
    }
}
