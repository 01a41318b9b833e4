/*
 * A check box plus a numeric box that limit frame processing either as a rate or as its reciprocal
 * period, chosen once by the mode passed to the constructor. Both _rate and _period are always
 * kept, each the reciprocal of the other, while the numeric box shows only the unit of the current
 * mode. The Rate, Period and MaxRate setters convert the incoming value into the mode's unit,
 * clamp it to that mode's bounds, recompute the other unit and push the result into the numeric
 * box. User edits travel the other way through OnFpsLimitValueChanged, and both that handler and
 * the check box raise Modified.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

using Dalledor.Localization;
using Dalledor.Localization.WinForms;

namespace Recar2.Controls
{
	/// <summary> Элемент управления для ограничения частоты кадров. </summary>
	[SuppressMessage("Microsoft.Globalization", "CA1303:Не передавайте строковые литералы в качестве параметров в локализованные методы", Justification = "Локализация обрабатывается отдельно с использованием локализатора")]
	internal sealed class FrameRateControl: UserControl
	{
		private static readonly LocalizationScope LocalizationScope = new LocalizationScope("Recar2.Core.VideoChannelControl");

		// Параметры по умолчанию
		private const decimal DefaultMaxRate = 60M;
		private const decimal DefaultMinPeriod = 1M;

		// Предельные параметры верхней границы
		private decimal _maxRate;
		/// <summary>
		/// These are the upper rate bound and the lower period bound. In Period mode, _minPeriod
		/// never drops below 1.
		/// </summary>
		private decimal _minPeriod;

		#region Модель

		// Предельные параметры нижней границы
		// Изменение длолжно быть пропорционально
		private const decimal MinRate = 0.01M;
		/// <summary>
		/// These are fixed bounds for the other end: the rate cannot go below 0.01 and the period
		/// cannot exceed 9999.
		/// </summary>
		private const decimal MaxPeriod = 9999M;

		// Тип параметров управления
		public FrameRateControlMode Mode { get; }

		// Измененяемые параметры
		private const decimal DefaultRate = 24M;
		private decimal _rate;

		private const decimal DefaultPeriod = 50M;
		private decimal _period;

		// Ограничения фиксируются при включенной опции
		public bool LimitEnabled
		{
			// This only governs whether the user can tick the box. The numeric box follows the
			// tick, not this flag.
			get { return _chkLimitFps.Enabled; }
			set { _chkLimitFps.Enabled = value; }
		}

		// Ограничения фиксируются при включенной опции
		public bool LimitChecked
		{
			get { return _chkLimitFps.Checked; }
			set { _chkLimitFps.Checked = value; }
		}

		// Изменяемый параметр
		public decimal Rate
		{
			get { return _rate; }
			set
			{
				// Equal values are ignored, so the numeric box is not rewritten.
				if (_rate != value)
				{
					switch (Mode)
					{
						case FrameRateControlMode.Rate:
							_rate = value;
							AdjustRate();
							_period = ConvertRatio(_rate);
							// Writing Value fires ValueChanged when the value differs.
							// OnFpsLimitValueChanged then reassigns _rate and _period from the box
							// and raises Modified.
							_numFpsLimit.Value = _rate;
							break;

						// Example: Rate = 2 makes the period 0.5, AdjustPeriod lifts it to the
						// minimum period of 1, the rate is recomputed as 1, and the box shows 1.
						case FrameRateControlMode.Period:
							_period = ConvertRatio(value);
							AdjustPeriod();
							_rate = ConvertRatio(_period);
							_numFpsLimit.Value = _period;
							break;
					}
				}
			}
		}

		// Изменяемый параметр
		public decimal Period
		{
			get { return _period; }
			set
			{
				if (_period != value)
				{
					switch (Mode)
					{
						case FrameRateControlMode.Rate:
							// The incoming period is inverted and clamped as a rate. For example,
							// Period = 0.01 gives a rate of 100, which is cut to the maximum rate
							// of 60, so _period becomes 1/60.
							_rate = ConvertRatio(value);
							AdjustRate();
							_period = ConvertRatio(_rate);
							_numFpsLimit.Value = _rate;
							break;

						case FrameRateControlMode.Period:
							_period = value;
							AdjustPeriod();
							_rate = ConvertRatio(_period);
							_numFpsLimit.Value = _period;
							break;
					}
				}
			}
		}

		// Корректируемый параметр
		public decimal MaxRate
		{
			get { return _maxRate; }
			set
			{
				if (_maxRate != value)
				{
					switch (Mode)
					{
						case FrameRateControlMode.Rate:
							_maxRate = value;
							_minPeriod = ConvertRatio(_maxRate);
							break;

						case FrameRateControlMode.Period:
							// Example: setting 60 gives 1/60, which is raised to the floor of 1,
							// so _minPeriod is 1 and _maxRate becomes 1.
							_minPeriod = Math.Max(1M, ConvertRatio(value));
							_maxRate = ConvertRatio(_minPeriod);
							break;
					}
					// This re-clamps the current value against the new bounds and reapplies the
					// bounds to the numeric box.
					SetupLimits();
				}
			}
		}
		#endregion

		/// <summary> Оповещение об изменении параметров управления. </summary>
		public event EventHandler Modified;

		// Оповещение об изменении параметров управления
		private void OnModified()
		{
			Modified?.Invoke(this, EventArgs.Empty);
		}

		// Конструктор
		public FrameRateControl(FrameRateControlMode mode)
		{
			InitializeComponent();
			this.Localize(LocalizationScope);

			Mode = mode;
			switch (Mode)
			{
				case FrameRateControlMode.Rate:
					_maxRate = DefaultMaxRate;
					// Math.Max(1, 1/60) yields 1, so _minPeriod starts at 1 in this mode as well.
					_minPeriod = Math.Max(1M, ConvertRatio(_maxRate));
					_rate = DefaultRate;
					_period = ConvertRatio(_rate);
					_numFpsLimit.Minimum = MinRate;
					_numFpsLimit.Maximum = _maxRate;
					_numFpsLimit.Value = _rate;
					break;

				case FrameRateControlMode.Period:
					_minPeriod = 1M;
					_maxRate = Math.Min(DefaultMaxRate, ConvertRatio(_minPeriod));
					_period = DefaultPeriod;
					// The default period of 50 gives a starting rate of 0.02.
					_rate = ConvertRatio(_period);
					_numFpsLimit.Minimum = _minPeriod;
					_numFpsLimit.Maximum = MaxPeriod;
					_numFpsLimit.Value = _period;
					break;
			}
			SetupCaptions();
		}

		// Преобразовать единицу в другую единицу через обратное значение
		private static decimal ConvertRatio(decimal value)
		{
			// This serves both directions, since rate and period are reciprocals. A zero value
			// makes the decimal division throw DivideByZeroException.
			return 1M / value;
		}

		// Корректировка ограничений
		// Изменение длолжно быть пропорционально
		private void SetupLimits()
		{
			switch (Mode)
			{
				case FrameRateControlMode.Rate:
					AdjustRate();
					_numFpsLimit.Value = _rate;
					_numFpsLimit.Minimum = MinRate;
					_numFpsLimit.Maximum = _maxRate;
					break;

				case FrameRateControlMode.Period:
					AdjustPeriod();
					_numFpsLimit.Value = _period;
					_numFpsLimit.Minimum = _minPeriod;
					_numFpsLimit.Maximum = MaxPeriod;
					break;
			}
		}

		// Корректировка периода
		private void AdjustPeriod()
		{
			_period = Math.Max(_minPeriod, _period);
			_period = Math.Min(_period, MaxPeriod);
		}

		// Корректировка частоты
		private void AdjustRate()
		{
			_rate = Math.Max(_rate, MinRate);
			_rate = Math.Min(_maxRate, _rate);
		}

		// Заполнить подсказки
		private void SetupCaptions()
		{
			switch (Mode)
			{
				case FrameRateControlMode.Rate:
					_chkLimitFps.Text = Locale.Current.GetString(LocalizationScope + "LimitFrameRate", "LimitFrameRate");
					// The seconds label is shown only in Period mode, where the numeric box holds
					// a period.
					_lblSeconds.Visible = false;
					break;

				case FrameRateControlMode.Period:
					_chkLimitFps.Text = Locale.Current.GetString(LocalizationScope + "LimitPeriod", "LimitPeriod");
					_lblSeconds.Visible = true;
					break;
			}
		}

		// Оповещение об изменении состояния
		private void OnLimitFpsCheckedChanged(object sender, EventArgs e)
		{
			// The numeric box and label stay usable only while the limit is ticked, and the
			// designer starts both disabled.
			_numFpsLimit.Enabled = _chkLimitFps.Checked;
			_lblSeconds.Enabled = _chkLimitFps.Checked;
			OnModified();
		}

		// Пересчёт параметров при изменении значения
		private void OnFpsLimitValueChanged(object sender, EventArgs e)
		{
			// Only the mode's own unit is read from the box, and the other unit is taken as its
			// reciprocal.
			switch (Mode)
			{
				case FrameRateControlMode.Rate:
					_rate = _numFpsLimit.Value;
					_period = ConvertRatio(_rate);
					break;

				case FrameRateControlMode.Period:
					_period = _numFpsLimit.Value;
					_rate = ConvertRatio(_period);
					break;
			}
			OnModified();
		}

		protected override void Dispose(bool disposing)
		{
			// Components created by the designer are released before the base control disposes
			// itself.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> Required designer variable. </summary>
		private IContainer components = null;

		/// <summary> Required method for Designer support - do not modify
		/// the contents of this method with the code editor. </summary>
		private void InitializeComponent()
		{
			this._numFpsLimit = new System.Windows.Forms.NumericUpDown();
			this._chkLimitFps = new System.Windows.Forms.CheckBox();
			this._lblSeconds = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this._numFpsLimit)).BeginInit();
			this.SuspendLayout();
			// 
			// _numFpsLimit
			// 
			this._numFpsLimit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this._numFpsLimit.DecimalPlaces = 2;
			this._numFpsLimit.Enabled = false;
			this._numFpsLimit.Increment = new decimal(new int[] { 5, 0, 0, 65536 });
			this._numFpsLimit.Location = new System.Drawing.Point(157, 0);
			this._numFpsLimit.Maximum = new decimal(new int[] { 60, 0, 0, 0 });
			this._numFpsLimit.Minimum = new decimal(new int[] { 1, 0, 0, 131072 });
			this._numFpsLimit.Name = "_numFpsLimit";
			this._numFpsLimit.Size = new System.Drawing.Size(63, 20);
			this._numFpsLimit.TabIndex = 1;
			this._numFpsLimit.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this._numFpsLimit.Value = new decimal(new int[] { 24, 0, 0, 0 });
			this._numFpsLimit.ValueChanged += new System.EventHandler(this.OnFpsLimitValueChanged);
			// 
			// _chkLimitFps
			// 
			this._chkLimitFps.AutoSize = true;
			this._chkLimitFps.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._chkLimitFps.Location = new System.Drawing.Point(0, 1);
			this._chkLimitFps.Name = "_chkLimitFps";
			this._chkLimitFps.Size = new System.Drawing.Size(121, 18);
			this._chkLimitFps.TabIndex = 0;
			this._chkLimitFps.Text = "%LimitFrameRate%";
			this._chkLimitFps.UseVisualStyleBackColor = true;
			this._chkLimitFps.CheckedChanged += new System.EventHandler(this.OnLimitFpsCheckedChanged);
			// 
			// _lblSeconds
			// 
			this._lblSeconds.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this._lblSeconds.AutoSize = true;
			this._lblSeconds.Enabled = false;
			this._lblSeconds.Location = new System.Drawing.Point(226, 2);
			this._lblSeconds.Name = "_lblSeconds";
			this._lblSeconds.Size = new System.Drawing.Size(65, 13);
			this._lblSeconds.TabIndex = 2;
			this._lblSeconds.Text = "%Seconds%";
			// 
			// FrameRateControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.Controls.Add(this._lblSeconds);
			this.Controls.Add(this._numFpsLimit);
			this.Controls.Add(this._chkLimitFps);
			this.Name = "FrameRateControl";
			this.Size = new System.Drawing.Size(294, 20);
			((System.ComponentModel.ISupportInitialize)(this._numFpsLimit)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
		private System.Windows.Forms.NumericUpDown _numFpsLimit;
		private System.Windows.Forms.CheckBox _chkLimitFps;
		private System.Windows.Forms.Label _lblSeconds;
	}
}
