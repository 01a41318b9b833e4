/*
 * Lets the user pick a camera model from a manufacturer and model catalogue loaded in OnLoad, with
 * a search box that narrows both lists and a button that probes the camera to find its model.
 * Typing sets FilterQuery, which refilters the manufacturers. Selecting a manufacturer refilters
 * its models with the same query and decides whether detection is enabled. Detection tries each
 * listed model's connection strings against Context.Address and the context credentials on a
 * worker task, behind a cancellable progress dialog, and then selects the first model that
 * answers. UpdateState shows an ONVIF hint panel when the address scan found connection strings,
 * and SelectedModel exposes the chosen model.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Media;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Dalledor.Localization;
using Dalledor.Localization.WinForms;
using Dalledor.Verify;

namespace Dalledor.Video.IPConf
{
	[SuppressMessage ("Naming", "CA1708:Идентификаторы должны различаться по регистру букв", Justification = "Требуется по логике приложения")]
	internal class SelectCameraModelStepView : UserControl
	{
		/// <summary>
		/// Created and filled in OnLoad; both the FilterQuery setter and OnLoad read its
		/// Manufacturers list.
		/// </summary>
		private CameraConnectionStringsDatabase _database = null;
		/// <summary>
		/// Trimmed search text; null or whitespace means no filtering in both list Filter
		/// overloads.
		/// </summary>
		private string _filterQuery = null;
		/// <summary>
		/// The setters compare these lists by reference, so a newly built filtered list rebinds its
		/// ListBox, while getting back the same unfiltered catalogue list leaves the binding alone.
		/// </summary>
		private IReadOnlyList<CameraManufacturer> _manufacturers = null;
		private IReadOnlyList<CameraModel> _models = null;

		private static LocalizationScope LocalizationScope { get; } = new LocalizationScope ("Video.IPConf.SelectCameraModelStepView");

		/// <summary>
		/// Looks up stringId under this view's scope and passes fallback on to the locale lookup;
		/// only DetectingModelSuccess supplies a fallback here.
		/// </summary>
		private string GetLocalizedString (string stringId, string fallback = null)
		{
			return Locale.Current.GetString (LocalizationScope + stringId, fallback);
		}

		/// <summary>
		/// InitializeComponent runs before Localize, so every control exists by the time the view
		/// is localized.
		/// </summary>
		public SelectCameraModelStepView ([NotNull] ConfigurationContext context)
		{
			Argument.IsNotNull (context, nameof (context));
			Context = context;

			InitializeComponent ();
			this.Localize (LocalizationScope);
		}

		private ConfigurationContext Context { get; }

		/// <summary>
		/// Rebinds only on a reference change; for example, a blank query entered twice returns the
		/// same _database.Manufacturers instance, so the list box keeps its binding and selection.
		/// </summary>
		private IReadOnlyList<CameraManufacturer> Manufacturers
		{
			get => _manufacturers;
			set
			{
				if (_manufacturers != value)
				{
					_manufacturers = value;
					_lstManufacturers.DataSource = _manufacturers;
				}
			}
		}

		private IReadOnlyList<CameraModel> Models
		{
			get => _models;
			set
			{
				if (_models != value)
				{
					_models = value;
					_lstModels.DataSource = _models;
				}
			}
		}

		/// <summary>
		/// String inequality compares values, so retyping the same trimmed text does nothing. A
		/// change refilters only the manufacturers; the model list is recomputed in
		/// _lstManufacturers_SelectedIndexChanged.
		/// </summary>
		private string FilterQuery
		{
			get => _filterQuery;
			set
			{
				if (_filterQuery != value)
				{
					_filterQuery = value;
					Manufacturers = Filter (_database.Manufacturers, FilterQuery);
				}
			}
		}

		/// <summary>
		/// A null list or a blank query returns the input instance unchanged; otherwise it returns
		/// a new list of the matching entries in their original order.
		/// </summary>
		private static IReadOnlyList<CameraManufacturer> Filter (IReadOnlyList<CameraManufacturer> manufacturers, string query)
		{
			return manufacturers != null && !string.IsNullOrWhiteSpace (query) ? manufacturers.Where (m => Filter (m, query)).ToList () : manufacturers;
		}

		private static IReadOnlyList<CameraModel> Filter (IReadOnlyList<CameraModel> models, string query)
		{
			return models != null && !string.IsNullOrWhiteSpace (query) ? models.Where (m => Filter (m, query)).ToList () : models;
		}

		/// <summary>
		/// A manufacturer matches, case-insensitively, if its own name contains the query or if any
		/// of its models matches. For example, query "x1" keeps manufacturer "Acme" when it has a
		/// model "X100", even though "Acme" does not contain "x1".
		/// </summary>
		private static bool Filter (CameraManufacturer manufacturer, string query)
		{
			if (manufacturer == null)
				return false;

			if (manufacturer.Name.IndexOf (query, 0, StringComparison.InvariantCultureIgnoreCase) >= 0)
				return true;

			foreach (var model in manufacturer.Models)
			{
				if (Filter (model, query))
					return true;
			}

			return false;
		}

		/// <summary>
		/// A model matches on its own name or on its Manufacturer's name. So when the query hits
		/// the manufacturer name, every model of that manufacturer stays in the model list; for
		/// example, query "ac" keeps "X100" under "Acme".
		/// </summary>
		private static bool Filter (CameraModel model, string query)
		{
			if (model == null)
				return false;

			if (model.Name.IndexOf (query, 0, StringComparison.InvariantCultureIgnoreCase) >= 0)
				return true;

			if (model.Manufacturer.Name.IndexOf (query, 0, StringComparison.InvariantCultureIgnoreCase) >= 0)
				return true;

			return false;
		}

		/// <summary>
		/// Shows the ONVIF hint only when the scan result holds device info with at least one
		/// connection string. A missing scan result, missing device info, or a null or empty list
		/// hides the hint.
		/// </summary>
		internal void UpdateState ()
		{
			var deviceInfo = Context.AddressScanResult?.GetResult<OnvifDeviceInfo> ();
			_pnlDetectedByOnvif.Visible = deviceInfo?.ConnectionStrings != null && deviceInfo.ConnectionStrings.Count > 0;
		}

		protected override void OnLoad (EventArgs e)
		{
			base.OnLoad (e);

			// The catalogue is built and loaded synchronously on the UI thread. It is then bound
			// through Filter with the current query rather than bound directly.
			_database = new CameraConnectionStringsDatabase ();
			new iSpyDatabaseSource ().Load (_database);

			Manufacturers = Filter (_database.Manufacturers, FilterQuery);
		}

		/// <summary>
		/// With no selection, manufacturer is null and Models becomes null; the &amp;&amp; then
		/// short-circuits before Models.Count is read. Detection is enabled only for a real,
		/// non-Unknown manufacturer that has at least two models left after filtering, the same
		/// threshold _btnDetectModel_Click checks.
		/// </summary>
		private void _lstManufacturers_SelectedIndexChanged (object sender, EventArgs e)
		{
			var manufacturer = _lstManufacturers.SelectedItem as CameraManufacturer;
			Models = Filter (manufacturer?.Models, FilterQuery);
			_btnDetectModel.Enabled = manufacturer != null && manufacturer != CameraManufacturer.Unknown && Models.Count > 1;
		}

		private void _txtSearch_TextChanged (object sender, EventArgs e)
		{
			// Trimming means leading or trailing spaces never change the query.
			FilterQuery = _txtSearch.Text.Trim ();
		}

		/// <summary>
		/// Builds the probe target from the context address, the string's optional port, and its
		/// URL with one leading slash removed. For example, address "cam", port 554 and RelativeUrl
		/// "/live" give "cam:554" and "live". The port is formatted with the invariant culture, so
		/// its digits are never localized.
		/// </summary>
		private IPCameraConnectionConfiguration GetConfiguration (CameraConnectionString cstr)
		{
			var address = Context.Address;
			if (cstr.Port.HasValue)
			{
				address += ":" + cstr.Port.Value.ToString (CultureInfo.InvariantCulture);
			}

			var relativeUrl = cstr.RelativeUrl;
			if (relativeUrl.StartsWith ("/"))
			{
				relativeUrl = relativeUrl.Substring (1);
			}

			return new IPCameraConnectionConfiguration (cstr.Protocol, address, relativeUrl, Context.Username, Context.Password);
		}

		private void _btnDetectModel_Click (object sender, EventArgs e)
		{
			// Mirrors the button's Enabled rule: with fewer than two models there is nothing to
			// tell apart. In that case it plays the asterisk sound, only on Windows, and returns.
			var models = Models;
			if (models == null || models.Count < 2)
			{
				if (OperatingSystem.IsWindows ())
				{
					SystemSounds.Asterisk?.Play ();
				}
				return;
			}

			// Written by the worker task and read only after ShowDialog returns. That happens once
			// the task has finished and the Shown handler has closed the dialog.
			CameraModel detectedModel = null;

			using (var cts = new CancellationTokenSource ())
			{
				using (var progressForm = new ProgressForm ())
				{
					progressForm.Text = GetLocalizedString ("DetectingModelTitle");
					progressForm.Message = GetLocalizedString ("DetectingModelMessage");
					progressForm.ProgressBarStyle = ProgressBarStyle.Marquee;
					progressForm.CanCancel = true;

					var cancellationToken = cts.Token;
					// Cancel from the dialog only signals the token. The token is checked before
					// each connection test, so a test already in progress runs to completion
					// first.
					progressForm.CancellationRequested += (s, x) => cts.Cancel ();

					// Probing starts from Shown, so the dialog is on screen first. After the
					// await, the handler resumes on the UI thread, where Close is called.
					progressForm.Shown += async (s, x) =>
					{
						try
						{
							// Any exception from the task, including cancellation, is caught and
							// dropped, so errors and cancel both end with detectedModel left null.
							try
							{
								await Task.Run (() =>
								{
									// Тестируем таблицу соответствий
									foreach (var m in models)
									{
										// Models are tried in list order, and each model's strings
										// in their order. The first successful string stops both
										// loops, so the earliest matching model in the filtered
										// list wins.
										foreach (var cstr in m.ConnectionStrings)
										{
											// Throwing here ends the task as canceled, and the
											// empty catch below absorbs it.
											cancellationToken.ThrowIfCancellationRequested ();
											var result = ConnectionStringTester.TestConnectionString (GetConfiguration (cstr));
											if (result == TestResult.Success)
											{
												detectedModel = m;
											}
											if (detectedModel != null)
												break;
										}

										if (detectedModel != null)
											break;
									}
								}, cancellationToken);
							}
							catch
							{

							}
						}
						finally
						{
							// Runs whether the probe succeeded, failed, threw or was canceled;
							// closing the dialog is what lets ShowDialog return.
							progressForm.Close ();
						}
					};

					// Поиск комбинации
					progressForm.ShowDialog (this);
				}
			}

			// Cancellation and errors also land in the else branch, because they leave
			// detectedModel null.
			if (detectedModel != null)
			{
				var format = GetLocalizedString ("DetectingModelSuccess", "ModelDetected: {0}");
				var message = string.Format (Locale.Current.Culture, format, detectedModel.Name);
				MessageBox.Show (this, message, GetLocalizedString ("DetectingModelTitle"), MessageBoxButtons.OK, MessageBoxIcon.Information);
				// Selecting the model in _lstModels is what makes SelectedModel return it; the
				// instance comes from Models, the list that box is bound to.
				_lstModels.SelectedItem = detectedModel;
			}
			else
			{
				MessageBox.Show (this, GetLocalizedString ("DetectingModelFailure"), GetLocalizedString ("DetectingModelTitle"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		/// <summary>
		/// Null when nothing is selected in the model list.
		/// </summary>
		public CameraModel SelectedModel => _lstModels.SelectedItem as CameraModel;

		/// <summary>
		/// When disposing, disposes the designer container if present, then lets the base control
		/// dispose itself and its children.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose ();
			}
			base.Dispose (disposing);
		}
		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		[SuppressMessage ("Usage", "HAA0202:Implicit value type boxing required")]
		private void InitializeComponent ()
		{
			// Supplies the image for pictureBox1, the icon shown beside the ONVIF hint.
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager (typeof (SelectCameraModelStepView));
			this._lstManufacturers = new System.Windows.Forms.ListBox ();
			this._lstModels = new System.Windows.Forms.ListBox ();
			this._btnDetectModel = new System.Windows.Forms.Button ();
			this._txtSearch = new System.Windows.Forms.TextBox ();
			this.label1 = new System.Windows.Forms.Label ();
			this.label2 = new System.Windows.Forms.Label ();
			this.label3 = new System.Windows.Forms.Label ();
			this._pnlDetectedByOnvif = new System.Windows.Forms.Panel ();
			this.label4 = new System.Windows.Forms.Label ();
			this._pnlHeader = new System.Windows.Forms.Panel ();
			this._pnlBody = new System.Windows.Forms.Panel ();
			this._pnlFooter = new System.Windows.Forms.Panel ();
			this._layout = new System.Windows.Forms.TableLayoutPanel ();
			System.Windows.Forms.PictureBox pictureBox1;
			pictureBox1 = new System.Windows.Forms.PictureBox ();
			((System.ComponentModel.ISupportInitialize) (pictureBox1)).BeginInit ();
			// Layout is suspended on every container while children are added, and resumed at the
			// end in the same nesting.
			this._pnlDetectedByOnvif.SuspendLayout ();
			this._pnlHeader.SuspendLayout ();
			this._pnlBody.SuspendLayout ();
			this._pnlFooter.SuspendLayout ();
			this._layout.SuspendLayout ();
			this.SuspendLayout ();
			// 
			// pictureBox1
			// 
			pictureBox1.Image = ((System.Drawing.Image) (resources.GetObject ("pictureBox1.Image")));
			pictureBox1.Location = new System.Drawing.Point (0, 4);
			pictureBox1.Name = "pictureBox1";
			pictureBox1.Size = new System.Drawing.Size (16, 16);
			pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			pictureBox1.TabIndex = 0;
			pictureBox1.TabStop = false;
			// 
			// _lstManufacturers
			// 
			this._lstManufacturers.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
			this._lstManufacturers.FormattingEnabled = true;
			this._lstManufacturers.IntegralHeight = false;
			this._lstManufacturers.Location = new System.Drawing.Point (0, 18);
			this._lstManufacturers.Name = "_lstManufacturers";
			this._lstManufacturers.Size = new System.Drawing.Size (219, 240);
			this._lstManufacturers.TabIndex = 1;
			this._lstManufacturers.SelectedIndexChanged += new System.EventHandler (this._lstManufacturers_SelectedIndexChanged);
			// 
			// _lstModels
			// 
			this._lstModels.Anchor = ((System.Windows.Forms.AnchorStyles) ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
			this._lstModels.FormattingEnabled = true;
			this._lstModels.IntegralHeight = false;
			this._lstModels.Location = new System.Drawing.Point (225, 18);
			this._lstModels.Name = "_lstModels";
			this._lstModels.Size = new System.Drawing.Size (308, 240);
			this._lstModels.TabIndex = 2;
			// 
			// _btnDetectModel
			// 
			this._btnDetectModel.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this._btnDetectModel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._btnDetectModel.Location = new System.Drawing.Point (349, 6);
			this._btnDetectModel.Name = "_btnDetectModel";
			this._btnDetectModel.Size = new System.Drawing.Size (185, 23);
			this._btnDetectModel.TabIndex = 3;
			this._btnDetectModel.Text = "%DetectModel%";
			this._btnDetectModel.UseVisualStyleBackColor = true;
			this._btnDetectModel.Click += new System.EventHandler (this._btnDetectModel_Click);
			// 
			// _txtSearch
			// 
			this._txtSearch.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this._txtSearch.Location = new System.Drawing.Point (333, 3);
			this._txtSearch.Name = "_txtSearch";
			this._txtSearch.Size = new System.Drawing.Size (200, 20);
			this._txtSearch.TabIndex = 0;
			this._txtSearch.TextChanged += new System.EventHandler (this._txtSearch_TextChanged);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point (-3, 2);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size (86, 13);
			this.label1.TabIndex = 4;
			this.label1.Text = "%Manufacturer%";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point (222, 2);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size (52, 13);
			this.label2.TabIndex = 5;
			this.label2.Text = "%Model%";
			// 
			// label3
			// 
			this.label3.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point (285, 6);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size (57, 13);
			this.label3.TabIndex = 6;
			this.label3.Text = "%Search%";
			// 
			// _pnlDetectedByOnvif
			// 
			this._pnlDetectedByOnvif.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
			this._pnlDetectedByOnvif.Controls.Add (pictureBox1);
			this._pnlDetectedByOnvif.Controls.Add (this.label4);
			this._pnlDetectedByOnvif.Location = new System.Drawing.Point (0, 6);
			this._pnlDetectedByOnvif.Name = "_pnlDetectedByOnvif";
			this._pnlDetectedByOnvif.Size = new System.Drawing.Size (336, 23);
			this._pnlDetectedByOnvif.TabIndex = 7;
			// Hidden by default; only UpdateState makes it visible.
			this._pnlDetectedByOnvif.Visible = false;
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point (16, 5);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size (74, 13);
			this.label4.TabIndex = 1;
			this.label4.Text = "%ONVIFHint%";
			// 
			// _pnlHeader
			// 
			this._pnlHeader.Controls.Add (this._txtSearch);
			this._pnlHeader.Controls.Add (this.label3);
			this._pnlHeader.Dock = System.Windows.Forms.DockStyle.Fill;
			this._pnlHeader.Location = new System.Drawing.Point (4, 0);
			this._pnlHeader.Margin = new System.Windows.Forms.Padding (4, 0, 4, 0);
			this._pnlHeader.Name = "_pnlHeader";
			this._pnlHeader.Size = new System.Drawing.Size (533, 27);
			this._pnlHeader.TabIndex = 8;
			// 
			// _pnlBody
			// 
			this._pnlBody.Controls.Add (this._lstManufacturers);
			this._pnlBody.Controls.Add (this._lstModels);
			this._pnlBody.Controls.Add (this.label1);
			this._pnlBody.Controls.Add (this.label2);
			this._pnlBody.Dock = System.Windows.Forms.DockStyle.Fill;
			this._pnlBody.Location = new System.Drawing.Point (4, 27);
			this._pnlBody.Margin = new System.Windows.Forms.Padding (4, 0, 4, 0);
			this._pnlBody.Name = "_pnlBody";
			this._pnlBody.Size = new System.Drawing.Size (533, 258);
			this._pnlBody.TabIndex = 9;
			// 
			// _pnlFooter
			// 
			this._pnlFooter.Controls.Add (this._btnDetectModel);
			this._pnlFooter.Controls.Add (this._pnlDetectedByOnvif);
			this._pnlFooter.Dock = System.Windows.Forms.DockStyle.Fill;
			this._pnlFooter.Location = new System.Drawing.Point (4, 285);
			this._pnlFooter.Margin = new System.Windows.Forms.Padding (4, 0, 4, 0);
			this._pnlFooter.Name = "_pnlFooter";
			this._pnlFooter.Size = new System.Drawing.Size (533, 32);
			this._pnlFooter.TabIndex = 6;
			// 
			// _layout
			// 
			this._layout.ColumnCount = 1;
			this._layout.ColumnStyles.Add (new System.Windows.Forms.ColumnStyle (System.Windows.Forms.SizeType.Percent, 100F));
			this._layout.Controls.Add (this._pnlFooter, 0, 2);
			this._layout.Controls.Add (this._pnlHeader, 0, 0);
			this._layout.Controls.Add (this._pnlBody, 0, 1);
			this._layout.Dock = System.Windows.Forms.DockStyle.Fill;
			this._layout.Location = new System.Drawing.Point (0, 0);
			this._layout.Name = "_layout";
			this._layout.RowCount = 3;
			this._layout.RowStyles.Add (new System.Windows.Forms.RowStyle (System.Windows.Forms.SizeType.Percent, 8.51735F));
			this._layout.RowStyles.Add (new System.Windows.Forms.RowStyle (System.Windows.Forms.SizeType.Percent, 81.38802F));
			this._layout.RowStyles.Add (new System.Windows.Forms.RowStyle (System.Windows.Forms.SizeType.Percent, 9.77918F));
			this._layout.RowStyles.Add (new System.Windows.Forms.RowStyle (System.Windows.Forms.SizeType.Absolute, 20F));
			this._layout.Size = new System.Drawing.Size (541, 317);
			this._layout.TabIndex = 6;
			// 
			// SelectCameraModelStepView
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF (96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.Controls.Add (this._layout);
			this.Name = "SelectCameraModelStepView";
			this.Size = new System.Drawing.Size (541, 317);
			((System.ComponentModel.ISupportInitialize) (pictureBox1)).EndInit ();
			this._pnlDetectedByOnvif.ResumeLayout (false);
			this._pnlDetectedByOnvif.PerformLayout ();
			this._pnlHeader.ResumeLayout (false);
			this._pnlHeader.PerformLayout ();
			this._pnlBody.ResumeLayout (false);
			this._pnlBody.PerformLayout ();
			this._pnlFooter.ResumeLayout (false);
			this._layout.ResumeLayout (false);
			this.ResumeLayout (false);
		}

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.ListBox _lstManufacturers;
		private System.Windows.Forms.ListBox _lstModels;
		private System.Windows.Forms.Button _btnDetectModel;
		private System.Windows.Forms.TextBox _txtSearch;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Panel _pnlDetectedByOnvif;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Panel _pnlHeader;
		private System.Windows.Forms.Panel _pnlBody;
		private System.Windows.Forms.Panel _pnlFooter;
		private System.Windows.Forms.TableLayoutPanel _layout;

		#endregion
	}
}
