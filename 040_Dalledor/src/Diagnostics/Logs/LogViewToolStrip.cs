/*
 * Toolbar that lets the user pick which LogViewAppender a LogView reads, toggle its level filters,
 * pause or resume live updates, and clear it. The constructor lists every LogViewAppender from the
 * log repository and keeps the strip disabled. Assigning LogView copies the view's filter flags
 * onto the buttons, selects its appender and enables the strip. From then on, each button or combo
 * change writes straight into the view.
 */
namespace Dalledor.Diagnostics.Logs
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using Dalledor.Localization.WinForms;

    /// <summary>
    /// Предоставляет тулбар для работы с LogView.
    /// </summary>
    public partial class LogViewToolStrip : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LogViewToolStrip"/>.
        /// </summary>
        public LogViewToolStrip()
        {
            InitializeComponent();

            this.Localize(LocalizationScope);

            // Selecting index 0 fires SelectedIndexChanged, but _logView is still null here, so
            // the view is not touched until LogView is set.
            foreach (var appender in LogManager.GetRepository().GetAppenders<LogViewAppender>())
                _cmbAppenders.Items.Add(appender);

            if (_cmbAppenders.Items.Count > 0) _cmbAppenders.SelectedIndex = 0;

            // Stays disabled until the LogView setter enables it. The filter, play, pause and
            // advanced-filter handlers read _logView directly.
            _toolStrip.Enabled = false;

            _btnAdvancedFilter.Image = ICON_FILTER;
            _btnFatal.Image = ICON_FATAL_16;
            _btnError.Image = ICON_ERROR_16;
            _btnWarning.Image = ICON_WARNING_16;
            _btnInfo.Image = ICON_INFO_16;
            _btnDebug.Image = ICON_DEBUG_16;
        }

        public bool AllowAdvancedFilter
        {
            get { return _btnAdvancedFilter.Visible; }
            set { _btnAdvancedFilter.Visible = value; }
        }

        public LogView LogView
        {
            get { return _logView; }
            set
            {
                _logView = value;

                // Button states are copied from the view rather than pushed to it, so the view's
                // current filters win.
                if (_logView != null)
                {
                    _btnFatal.Checked = _logView.Filters.Fatal;
                    _btnError.Checked = _logView.Filters.Error;
                    _btnWarning.Checked = _logView.Filters.Warning;
                    _btnInfo.Checked = _logView.Filters.Info;
                    _btnDebug.Checked = _logView.Filters.Debug;
                    _btnTrace.Checked = _logView.Filters.Trace;

                    // Setting SelectedItem may fire SelectedIndexChanged, which assigns the same
                    // appender back to the view.
                    _cmbAppenders.SelectedItem = _logView.Appender;
                }

                _toolStrip.Enabled = _logView != null;
            }
        }

        /// <summary>
        /// These buttons have CheckOnClick, so Checked already holds the new state when Click runs.
        /// Each handler copies that state into the matching filter flag.
        /// </summary>
        private void btnFatal_Click(object sender, EventArgs e) { _logView.Filters.Fatal = ((ToolStripButton) sender).Checked; }
        private void btnError_Click(object sender, EventArgs e) { _logView.Filters.Error = ((ToolStripButton) sender).Checked; }
        private void btnWarning_Click(object sender, EventArgs e) { _logView.Filters.Warning = ((ToolStripButton) sender).Checked; }
        private void btnInfo_Click(object sender, EventArgs e) { _logView.Filters.Info = ((ToolStripButton) sender).Checked; }
        private void btnDebug_Click(object sender, EventArgs e) { _logView.Filters.Debug = ((ToolStripButton) sender).Checked; }
        private void _btnTrace_Click(object sender, EventArgs e) { _logView.Filters.Trace = ((ToolStripButton) sender).Checked; }

        /// <summary>
        /// Play and Pause lack CheckOnClick, so these two handlers set both Checked states
        /// themselves to keep exactly one of them checked.
        /// </summary>
        private void btnPlay_Click(object sender, EventArgs e)
        {
            _logView.EnableUpdates = true;
            _btnPlay.Checked = true;
            _btnPause.Checked = false;
        }

        private void btnPause_Click(object sender, EventArgs e)
        {
            _logView.EnableUpdates = false;
            _btnPlay.Checked = false;
            _btnPause.Checked = true;
        }

        /// <summary>
        /// Guarded because the constructor's initial selection runs before any LogView exists.
        /// </summary>
        private void cmbAppenders_SelectedIndexChanged(object sender, EventArgs e) { if (_logView != null) _logView.Appender = (LogViewAppender) _cmbAppenders.SelectedItem; }

        private void btnClear_Click(object sender, EventArgs e) { if (_logView != null) _logView.Clear(); }

        private void _btnAdvancedFilter_Click(object sender, EventArgs e) { _logView.Filters.ShowSetupForm(this); }

        /// <summary>
        /// Disposes the designer component container, if one was created, before the base control's
        /// own cleanup.
        /// </summary>
        protected override void Dispose(bool disposing) { if (disposing && (components != null)) components.Dispose(); base.Dispose(disposing); }

        private IContainer components;
        private ToolStrip _toolStrip;
        private ToolStripComboBox _cmbAppenders;
        private ToolStripButton _btnFatal;
        private ToolStripButton _btnError;
        private ToolStripButton _btnWarning;
        private ToolStripButton _btnInfo;
        private ToolStripButton _btnDebug;
        private ToolStripButton _btnPlay;
        private ToolStripButton _btnPause;
        private ToolStripButton _btnClear;
        private ToolStripButton _btnAdvancedFilter;
        private ToolStripButton _btnTrace;
        private LogView _logView;

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._toolStrip = new System.Windows.Forms.ToolStrip();
            this._cmbAppenders = new System.Windows.Forms.ToolStripComboBox();
            this._btnAdvancedFilter = new System.Windows.Forms.ToolStripButton();
            this._btnFatal = new System.Windows.Forms.ToolStripButton();
            this._btnError = new System.Windows.Forms.ToolStripButton();
            this._btnWarning = new System.Windows.Forms.ToolStripButton();
            this._btnInfo = new System.Windows.Forms.ToolStripButton();
            this._btnDebug = new System.Windows.Forms.ToolStripButton();
            this._btnPlay = new System.Windows.Forms.ToolStripButton();
            this._btnPause = new System.Windows.Forms.ToolStripButton();
            this._btnClear = new System.Windows.Forms.ToolStripButton();
            this._btnTrace = new System.Windows.Forms.ToolStripButton();
            System.Windows.Forms.ToolStripLabel toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
            System.Windows.Forms.ToolStripSeparator toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            System.Windows.Forms.ToolStripSeparator toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            System.Windows.Forms.ToolStripSeparator toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this._toolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStripLabel1
            // 
            toolStripLabel1.Name = "toolStripLabel1";
            toolStripLabel1.Size = new System.Drawing.Size(53, 22);
            toolStripLabel1.Text = "%Filter%";
            // 
            // toolStripSeparator5
            // 
            toolStripSeparator5.Name = "toolStripSeparator5";
            toolStripSeparator5.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripSeparator6
            // 
            toolStripSeparator6.Name = "toolStripSeparator6";
            toolStripSeparator6.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripSeparator1
            // 
            toolStripSeparator1.Name = "toolStripSeparator1";
            toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // _toolStrip
            // 
            this._toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            toolStripLabel1,
            this._cmbAppenders,
            this._btnAdvancedFilter,
            toolStripSeparator5,
            this._btnFatal,
            this._btnError,
            this._btnWarning,
            this._btnInfo,
            this._btnDebug,
            this._btnTrace,
            toolStripSeparator6,
            this._btnPlay,
            this._btnPause,
            toolStripSeparator1,
            this._btnClear});
            this._toolStrip.Location = new System.Drawing.Point(0, 0);
            this._toolStrip.Name = "_toolStrip";
            this._toolStrip.Size = new System.Drawing.Size(563, 25);
            this._toolStrip.TabIndex = 5;
            // 
            // _cmbAppenders
            // 
            this._cmbAppenders.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cmbAppenders.Name = "_cmbAppenders";
            this._cmbAppenders.Size = new System.Drawing.Size(150, 25);
            this._cmbAppenders.SelectedIndexChanged += new System.EventHandler(this.cmbAppenders_SelectedIndexChanged);
            // 
            // _btnAdvancedFilter
            // 
            this._btnAdvancedFilter.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._btnAdvancedFilter.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._btnAdvancedFilter.Name = "_btnAdvancedFilter";
            this._btnAdvancedFilter.Size = new System.Drawing.Size(23, 22);
            this._btnAdvancedFilter.Text = "%SetupFilter%";
            this._btnAdvancedFilter.Click += new System.EventHandler(this._btnAdvancedFilter_Click);
            // 
            // _btnFatal
            // 
            this._btnFatal.Checked = true;
            this._btnFatal.CheckOnClick = true;
            this._btnFatal.CheckState = System.Windows.Forms.CheckState.Checked;
            this._btnFatal.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._btnFatal.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._btnFatal.Name = "_btnFatal";
            this._btnFatal.Size = new System.Drawing.Size(23, 22);
            this._btnFatal.Text = "Fatal";
            this._btnFatal.Click += new System.EventHandler(this.btnFatal_Click);
            // 
            // _btnError
            // 
            this._btnError.Checked = true;
            this._btnError.CheckOnClick = true;
            this._btnError.CheckState = System.Windows.Forms.CheckState.Checked;
            this._btnError.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._btnError.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._btnError.Name = "_btnError";
            this._btnError.Size = new System.Drawing.Size(23, 22);
            this._btnError.Text = "Error";
            this._btnError.Click += new System.EventHandler(this.btnError_Click);
            // 
            // _btnWarning
            // 
            this._btnWarning.Checked = true;
            this._btnWarning.CheckOnClick = true;
            this._btnWarning.CheckState = System.Windows.Forms.CheckState.Checked;
            this._btnWarning.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._btnWarning.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._btnWarning.Name = "_btnWarning";
            this._btnWarning.Size = new System.Drawing.Size(23, 22);
            this._btnWarning.Text = "Warning";
            this._btnWarning.Click += new System.EventHandler(this.btnWarning_Click);
            // 
            // _btnInfo
            // 
            this._btnInfo.Checked = true;
            this._btnInfo.CheckOnClick = true;
            this._btnInfo.CheckState = System.Windows.Forms.CheckState.Checked;
            this._btnInfo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._btnInfo.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._btnInfo.Name = "_btnInfo";
            this._btnInfo.Size = new System.Drawing.Size(23, 22);
            this._btnInfo.Text = "Info";
            this._btnInfo.Click += new System.EventHandler(this.btnInfo_Click);
            // 
            // _btnDebug
            // 
            this._btnDebug.Checked = true;
            this._btnDebug.CheckOnClick = true;
            this._btnDebug.CheckState = System.Windows.Forms.CheckState.Checked;
            this._btnDebug.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._btnDebug.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._btnDebug.Name = "_btnDebug";
            this._btnDebug.Size = new System.Drawing.Size(23, 22);
            this._btnDebug.Text = "Debug";
            this._btnDebug.Click += new System.EventHandler(this.btnDebug_Click);
            // 
            // _btnPlay
            // 
            this._btnPlay.Checked = true;
            this._btnPlay.CheckState = System.Windows.Forms.CheckState.Checked;
            this._btnPlay.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._btnPlay.Image = global::Dalledor.Properties.Resources.play;
            this._btnPlay.ImageTransparentColor = System.Drawing.Color.White;
            this._btnPlay.Name = "_btnPlay";
            this._btnPlay.Size = new System.Drawing.Size(23, 22);
            this._btnPlay.Text = "Play";
            this._btnPlay.ToolTipText = "%PlayTip%";
            this._btnPlay.Click += new System.EventHandler(this.btnPlay_Click);
            // 
            // _btnPause
            // 
            this._btnPause.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._btnPause.Image = global::Dalledor.Properties.Resources.pause;
            this._btnPause.ImageTransparentColor = System.Drawing.Color.White;
            this._btnPause.Name = "_btnPause";
            this._btnPause.Size = new System.Drawing.Size(23, 22);
            this._btnPause.Text = "Pause";
            this._btnPause.ToolTipText = "%PauseTip%";
            this._btnPause.Click += new System.EventHandler(this.btnPause_Click);
            // 
            // _btnClear
            // 
            this._btnClear.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this._btnClear.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._btnClear.Name = "_btnClear";
            this._btnClear.Size = new System.Drawing.Size(58, 22);
            this._btnClear.Text = "%Clear%";
            this._btnClear.Click += new System.EventHandler(this.btnClear_Click);
            // 
            // _btnTrace
            // 
            this._btnTrace.Checked = true;
            this._btnTrace.CheckOnClick = true;
            this._btnTrace.CheckState = System.Windows.Forms.CheckState.Checked;
            this._btnTrace.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._btnTrace.Image = global::Dalledor.Properties.Resources.img_trace_small;
            this._btnTrace.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._btnTrace.Name = "_btnTrace";
            this._btnTrace.Size = new System.Drawing.Size(23, 22);
            this._btnTrace.Text = "Trace";
            this._btnTrace.Click += new System.EventHandler(this._btnTrace_Click);
            // 
            // LogViewToolStrip
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this._toolStrip);
            this.MaximumSize = new System.Drawing.Size(1920, 25);
            this.MinimumSize = new System.Drawing.Size(0, 25);
            this.Name = "LogViewToolStrip";
            this.Size = new System.Drawing.Size(563, 25);
            this._toolStrip.ResumeLayout(false);
            this._toolStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
