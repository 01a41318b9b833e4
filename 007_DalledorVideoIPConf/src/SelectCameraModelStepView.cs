/*
 * Lets the user pick a camera model from a catalog of manufacturers and their models, narrowed by
 * search text, and can probe the configured address to find which listed model answers. OnLoad
 * builds a CameraConnectionStringsDatabase, fills it through iSpyDatabaseSource and binds the
 * filtered manufacturers. Choosing a manufacturer binds its models, filtered by the same query,
 * and typing in the search box refilters the manufacturers. The Manufacturers and Models setters
 * are the only places that rebind the list boxes. Detection probes on a background task while a
 * modal progress form is shown, and the user can cancel it through a shared token.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Media;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Dalledor.Localization;
using Dalledor.Localization.WinForms;

namespace Dalledor.Video.IPConf
{
    internal class SelectCameraModelStepView : UserControl
    {
        /// <summary>
        /// Prefix for every string id, shared by GetLocalizedString and the Localize call in the
        /// constructor.
        /// </summary>
        private static LocalizationScope LocalizationScope { get; } =
        new LocalizationScope("Video.IPConf.SelectCameraModelStepView");

        /// <summary>
        /// The key is built as the scope plus the id. When a call passes no fallback, the fallback
        /// is null.
        /// </summary>
        private string GetLocalizedString(string stringId, string fallback = null)
        {
            return Locale.Current.GetString(LocalizationScope + stringId, fallback);
        }

        public SelectCameraModelStepView(ConfigurationContext context)
        {
            Verify.Argument.IsNotNull(context, nameof(context));

            Context = context;

            // Localize runs after InitializeComponent because the controls it localizes must exist
            // first.
            InitializeComponent();

            this.Localize(LocalizationScope);
        }

        private ConfigurationContext Context { get; }

        /// <summary>
        /// Created in OnLoad. FilterQuery and the initial binding read its Manufacturers list.
        /// </summary>
        private CameraConnectionStringsDatabase _database;
        private IReadOnlyList<CameraManufacturer> _manufacturers;
        private IReadOnlyList<CameraModel> _models;
        /// <summary>
        /// Starts as null. Filter treats a null query the same as a blank one and returns the lists
        /// unfiltered.
        /// </summary>
        private string _filterQuery;

        /// <summary>
        /// Null when no row is selected or the selected item is not a CameraModel.
        /// </summary>
        public CameraModel SelectedModel => _lstModels.SelectedItem as CameraModel;

        private IReadOnlyList<CameraManufacturer> Manufacturers
        {
            get { return _manufacturers; }
            set
            {
                // Rebinding is skipped when the same instance comes back. Filter returns its input
                // list as is for a blank query, so clearing an already blank search does not
                // rebind.
                if (!ReferenceEquals(_manufacturers, value))
                {
                    _manufacturers = value;
                    _lstManufacturers.DataSource = _manufacturers;
                }
            }
        }

        private IReadOnlyList<CameraModel> Models
        {
            get { return _models; }
            set
            {
                if (!ReferenceEquals(_models, value))
                {
                    _models = value;
                    _lstModels.DataSource = _models;
                }
            }
        }

        private string FilterQuery
        {
            get
            {
                return _filterQuery;
            }
            set
            {
                // The value arrives already trimmed, so typing "abc " after "abc" changes nothing
                // here.
                if (_filterQuery != value)
                {
                    _filterQuery = value;
                    // Only the manufacturer list is refiltered here. The model list is refiltered
                    // with this query in _lstManufacturers_SelectedIndexChanged.
                    Manufacturers = Filter(_database.Manufacturers, FilterQuery);
                }
            }
        }

        /// <summary>
        /// A null list, or a null or whitespace query, returns the same instance. Otherwise a new
        /// list is built from the manufacturers that match.
        /// </summary>
        private static IReadOnlyList<CameraManufacturer> Filter(IReadOnlyList<CameraManufacturer> manufacturers, string query)
        {
            if (manufacturers == null || string.IsNullOrWhiteSpace(query))
            {
                return manufacturers;
            }
            return manufacturers.Where(m => Filter(m, query)).ToList();
        }

        private static IReadOnlyList<CameraModel> Filter(IReadOnlyList<CameraModel> models, string query)
        {
            if (models == null || string.IsNullOrWhiteSpace(query))
            {
                return models;
            }
            return models.Where(m => Filter(m, query)).ToList();
        }

        /// <summary>
        /// A manufacturer matches if its name contains the query, ignoring case, or if any of its
        /// models matches. A query found only in one model's name still keeps that model's
        /// manufacturer.
        /// </summary>
        private static bool Filter(CameraManufacturer manufacturer, string query)
        {
            if (manufacturer == null)
            {
                return false;
            }
            if (manufacturer.Name.IndexOf(query, 0, StringComparison.InvariantCultureIgnoreCase) >= 0)
            {
                return true;
            }
            foreach (var model in manufacturer.Models)
            {
                if (Filter(model, query))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Because the manufacturer name also counts, the query "nor" against manufacturer "North"
        /// keeps every North model, even when no model name contains "nor".
        /// </summary>
        private static bool Filter(CameraModel model, string query)
        {
            if (model == null)
            {
                return false;
            }
            if (model.Name.IndexOf(query, 0, StringComparison.InvariantCultureIgnoreCase) >= 0)
            {
                return true;
            }
            if (model.Manufacturer.Name.IndexOf(query, 0, StringComparison.InvariantCultureIgnoreCase) >= 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The ONVIF hint panel is shown only when the address scan produced ONVIF device info with
        /// at least one connection string. A missing scan result or missing info hides it.
        /// </summary>
        internal void UpdateState()
        {
            var info = Context.AddressScanResult?.GetResult<OnvifDeviceInfo>();
            _pnlDetectedByOnvif.Visible = (info?.ConnectionStrings != null && info.ConnectionStrings.Count > 0);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // A new database is built on each load, and the first binding uses whatever query is
            // already set.
            _database = new CameraConnectionStringsDatabase();
            new iSpyDatabaseSource().Load(_database);
            Manufacturers = Filter(_database.Manufacturers, FilterQuery);
        }

        private void _lstManufacturers_SelectedIndexChanged(object sender, EventArgs e)
        {
            var manufacturer = _lstManufacturers.SelectedItem as CameraManufacturer;
            Models = Filter(manufacturer?.Models, FilterQuery);
            // Detection is enabled only for a real manufacturer other than Unknown with more than
            // one model left after filtering. With a single model there is nothing to tell apart.
            _btnDetectModel.Enabled = (manufacturer != null) && (manufacturer != CameraManufacturer.Unknown) && Models.Count > 1;
        }

        private void _txtSearch_TextChanged(object sender, EventArgs e)
        {
            FilterQuery = _txtSearch.Text.Trim();
        }

        private IPCameraConnectionConfiguration GetConfiguration(CameraConnectionString cstr)
        {
            string host = Context.Address;
            if (cstr.Port.HasValue)
            {
                host = host + ":" + cstr.Port.Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
            var rsrc = cstr.RelativeUrl;
            if (rsrc.StartsWith("/"))
            {
                rsrc = rsrc.Substring(1);
            }
            return new IPCameraConnectionConfiguration(cstr.Protocol, host, rsrc, Context.Username, Context.Password, null);
        }

        /// <summary>
        /// Tests every connection string of every currently shown model, in list order, and stops
        /// at the first success. With fewer than two models it only beeps.
        /// </summary>
        private void _btnDetectModel_Click(object sender, EventArgs e)
        {
            var models = Models;
            if (models == null || models.Count < 2)
            {
                SystemSounds.Asterisk?.Play();
                return;
            }
            CameraModel detectedModel = null;
            using (var cts = new CancellationTokenSource())
            {
                using (var progressForm = new ProgressForm
                {
                    Text = GetLocalizedString("DetectingModelTitle"),
                    Message = GetLocalizedString("DetectingModelMessage"),
                    ProgressBarStyle = ProgressBarStyle.Marquee,
                    CanCancel = true
                })
                {
                    // Cancellation is checked before each test, so a test already running finishes
                    // before the loop stops.
                    progressForm.CancellationRequested += (s, x) => cts.Cancel();
                    // The work starts from Shown so that it begins once the modal dialog is up.
                    // ShowDialog below blocks until the finally block closes the form.
                    progressForm.Shown += async (s, x) =>
                    {
                        var cancellationToken = cts.Token;
                        try
                        {
                            // The token is also given to Task.Run, so a cancel made before the
                            // task starts skips the loop entirely.
                            await Task.Run(() =>
                            {
                                foreach (var model in models)
                                {
                                    foreach (var cstr in model.ConnectionStrings)
                                    {
                                        cancellationToken.ThrowIfCancellationRequested();
                                        var testResult = ConnectionStringTester.TestConnectionString(GetConfiguration(cstr));
                                        if (testResult == TestResult.Success)
                                        {
                                            // This captured local is written on the worker thread
                                            // and read only after ShowDialog returns.
                                            detectedModel = model;
                                        }
                                        // The break here leaves the connection strings of the
                                        // current model, and the check below leaves the model
                                        // loop.
                                        if (detectedModel != null)
                                        {
                                            break;
                                        }
                                    }
                                    if (detectedModel != null)
                                    {
                                        break;
                                    }
                                }
                            }, cancellationToken);
                        }
                        catch {
                            // Ignore
                        }
                        finally
                        {
                            // Closing in finally ends the dialog on success, cancel or an
                            // exception swallowed by the catch. In every case control returns to
                            // the code after ShowDialog.
                            progressForm.Close();
                        }
                    };
                    progressForm.ShowDialog(this);
                }
            }

            // A cancelled or failed run leaves detectedModel null and shows the warning. On
            // success, the found model came from Models, so it can be selected in the bound list.
            if (detectedModel != null)
            {
                // The fallback text is used only when the localized "DetectingModelSuccess" string
                // is absent, and the model name fills its {0} slot.
                var message = string.Format(Dalledor.Localization.Locale.Current.Culture, GetLocalizedString("DetectingModelSuccess", "ModelDetected: {0}"), detectedModel.Name);
                MessageBox.Show(this, message, GetLocalizedString("DetectingModelTitle"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                _lstModels.SelectedItem = detectedModel;
            }
            else
            {
                MessageBox.Show(this, GetLocalizedString("DetectingModelFailure"), GetLocalizedString("DetectingModelTitle"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer's component container only on an explicit dispose, not during
            // finalization.
            if (disposing && (components != null))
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectCameraModelStepView));
            System.Windows.Forms.PictureBox _pctOnvifLogo;
            this._lstManufacturers = new System.Windows.Forms.ListBox();
            this._lstModels = new System.Windows.Forms.ListBox();
            this._btnDetectModel = new System.Windows.Forms.Button();
            this._txtSearch = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this._pnlDetectedByOnvif = new System.Windows.Forms.Panel();
            this.label4 = new System.Windows.Forms.Label();
            _pctOnvifLogo = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(_pctOnvifLogo)).BeginInit();
            this._pnlDetectedByOnvif.SuspendLayout();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            _pctOnvifLogo.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            _pctOnvifLogo.Location = new System.Drawing.Point(0, 4);
            _pctOnvifLogo.Name = "pictureBox1";
            _pctOnvifLogo.Size = new System.Drawing.Size(16, 16);
            _pctOnvifLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            _pctOnvifLogo.TabIndex = 0;
            _pctOnvifLogo.TabStop = false;
            // 
            // _lstManufacturers
            // 
            this._lstManufacturers.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)));
            this._lstManufacturers.FormattingEnabled = true;
            this._lstManufacturers.IntegralHeight = false;
            this._lstManufacturers.Location = new System.Drawing.Point(3, 42);
            this._lstManufacturers.Name = "_lstManufacturers";
            this._lstManufacturers.Size = new System.Drawing.Size(216, 243);
            this._lstManufacturers.TabIndex = 1;
            this._lstManufacturers.SelectedIndexChanged += new System.EventHandler(this._lstManufacturers_SelectedIndexChanged);
            // 
            // _lstModels
            // 
            this._lstModels.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this._lstModels.FormattingEnabled = true;
            this._lstModels.IntegralHeight = false;
            this._lstModels.Location = new System.Drawing.Point(225, 42);
            this._lstModels.Name = "_lstModels";
            this._lstModels.Size = new System.Drawing.Size(313, 243);
            this._lstModels.TabIndex = 2;
            // 
            // _btnDetectModel
            // 
            this._btnDetectModel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._btnDetectModel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._btnDetectModel.Location = new System.Drawing.Point(353, 291);
            this._btnDetectModel.Name = "_btnDetectModel";
            this._btnDetectModel.Size = new System.Drawing.Size(185, 23);
            this._btnDetectModel.TabIndex = 3;
            this._btnDetectModel.Text = "%DetectModel%";
            this._btnDetectModel.UseVisualStyleBackColor = true;
            this._btnDetectModel.Click += new System.EventHandler(this._btnDetectModel_Click);
            // 
            // _txtSearch
            // 
            this._txtSearch.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._txtSearch.Location = new System.Drawing.Point(337, 3);
            this._txtSearch.Name = "_txtSearch";
            this._txtSearch.Size = new System.Drawing.Size(201, 20);
            this._txtSearch.TabIndex = 0;
            this._txtSearch.TextChanged += new System.EventHandler(this._txtSearch_TextChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(0, 26);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(86, 13);
            this.label1.TabIndex = 4;
            this.label1.Text = "%Manufacturer%";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(222, 26);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(52, 13);
            this.label2.TabIndex = 5;
            this.label2.Text = "%Model%";
            // 
            // label3
            // 
            this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(289, 6);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(57, 13);
            this.label3.TabIndex = 6;
            this.label3.Text = "%Search%";
            // 
            // _pnlDetectedByOnvif
            // 
            this._pnlDetectedByOnvif.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this._pnlDetectedByOnvif.Controls.Add(_pctOnvifLogo);
            this._pnlDetectedByOnvif.Controls.Add(this.label4);
            this._pnlDetectedByOnvif.Location = new System.Drawing.Point(3, 291);
            this._pnlDetectedByOnvif.Name = "_pnlDetectedByOnvif";
            this._pnlDetectedByOnvif.Size = new System.Drawing.Size(344, 23);
            this._pnlDetectedByOnvif.TabIndex = 7;
            this._pnlDetectedByOnvif.Visible = false;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(16, 5);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(74, 13);
            this.label4.TabIndex = 1;
            this.label4.Text = "%ONVIFHint%";
            // 
            // SelectCameraModelStepView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this._pnlDetectedByOnvif);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this._txtSearch);
            this.Controls.Add(this._btnDetectModel);
            this.Controls.Add(this._lstModels);
            this.Controls.Add(this._lstManufacturers);
            this.Controls.Add(this.label3);
            this.Name = "SelectCameraModelStepView";
            this.Size = new System.Drawing.Size(541, 317);
            ((System.ComponentModel.ISupportInitialize)(_pctOnvifLogo)).EndInit();
            this._pnlDetectedByOnvif.ResumeLayout(false);
            this._pnlDetectedByOnvif.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        /// <summary>
        /// These controls are created in InitializeComponent. The two list boxes are bound only
        /// through the Manufacturers and Models setters.
        /// </summary>
        private System.Windows.Forms.ListBox _lstManufacturers;
        private System.Windows.Forms.ListBox _lstModels;
        private System.Windows.Forms.Button _btnDetectModel;
        private System.Windows.Forms.TextBox _txtSearch;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Panel _pnlDetectedByOnvif;
        private System.Windows.Forms.Label label4;
    }
}
