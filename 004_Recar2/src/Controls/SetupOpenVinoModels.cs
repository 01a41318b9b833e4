/*
 * Edits OpenVINO models in a grid and a panel of parameter rows. Each model gets a row tagged with
 * it and a ModelValues copy in _values, and edits change only those copies. InternalApply writes
 * the copies back and then calls the settings' Apply. The panel always shows the selected model's
 * parameters. ShowParameters rebuilds it when the selection changes, with _fillingParameters set
 * so the rebuild is not taken for an edit. StoreParameters reads the panel back after each change,
 * addition or removal.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Dalledor;
using Dalledor.Localization;
using Dalledor.Setup;
using Recar2.Models;

namespace Recar2.Controls
{
	/// <summary>
	/// Страница настроек моделей OpenVINO: включение, вес, устройство вычислений и параметры
	/// устройства (строки <see cref="SetupOpenVinoParameter"/>). Правки копятся на странице и
	/// переносятся в модели при применении, после чего настройки применяются ядром.
	/// </summary>
	internal sealed class SetupOpenVinoModels : CommonSetupControl
	{
		private static readonly LocalizationScope LocalizationScope = new LocalizationScope("Recar2.Controls.SetupOpenVinoModels");

		private static string GetString(string id) => Locale.Current.GetString(LocalizationScope.GetFullStringId(id));

		private readonly Core.OpenVinoModelsSettings _settings;
		/// <summary>
		/// Keyed by model instance; Add would throw if the collection held the same instance twice.
		/// </summary>
		private readonly Dictionary<OpenVinoModelInfo, ModelValues> _values = new Dictionary<OpenVinoModelInfo, ModelValues>();

		private DataGridView _gridModels;
		/// <summary>
		/// Holds the OpenVinoDevice names plus any other device found on a model when the page is
		/// filled.
		/// </summary>
		private DataGridViewComboBoxColumn _deviceColumn;
		private FlowLayoutPanel _parametersPanel;
		private Button _btnAddParameter;
		private Button _btnRemoveParameter;

		/// <summary>
		/// Set while the parameter rows are being rebuilt, so their own change events are not taken
		/// for edits.
		/// </summary>
		private bool _fillingParameters;

		public SetupOpenVinoModels(Core.OpenVinoModelsSettings settings)
		{
			Verify.Argument.IsNotNull(settings, nameof(settings));

			_settings = settings;

			InitializeComponent();
			Text = GetString("Title");
		}

		protected override void InternalUpdateControl()
		{
			// Pending edits are dropped and everything is reloaded from the models.
			_values.Clear();
			_gridModels.Rows.Clear();

			foreach (var model in _settings.OpenVinoModelsCollection)
			{
				_values.Add(model, new ModelValues(model));

				// A device outside the list (for example "MULTI:CPU,GPU") is kept as it is.
				if (!string.IsNullOrEmpty(model.Device) && !_deviceColumn.Items.Contains(model.Device))
					_deviceColumn.Items.Add(model.Device);

				// Cells follow the column order: enabled, id, weight text, device. The Tag lets
				// the handlers find the model again.
				var row = _gridModels.Rows[_gridModels.Rows.Add(model.IsEnabled, model.Id, FormatWeight(model.Weight), model.Device)];
				row.Tag = model;
			}

			ShowParameters();
		}

		protected override bool InternalApply()
		{
			foreach (var pair in _values)
			{
				var model = pair.Key;
				var values = pair.Value;

				model.IsEnabled = values.IsEnabled;
				model.Weight = values.Weight;
				model.Device = values.Device;

				// Rows without a parameter name are dropped; of two rows with one name the later wins.
				var parameters = new Dictionary<string, string>();
				// For rows (A, 1), (blank, x), (A, 2) the model gets just {A: 2}.
				foreach (var parameter in values.Parameters.Where(p => !string.IsNullOrWhiteSpace(p.Key)))
					parameters[parameter.Key] = parameter.Value;

				// A new dictionary each time, so the page's list is never shared with the model.
				model.DeviceParameters = parameters;
			}

			_settings.Apply();
			return true;
		}

		private OpenVinoModelInfo SelectedModel =>
			_gridModels.CurrentRow?.Tag as OpenVinoModelInfo;

		private void ShowParameters()
		{
			// The models grid also changes its selection while the page is being disposed.
			if (Disposing || IsDisposed)
				return;

			_fillingParameters = true;
			try
			{
				// Copied to an array first, because disposing a control removes it from the
				// collection being walked.
				foreach (Control control in _parametersPanel.Controls.Cast<Control>().ToArray())
					control.Dispose();

				var model = SelectedModel;
				_btnAddParameter.Enabled = model != null;
				// Remove is offered only when the selected model has at least one parameter.
				_btnRemoveParameter.Enabled = model != null && _values[model].Parameters.Count > 0;

				if (model == null)
					return;

				foreach (var parameter in _values[model].Parameters)
					AddParameterRow(parameter);
			}
			finally
			{
				_fillingParameters = false;
			}
		}

		private void AddParameterRow(KeyValuePair<string, string> parameter)
		{
			var row = new SetupOpenVinoParameter();
			row.Value = parameter;
			// Subscribed after Value is set, and rows are added in list order, which
			// StoreParameters relies on when it reads them back.
			row.Modified += OnParameterModified;
			_parametersPanel.Controls.Add(row);
		}

		private void OnParameterModified(object sender, EventArgs e)
		{
			if (_fillingParameters)
				return;

			StoreParameters();
			Modify();
		}

		/// <summary>
		/// Reads the parameter rows back into the values of the selected model.
		/// </summary>
		private void StoreParameters()
		{
			var model = SelectedModel;
			if (model == null)
				return;

			// The list is replaced by the rows in panel order; rows with a blank name stay here
			// and are dropped only on Apply.
			var parameters = _values[model].Parameters;
			parameters.Clear();
			parameters.AddRange(_parametersPanel.Controls.OfType<SetupOpenVinoParameter>().Select(p => p.Value));
			_btnRemoveParameter.Enabled = parameters.Count > 0;
		}

		private void OnAddParameterClick(object sender, EventArgs e)
		{
			// The guard stops the new row's own change events; the list is then stored once,
			// explicitly.
			_fillingParameters = true;
			try
			{
				// A new row starts with the CPU_THREADS_NUM name and an empty value.
				AddParameterRow(new KeyValuePair<string, string>(OpenVinoParameter.CPU_THREADS_NUM.ToString(), string.Empty));
			}
			finally
			{
				_fillingParameters = false;
			}

			StoreParameters();
			Modify();
		}

		private void OnRemoveParameterClick(object sender, EventArgs e)
		{
			// The last row goes.
			var last = _parametersPanel.Controls.OfType<SetupOpenVinoParameter>().LastOrDefault();
			if (last == null)
				return;

			// Disposing takes the row out of the panel, so the store that follows sees one row
			// fewer.
			last.Dispose();
			StoreParameters();
			Modify();
		}

		private void OnModelCellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			if (e.RowIndex < 0)
				return;

			var row = _gridModels.Rows[e.RowIndex];
			if (!(row.Tag is OpenVinoModelInfo model))
				return;

			var values = _values[model];

			// Column 1 (the model id) is read-only and needs no case.
			switch (e.ColumnIndex)
			{
				case 0:
					values.IsEnabled = Convert.ToBoolean(row.Cells[0].Value, CultureInfo.InvariantCulture);
					break;
				case 2:
					// A weight that is not a number is refused and the previous one is shown again.
					if (float.TryParse(Convert.ToString(row.Cells[2].Value, CultureInfo.CurrentCulture), NumberStyles.Float, CultureInfo.CurrentCulture, out var weight))
						values.Weight = weight;
					else
						row.Cells[2].Value = FormatWeight(values.Weight);
					break;
				case 3:
					values.Device = Convert.ToString(row.Cells[3].Value, CultureInfo.InvariantCulture);
					break;
			}

			// Runs for every column, including after a refused weight was put back.
			Modify();
		}

		/// <summary>
		/// Committing at once makes CellValueChanged fire as soon as a box is ticked or a device is
		/// picked; text cells commit when the cell is left.
		/// </summary>
		private void OnModelCurrentDirtyStateChanged(object sender, EventArgs e)
		{
			// Check box and combo box cells report their change only once committed.
			if (_gridModels.IsCurrentCellDirty && !(_gridModels.CurrentCell is DataGridViewTextBoxCell))
				_gridModels.CommitEdit(DataGridViewDataErrorContexts.Commit);
		}

		/// <summary>
		/// At most three decimals and no trailing zeros, so 0.5 gives "0.5" and 1.23456 gives
		/// "1.235", in the same culture the weight is parsed with.
		/// </summary>
		private static string FormatWeight(float weight) => weight.ToString("0.###", CultureInfo.CurrentCulture);

		/// <summary>
		/// The device column is built first because InternalUpdateControl adds devices to its
		/// items.
		/// </summary>
		private void InitializeComponent()
		{
			_deviceColumn = new DataGridViewComboBoxColumn { HeaderText = GetString("Device"), Width = 110 };
			_deviceColumn.Items.AddRange(Enum.GetNames(typeof(OpenVinoDevice)));

			_gridModels = SetupModelsAndStencils.CreateGrid();
			_gridModels.Name = "_gridModels";
			_gridModels.Columns.Add(new DataGridViewCheckBoxColumn { HeaderText = GetString("Enabled"), Width = 40 });
			_gridModels.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = GetString("Model"), ReadOnly = true, AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill });
			_gridModels.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = GetString("Weight"), Width = 70 });
			_gridModels.Columns.Add(_deviceColumn);
			_gridModels.CellValueChanged += OnModelCellValueChanged;
			_gridModels.CurrentCellDirtyStateChanged += OnModelCurrentDirtyStateChanged;
			_gridModels.SelectionChanged += (s, e) => ShowParameters();

			_parametersPanel = new FlowLayoutPanel
			{
				Dock = DockStyle.Fill,
				AutoScroll = true,
				FlowDirection = FlowDirection.TopDown,
				WrapContents = false
			};

			_btnAddParameter = new Button { Text = GetString("AddParameter"), AutoSize = true };
			_btnAddParameter.Click += OnAddParameterClick;
			_btnRemoveParameter = new Button { Text = GetString("RemoveParameter"), AutoSize = true };
			_btnRemoveParameter.Click += OnRemoveParameterClick;

			var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true };
			buttons.Controls.Add(_btnAddParameter);
			buttons.Controls.Add(_btnRemoveParameter);

			var split = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal };
			split.Panel1.Controls.Add(_gridModels);
			split.Panel2.Controls.Add(_parametersPanel);
			split.Panel2.Controls.Add(buttons);

			SuspendLayout();
			Name = nameof(SetupOpenVinoModels);
			Size = new System.Drawing.Size(560, 400);
			Controls.Add(split);
			ResumeLayout(false);
		}

		/// <summary>
		/// The values being edited for one model, written to it on Apply.
		/// </summary>
		private sealed class ModelValues
		{
			public bool IsEnabled;
			public float Weight;
			public string Device;
			public readonly List<KeyValuePair<string, string>> Parameters;

			public ModelValues(OpenVinoModelInfo model)
			{
				IsEnabled = model.IsEnabled;
				Weight = model.Weight;
				Device = model.Device;
				// A model with no DeviceParameters starts with an empty list.
				Parameters = model.DeviceParameters?.ToList() ?? new List<KeyValuePair<string, string>>();
			}
		}
	}
}
