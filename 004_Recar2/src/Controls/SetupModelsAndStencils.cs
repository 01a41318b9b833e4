using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Dalledor;
using Dalledor.Localization;
using Dalledor.Setup;

namespace Recar2.Controls
{
	/// <summary>
	/// Страница настроек моделей распознавания и весов их шаблонов.
	/// Правки копятся на странице и переносятся в <see cref="Core.ModelsSettings"/> при применении,
	/// после чего настройки моделей применяются ядром.
	/// </summary>
	internal sealed class SetupModelsAndStencils : CommonSetupControl
	{
		private static readonly LocalizationScope LocalizationScope = new LocalizationScope("Recar2.Controls.SetupModelsAndStencils");

		private static string GetString(string id) => Locale.Current.GetString(LocalizationScope.GetFullStringId(id));

		private readonly Core.ModelsSettings _settings;
		private readonly Dictionary<Core.ModelInfo, ModelValues> _values = new Dictionary<Core.ModelInfo, ModelValues>();

		private DataGridView _gridModels;
		private DataGridView _gridStencils;

		public SetupModelsAndStencils(Core.ModelsSettings settings)
		{
			Verify.Argument.IsNotNull(settings, nameof(settings));

			_settings = settings;

			InitializeComponent();
			Text = GetString("Title");
		}

		protected override void InternalUpdateControl()
		{
			_values.Clear();
			_gridModels.Rows.Clear();

			foreach (var model in _settings.Models)
			{
				_values.Add(model, new ModelValues(model));
				var row = _gridModels.Rows[_gridModels.Rows.Add(model.IsEnabled, model.Name, model.Priority)];
				row.Tag = model;
			}

			ShowStencils();
		}

		protected override bool InternalApply()
		{
			foreach (var pair in _values)
			{
				pair.Key.IsEnabled = pair.Value.IsEnabled;
				pair.Key.Priority = pair.Value.Priority;

				foreach (var weight in pair.Value.Weights)
					weight.Key.Weight = weight.Value;
			}

			_settings.Apply();
			return true;
		}

		private Core.ModelInfo SelectedModel =>
			_gridModels.CurrentRow?.Tag as Core.ModelInfo;

		private void ShowStencils()
		{
			// The models grid also changes its selection while the page is being disposed.
			if (Disposing || IsDisposed)
				return;

			_gridStencils.Rows.Clear();

			var model = SelectedModel;
			if (model == null)
				return;

			foreach (var stencil in model.Stencils)
			{
				var row = _gridStencils.Rows[_gridStencils.Rows.Add(stencil.Id, FormatWeight(_values[model].Weights[stencil]))];
				row.Tag = stencil;
			}
		}

		private void OnModelCellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			if (e.RowIndex < 0)
				return;

			var row = _gridModels.Rows[e.RowIndex];
			if (!(row.Tag is Core.ModelInfo model))
				return;

			var values = _values[model];

			if (e.ColumnIndex == 0)
			{
				values.IsEnabled = Convert.ToBoolean(row.Cells[0].Value, CultureInfo.InvariantCulture);
			}
			else if (e.ColumnIndex == 2)
			{
				// A priority that is not a whole number is refused and the previous one is shown again.
				if (int.TryParse(Convert.ToString(row.Cells[2].Value, CultureInfo.CurrentCulture), NumberStyles.Integer, CultureInfo.CurrentCulture, out var priority))
					values.Priority = priority;
				else
					row.Cells[2].Value = values.Priority;
			}

			Modify();
		}

		private void OnStencilCellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			if (e.RowIndex < 0 || e.ColumnIndex != 1)
				return;

			var model = SelectedModel;
			var row = _gridStencils.Rows[e.RowIndex];
			if (model == null || !(row.Tag is Core.StencilInfo stencil))
				return;

			var weights = _values[model].Weights;

			// The weight of a stencil lies between 0 and 1 (StencilInfo refuses other values);
			// anything else is refused here and the previous weight is shown again.
			if (double.TryParse(Convert.ToString(row.Cells[1].Value, CultureInfo.CurrentCulture), NumberStyles.Float, CultureInfo.CurrentCulture, out var weight)
				&& weight >= 0.0 && weight <= 1.0)
			{
				weights[stencil] = weight;
				Modify();
			}
			else
			{
				row.Cells[1].Value = FormatWeight(weights[stencil]);
			}
		}

		private void OnModelCurrentDirtyStateChanged(object sender, EventArgs e)
		{
			// A check box cell reports its change only once committed.
			if (_gridModels.IsCurrentCellDirty && _gridModels.CurrentCell is DataGridViewCheckBoxCell)
				_gridModels.CommitEdit(DataGridViewDataErrorContexts.Commit);
		}

		private static string FormatWeight(double weight) => weight.ToString("0.###", CultureInfo.CurrentCulture);

		private void InitializeComponent()
		{
			_gridModels = CreateGrid();
			_gridModels.Name = "_gridModels";
			_gridModels.Columns.Add(new DataGridViewCheckBoxColumn { HeaderText = GetString("Enabled"), Width = 40 });
			_gridModels.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = GetString("Model"), ReadOnly = true, AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill });
			_gridModels.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = GetString("Priority"), Width = 80 });
			_gridModels.CellValueChanged += OnModelCellValueChanged;
			_gridModels.CurrentCellDirtyStateChanged += OnModelCurrentDirtyStateChanged;
			_gridModels.SelectionChanged += (s, e) => ShowStencils();

			_gridStencils = CreateGrid();
			_gridStencils.Name = "_gridStencils";
			_gridStencils.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = GetString("Stencil"), ReadOnly = true, AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill });
			_gridStencils.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = GetString("Weight"), Width = 80 });
			_gridStencils.CellValueChanged += OnStencilCellValueChanged;

			var split = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Vertical };
			split.Panel1.Controls.Add(_gridModels);
			split.Panel2.Controls.Add(_gridStencils);

			SuspendLayout();
			Name = nameof(SetupModelsAndStencils);
			Size = new System.Drawing.Size(560, 400);
			Controls.Add(split);
			ResumeLayout(false);
		}

		/// <summary>
		/// A grid of the models pages: whole rows selected one at a time, no rows added or removed by the user.
		/// </summary>
		internal static DataGridView CreateGrid() => new DataGridView
		{
			Dock = DockStyle.Fill,
			AllowUserToAddRows = false,
			AllowUserToDeleteRows = false,
			AllowUserToResizeRows = false,
			MultiSelect = false,
			RowHeadersVisible = false,
			SelectionMode = DataGridViewSelectionMode.FullRowSelect
		};

		/// <summary>
		/// The values being edited for one model, written to it on Apply.
		/// </summary>
		private sealed class ModelValues
		{
			public bool IsEnabled;
			public int Priority;
			public readonly Dictionary<Core.StencilInfo, double> Weights;

			public ModelValues(Core.ModelInfo model)
			{
				IsEnabled = model.IsEnabled;
				Priority = model.Priority;
				Weights = model.Stencils.ToDictionary(s => s, s => s.Weight);
			}
		}
	}
}
