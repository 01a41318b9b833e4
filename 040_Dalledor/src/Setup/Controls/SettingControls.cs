/*
 * Builds WinForms editors that show and edit typed settings: IP addresses, IP endpoints, numbers
 * as up-down or track bar, dates, time spans, plus item wrappers for combo boxes and attributes
 * that configure the editors. Each editor derives from LabeledSettingControl and follows the same
 * attach sequence: call the base, apply extended options, load the setting's value through
 * SettingToControl, then subscribe to the inner control's change event. Detach removes the same
 * handlers. Each attribute builds an options object from the matching control's static
 * CreateSettingControlOptions, which ties the options to that control's static Provider, then
 * applies its basic options and copies its own properties. Controls for interval settings also
 * follow MinMaxChanged and StepChanged and move that work onto the UI thread with BeginInvoke.
 */
using System;
using System.Drawing;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using Dalledor.Controls;
using Dalledor.Setup.Settings;
using Dalledor.Localization;


namespace Dalledor.Setup.Controls
{
	#region IP address
	/// <summary>
	/// Represents a setting control for IP address.
	/// 
	/// <para/>Prog ID: "Dalledor.Setup.Controls.IPAddressSettingControl"
	/// </summary>
	/// <seealso cref="ISetting{IPAddress}"/>
	public sealed class IPAddressSettingControl : LabeledSettingControl<ISetting<IPAddress>, IPAddress, IPAddressControl>
	{
		/// <summary>
		/// Provider is set by the type's static initializer before any static method runs, so the
		/// returned options always carry a non-null provider.
		/// </summary>
		public static IPAddressControlOptions CreateSettingControlOptions()
		{
			return new IPAddressControlOptions(Provider);
		}

		public IPAddressSettingControl()
		{
			// The fixed 125-pixel width with no right anchor keeps the address field from
			// stretching sideways while it follows the row's height.
			ModificatorControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
			ModificatorControl.Width = 125;
			ModificatorControl.BorderStyle = BorderStyle.FixedSingle;
		}

		public override IPAddress Value
		{
			get
			{
				return ModificatorControl.Value;
			}
			set
			{
				ModificatorControl.Value = value;
			}
		}

		/// <summary>
		/// Subscribing only after the initial value is loaded means loading the setting does not
		/// itself report a user change.
		/// </summary>
		protected override void AttachToSetting(ISetting<IPAddress> setting)
		{
			base.AttachToSetting(setting);

			ApplyExtendedControlSettings();

			ModificatorControl.Value = SettingToControl(setting.Value);
			ModificatorControl.FieldChangedEvent += OnChanged;
		}

		/// <summary>
		/// Removes exactly the handler added in AttachToSetting, so a detached setting no longer
		/// receives change notifications from this editor.
		/// </summary>
		protected override void DetachFromSetting(ISetting<IPAddress> setting)
		{
			base.DetachFromSetting(setting);

			ModificatorControl.FieldChangedEvent -= OnChanged;
		}

		/// <summary>
		/// The field index and text are ignored; an edit in any octet is reported as a change of
		/// the whole address.
		/// </summary>
		private void OnChanged(int field, string text)
		{
			RaiseValueChanged();
		}

		public static readonly ISettingControlProvider Provider = new GenericSettingControlProvider<IPAddressSettingControl>();
	}
	#endregion

	#region IPEndPointControl
	/// <summary>
	/// Combines an address box and a port spinner and merges both of their change events into one
	/// ValueChanged, so owners need only one subscription.
	/// </summary>
	public sealed class IPEndPointControl : UserControl
	{
		readonly IPAddressControl _ip;
		readonly NumericUpDown _port;

		public event EventHandler ValueChanged;

		public IPEndPointControl()
		{
			BackColor = Color.Transparent;

			// The address takes x 0 to 125 and the port starts at x 130, leaving a 5-pixel gap;
			// both take the control's height at construction and stretch vertically through their
			// anchors.
			_ip = new IPAddressControl
			{
				Bounds = new Rectangle(0, 0, 125, Height),
				Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left,
				Parent = this
			};
			_ip.FieldChangedEvent += OnChanged;

			_port = new NumericUpDown
			{
				Bounds = new Rectangle(130, 0, 50, Height),
				Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left,
				Minimum = 0,
				Maximum = 65535,
				Parent = this
			};
			_port.ValueChanged += OnChanged;
		}

		/// <summary>
		/// Two overloads are needed because the address box and the NumericUpDown raise events with
		/// different signatures.
		/// </summary>
		private void OnChanged(int field, string text)
		{
			ValueChanged?.Invoke(this, EventArgs.Empty);
		}

		private void OnChanged(Object sender, EventArgs e)
		{
			ValueChanged?.Invoke(this, EventArgs.Empty);
		}

		public int Port
		{
			// NumericUpDown stores a decimal, so the value is cast back to int here.
			get { return (int)_port.Value; }
			// NumericUpDown throws ArgumentOutOfRangeException for a value outside 0 to 65535.
			set { _port.Value = value; }
		}

		public IPAddress IPAddress
		{
			get { return _ip.Value; }
			set { _ip.Value = value; }
		}

		public IPEndPoint Value
		{
			// Each read builds a new IPEndPoint, so changing the returned object does not change
			// the control.
			get { return new IPEndPoint(IPAddress, Port); }
			set
			{
				// A null endpoint is rejected before either part is touched, so the address and
				// port are never left half-updated.
				Verify.Argument.IsNotNull(value, "value");
				IPAddress = value.Address;
				Port = value.Port;
			}
		}
	}
	#endregion

	#region IP endpoint
	public sealed class IPEndPointSettingControlAttribute : SettingControlAttribute
	{
		public IPEndPointSettingControlAttribute()
		{
		}

		/// <summary>
		/// settingType and parameterType are not used; the result is always IPEndPoint options.
		/// </summary>
		public override SettingControlOptions GetSettingControlOptions(Type settingType, Type parameterType)
		{
			var options = IPEndPointSettingControl.CreateSettingControlOptions();

			ApplyBasicOptions(options);

			return options;
		}
	}

	/// <summary>
	/// Represents a setting control for IP endpoint.
	/// 
	/// <para/>Prog ID: "Dalledor.Setup.Controls.IPEndPointSettingControl"
	/// </summary>
	/// <seealso cref="ISetting{IPEndPoint}"/>
	public sealed class IPEndPointSettingControl : LabeledSettingControl<ISetting<IPEndPoint>, IPEndPoint, IPEndPointControl>
	{
		public static SettingControlOptions CreateSettingControlOptions()
		{
			return new SettingControlOptions(Provider);
		}

		public IPEndPointSettingControl()
		{
		}

		public override IPEndPoint Value
		{
			get
			{
				return ModificatorControl.Value;
			}
			set
			{
				ModificatorControl.Value = value;
			}
		}

		protected override void AttachToSetting(ISetting<IPEndPoint> setting)
		{
			base.AttachToSetting(setting);

			ApplyExtendedControlSettings();

			ModificatorControl.Value = SettingToControl(setting.Value);
			// The composite's ValueChanged fires for either an address or a port edit, so
			// DefaultOnChanged sees both.
			ModificatorControl.ValueChanged += DefaultOnChanged;
		}

		protected override void DetachFromSetting(ISetting<IPEndPoint> setting)
		{
			base.DetachFromSetting(setting);

			ModificatorControl.ValueChanged -= DefaultOnChanged;
		}


		public static readonly ISettingControlProvider Provider = new GenericSettingControlProvider<IPEndPointSettingControl>();
	}
	#endregion

	#region Up-down
	public sealed class UpDownSettingControlAttribute : SettingControlAttribute
	{
		/// <summary>
		/// _widthSet records whether Width was assigned at all, so an explicit Width of 0 still
		/// overrides the default while an unset Width leaves it alone.
		/// </summary>
		int _width;
		bool _widthSet;

		public UpDownSettingControlAttribute()
		{
		}

		public int DecimalPlaces
		{
			get;
			set;
		}

		public bool ThousandsSeparator
		{
			get;
			set;
		}

		public bool Hexadecimal
		{
			get;
			set;
		}

		public int Width
		{
			get { return _width; }
			set { _width = value; _widthSet = true; }
		}

		public override SettingControlOptions GetSettingControlOptions(Type settingType, Type parameterType)
		{
			// Closes UpDownSettingControl<> over the setting's parameter type and calls its static
			// factory by name through reflection; for an int parameter this yields options bound
			// to UpDownSettingControl<int>.Provider. Renaming CreateSettingControlOptions breaks
			// this only at run time.
			var options = (NumericUpDownOptions)typeof(UpDownSettingControl<>).MakeGenericType(parameterType).GetMethod("CreateSettingControlOptions").Invoke(null, null);

			ApplyBasicOptions(options);

			if(_widthSet)
			{
				options.Width = _width;
			}

			// DecimalPlaces is copied as is and defaults to 0, so the automatic decimal detection
			// in UpDownSettingControl, which looks for -1, runs for attribute-built options only
			// when -1 is set here explicitly.
			options.DecimalPlaces = DecimalPlaces;
			options.Hexadecimal = Hexadecimal;
			options.ThousandsSeparator = ThousandsSeparator;

			return options;
		}
	}

	public sealed class UpDownSettingControl<T> : LabeledSettingControl<IIntervalSetting<T>, T, NumericUpDown>
	{
		/// <summary>
		/// Generic over the setting's value type; each closed type such as int or double gets its
		/// own Provider and options.
		/// </summary>
		public static NumericUpDownOptions CreateSettingControlOptions()
		{
			return new NumericUpDownOptions(Provider);
		}

		/// <summary>
		/// Falls back to def when Convert.ToDecimal fails, for example when a double.MaxValue
		/// maximum overflows decimal and becomes decimal.MaxValue, or when T does not convert at
		/// all.
		/// </summary>
		private static decimal SafeConvert(T value, decimal def)
		{
			try
			{
				return Convert.ToDecimal(value);
			}
			catch
			{
				return def;
			}
		}

		public UpDownSettingControl()
		{
			ModificatorControl.Size = new Size(94, 21);
		}

		public override T Value
		{
			// Converts the spinner's decimal back to T; for an int T, Convert rounds to the
			// nearest even value, so 2.5 reads as 2.
			get { return (T)Convert.ChangeType(ModificatorControl.Value, typeof(T)); }
			set { ModificatorControl.Value = SafeConvert(value, 0); }
		}

		protected override void AttachToSetting(IIntervalSetting<T> setting)
		{
			base.AttachToSetting(setting);

			ApplyExtendedControlSettings();

			// Maximum is set before Minimum and the value is loaded only after both, so it is
			// checked against the new range rather than the old one.
			ModificatorControl.Maximum = SafeConvert(SettingToControl(setting.Maximum), decimal.MaxValue);
			ModificatorControl.Minimum = SafeConvert(SettingToControl(setting.Minimum), decimal.MinValue);

			// A step that cannot be converted falls back to an increment of 1.
			var inc = SafeConvert(SettingToControl(setting.Step), 1);

			ModificatorControl.Increment = inc;
			ModificatorControl.Value = SafeConvert(SettingToControl(setting.Value), 0);

			// Inferring decimal places runs only when neither the extended options nor the
			// setting's NumericUpDownOptions have set a count (no options, or DecimalPlaces -1).
			if(ModificatorControl.DecimalPlaces == 0)
			{
				var opts = setting.SettingControlOptions as NumericUpDownOptions;

				if(opts == null || opts.DecimalPlaces == -1)
				{
					var sep = System.Globalization.CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator;
					// Counts the digits after the invariant separator in the increment's text:
					// 0.25 gives "0.25", separator at index 1, so 4 - 1 - 1 = 2 places; a step of
					// 5 has no separator and keeps 0. Decimal text keeps trailing zeros, so 0.10
					// also gives 2.
					var t = inc.ToString(System.Globalization.CultureInfo.InvariantCulture);
					var i = t.IndexOf(sep);

					if(i != -1)
						ModificatorControl.DecimalPlaces = t.Length - i - sep.Length;
				}
			}

			ModificatorControl.ValueChanged += DefaultOnChanged;

			// Range and step can change while attached, so the spinner follows these events until
			// detach removes them.
			setting.MinMaxChanged += OnMinMaxChanged;
			setting.StepChanged += OnStepChanged;
		}

		/// <summary>
		/// The setting may raise this off the UI thread; BeginInvoke queues the same handler on the
		/// control's thread and returns, and the queued call passes the InvokeRequired check.
		/// </summary>
		private void OnMinMaxChanged(object sender, EventArgs e)
		{
			if(InvokeRequired)
			{
				BeginInvoke((EventHandler)OnMinMaxChanged, sender, e);
				return;
			}

			var ns = sender as IIntervalSetting<T>;

			// Reads the new limits from the sender with the same fallbacks as in AttachToSetting.
			ModificatorControl.Maximum = SafeConvert(SettingToControl(ns.Maximum), decimal.MaxValue);
			ModificatorControl.Minimum = SafeConvert(SettingToControl(ns.Minimum), decimal.MinValue);
		}

		private void OnStepChanged(object sender, EventArgs e)
		{
			if(InvokeRequired)
			{
				BeginInvoke((EventHandler)OnStepChanged, sender, e);
				return;
			}

			var ns = sender as IIntervalSetting<T>;
			// Unlike AttachToSetting, the step here goes straight through Convert.ToDecimal with
			// no fallback to 1.
			var inc = Convert.ToDecimal(SettingToControl(ns.Step));

			ModificatorControl.Increment = inc;
		}

		/// <summary>
		/// Mirrors every subscription made in AttachToSetting: the spinner's change event and both
		/// setting events.
		/// </summary>
		protected override void DetachFromSetting(IIntervalSetting<T> setting)
		{
			base.DetachFromSetting(setting);

			ModificatorControl.ValueChanged -= DefaultOnChanged;

			setting.MinMaxChanged -= OnMinMaxChanged;
			setting.StepChanged -= OnStepChanged;
		}

		public static readonly ISettingControlProvider Provider = new GenericSettingControlProvider<UpDownSettingControl<T>>();
	}
	#endregion

	#region Track bar

	/// <summary>
	/// Computes, once per run, a background colour that matches a themed tab page, for track bars
	/// placed on tab pages.
	/// </summary>
	static class TrackBarOnTabFix
	{
		private static Color GetColor()
		{
			try
			{
				if(Application.RenderWithVisualStyles)
				{
					// Draws a 9 by 9 tab page and samples its centre pixel (4, 4), away from the
					// edges; without visual styles, or if drawing throws, the system control
					// colour is used.
					using(var bmp = new Bitmap(9, 9))
					{
						using(var gr = Graphics.FromImage(bmp))
						{
							TabRenderer.DrawTabPage(gr, new Rectangle(0, 0, 9, 9));
						}

						return bmp.GetPixel(4, 4);
					}
				}
				else
				{
					return SystemColors.Control;
				}
			}
			catch
			{
				return SystemColors.Control;
			}
		}

		/// <summary>
		/// The static initializer evaluates GetColor only once, so a theme change during the run is
		/// not picked up.
		/// </summary>
		public static readonly Color Color = GetColor();
	}

	public sealed class TrackBarSettingControlAttribute : SettingControlAttribute
	{
		public TrackBarSettingControlAttribute()
		{
			// The default of 50 equals the track bar's value label width, so default options cause
			// no resizing in AttachToSetting.
			ValueAreaWidth = 50;
		}

		public int ValueAreaWidth
		{
			get;
			set;
		}

		public override SettingControlOptions GetSettingControlOptions(Type settingType, Type parameterType)
		{
			// Same reflection pattern as the up-down attribute, closing TrackBarSettingControl<>
			// over the parameter type.
			var options = (TrackBarOptions)typeof(TrackBarSettingControl<>).MakeGenericType(parameterType).GetMethod("CreateSettingControlOptions").Invoke(null, null);

			ApplyBasicOptions(options);
			options.ValueAreaWidth = ValueAreaWidth;

			return options;
		}
	}

	public sealed class TrackBarSettingControl<T> : LabeledSettingControl<IIntervalSetting<T>, T, TrackBar>
	{
		/// <summary>
		/// Label to the right of the bar that shows the current value through the setting's
		/// FormatValue.
		/// </summary>
		readonly Label _lblValue;


		public static TrackBarOptions CreateSettingControlOptions()
		{
			return new TrackBarOptions(Provider);
		}

		public TrackBarSettingControl()
		{
			// AutoSize is turned off so the 21-pixel height set next is kept.
			ModificatorControl.AutoSize = false;
			ModificatorControl.Size = new Size(197, 21);
			ModificatorControl.TickFrequency = 0;

			// Anchored top-right at x 313, the label stays at the right edge while the row
			// resizes.
			_lblValue = new Label
			{
				Anchor = AnchorStyles.Top | AnchorStyles.Right,
				Bounds = new Rectangle(313, 3, 50, 18),
				Text = "-",
				Parent = this
			};
		}

		/// <summary>
		/// Any TabPage ancestor wins and gets the shared tab colour; otherwise the direct parent's
		/// colour is copied.
		/// </summary>
		private void UpdateBackgroundColor()
		{
			var control = Parent;
			var found = false;

			for(/**/; control != null; control = control.Parent)
			{
				if(control is TabPage)
				{
					ModificatorControl.BackColor = TrackBarOnTabFix.Color;
					found = true;

					break;
				}
			}

			if(!found)
			{
				control = Parent;

				if(control != null)
				{
					var color = control.BackColor;

					// TrackBar rejects transparent back colours, so Transparent is skipped and any
					// colour it still refuses is ignored by the empty catch.
					if(color != Color.Transparent)
					{
						try
						{
							ModificatorControl.BackColor = color;
						}
						catch
						{
						}
					}
				}
			}
		}

		/// <summary>
		/// Only the parent present at load time is watched for colour changes, and the lambda stays
		/// subscribed for that parent's lifetime.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			UpdateBackgroundColor();

			var parent = Parent;

			if(parent != null)
			{
				parent.BackColorChanged += (s, eargs) => UpdateBackgroundColor();
			}
		}

		public override T Value
		{
			get { return (T)Convert.ChangeType(ModificatorControl.Value, typeof(T)); }
			set
			{
				// Convert.ToInt32 rounds floating values and throws outside the int range; the
				// label is refreshed through the attached setting's FormatValue.
				ModificatorControl.Value = Convert.ToInt32(value);
				_lblValue.Text = _setting.FormatValue(value);
			}
		}

		protected override void AttachToSetting(IIntervalSetting<T> setting)
		{
			base.AttachToSetting(setting);

			ApplyExtendedControlSettings();

			var options = setting.SettingControlOptions as TrackBarOptions;

			if(options != null)
			{
				// Moves the boundary between bar and label: with ValueAreaWidth 80, width is 30,
				// the bar shrinks from 197 to 167, and the label moves from x 313 to 283 and
				// widens to 80, so its right edge stays put.
				var width = options.ValueAreaWidth - _lblValue.Width;

				if(width != 0)
				{
					ModificatorControl.Width -= width;
					// BoundsSpecified limits the change to X and Width; the zero y and height are
					// ignored.
					_lblValue.SetBounds(_lblValue.Left - width, 0, _lblValue.Width + width, 0, BoundsSpecified.X | BoundsSpecified.Width);
				}
			}

			var val = SettingToControl(setting.Value);

			_lblValue.Text = _setting.FormatValue(val);

			// Maximum, then Minimum, then Value, so the value is checked against the new range,
			// which TrackBar requires.
			ModificatorControl.Maximum = Convert.ToInt32(SettingToControl(setting.Maximum));
			ModificatorControl.Minimum = Convert.ToInt32(SettingToControl(setting.Minimum));

			// Step is used for both changes, so arrow keys and page keys move the bar by the same
			// amount.
			ModificatorControl.LargeChange = Convert.ToInt32(SettingToControl(setting.Step));
			ModificatorControl.SmallChange = Convert.ToInt32(SettingToControl(setting.Step));
			ModificatorControl.Value = Convert.ToInt32(val);

			// Scroll fires on a user drag and ValueChanged on any value change, so one drag can
			// call OnChanged twice.
			ModificatorControl.ValueChanged += OnChanged;
			ModificatorControl.Scroll += OnChanged;

			setting.MinMaxChanged += OnMinMaxChanged;
			setting.StepChanged += OnStepChanged;
		}

		private void OnStepChanged(object sender, EventArgs e)
		{
			if(InvokeRequired)
			{
				BeginInvoke((EventHandler)OnStepChanged, sender, e);
				return;
			}

			// Reads the step from the attached setting rather than from sender.
			var step = Convert.ToInt32(SettingToControl(_setting.Step));

			ModificatorControl.LargeChange = step;
			ModificatorControl.SmallChange = step;
		}

		private void OnMinMaxChanged(object sender, EventArgs e)
		{
			if(InvokeRequired)
			{
				BeginInvoke((EventHandler)OnMinMaxChanged, sender, e);
				return;
			}

			ModificatorControl.Maximum = Convert.ToInt32(SettingToControl(_setting.Maximum));
			ModificatorControl.Minimum = Convert.ToInt32(SettingToControl(_setting.Minimum));
			// TrackBar clamps its value into a new range, so the label is refreshed to show the
			// possibly moved value.
			_lblValue.Text = _setting.FormatValue(Value);
		}

		protected override void DetachFromSetting(IIntervalSetting<T> setting)
		{
			base.DetachFromSetting(setting);

			ModificatorControl.ValueChanged -= OnChanged;
			ModificatorControl.Scroll -= OnChanged;

			setting.MinMaxChanged -= OnMinMaxChanged;
			setting.StepChanged -= OnStepChanged;
		}

		private void OnChanged(object sender, EventArgs e)
		{
			// Does nothing when no setting is attached; otherwise it reports the change and then
			// refreshes the label.
			if(_setting != null)
			{
				RaiseValueChanged();
				_lblValue.Text = _setting.FormatValue(Value);
			}
		}

		public static readonly ISettingControlProvider Provider = new GenericSettingControlProvider<TrackBarSettingControl<T>>();
	}
	#endregion

	#region Date time picker
	public sealed class DateTimePickerSettingControlAttribute : SettingControlAttribute
	{
		public DateTimePickerSettingControlAttribute()
		{
			// Defaults to long date format and left-aligned drop-down; a Width of 0 means the
			// options' own width is kept.
			Format = DateTimePickerFormat.Long;
			DropDownAlign = LeftRightAlignment.Left;
		}

		public bool ShowUpDown
		{
			get;
			set;
		}

		public string CustomFormat
		{
			get;
			set;
		}

		public DateTimePickerFormat Format
		{
			get;
			set;
		}

		public LeftRightAlignment DropDownAlign
		{
			get;
			set;
		}

		public int Width
		{
			get;
			set;
		}

		public override SettingControlOptions GetSettingControlOptions(Type settingType, Type parameterType)
		{
			var options = DateTimePickerSettingControl.CreateSettingControlOptions();

			ApplyBasicOptions(options);

			if(Width != 0)
				options.Width = Width;

			options.DropDownAlign = DropDownAlign;
			options.Format = Format;
			options.CustomFormat = CustomFormat;
			options.ShowUpDown = ShowUpDown;

			return options;
		}
	}

	/// <summary>Represents a setting control for .Net DateTime data.</summary>
	public sealed class DateTimePickerSettingControl : LabeledSettingControl<IIntervalSetting<DateTime>, DateTime, DateTimePicker>
	{
		public static DateTimePickerOptions CreateSettingControlOptions()
		{
			return new DateTimePickerOptions(Provider);
		}

		public DateTimePickerSettingControl()
		{
		}

		public override DateTime Value
		{
			get { return ModificatorControl.Value; }
			set { ModificatorControl.Value = value; }
		}

		protected override void AttachToSetting(IIntervalSetting<DateTime> setting)
		{
			base.AttachToSetting(setting);

			ApplyExtendedControlSettings();

			var minVal = SettingToControl(setting.Minimum);
			var maxVal = SettingToControl(setting.Maximum);

			// The setting's limits are clamped into DateTimePicker.MinimumDateTime to
			// MaximumDateTime, since the picker throws for dates outside them.
			ModificatorControl.MinDate = minVal >= DateTimePicker.MinimumDateTime ? minVal : DateTimePicker.MinimumDateTime;
			ModificatorControl.MaxDate = maxVal <= DateTimePicker.MaximumDateTime ? maxVal : DateTimePicker.MaximumDateTime;
			// The value is loaded only after the range is set, so it is checked against the
			// setting's range.
			ModificatorControl.Value = SettingToControl(setting.Value);

			ModificatorControl.ValueChanged += DefaultOnChanged;

			setting.MinMaxChanged += OnMinMaxChanged;
		}

		private void OnMinMaxChanged(object sender, EventArgs e)
		{
			if(InvokeRequired)
			{
				BeginInvoke((EventHandler)OnMinMaxChanged, sender, e);
				return;
			}

			var setting = (IIntervalSetting<DateTime>)sender;
			var minVal = SettingToControl(setting.Minimum);
			var maxVal = SettingToControl(setting.Maximum);
			var minDate = minVal >= DateTimePicker.MinimumDateTime ? minVal : DateTimePicker.MinimumDateTime;
			var maxDate = maxVal <= DateTimePicker.MaximumDateTime ? maxVal : DateTimePicker.MaximumDateTime;

			// DateTimePicker throws if MinDate would exceed MaxDate: for a range moving from
			// January–March to June–December, MaxDate is raised to December first, then MinDate is
			// set to June. For a range moving downwards, MinDate is lowered first and MaxDate
			// follows.
			if(minDate > ModificatorControl.MaxDate)
				ModificatorControl.MaxDate = maxDate;
			ModificatorControl.MinDate = minDate;
			ModificatorControl.MaxDate = maxDate;
		}

		protected override void DetachFromSetting(IIntervalSetting<DateTime> setting)
		{
			base.DetachFromSetting(setting);

			ModificatorControl.ValueChanged -= DefaultOnChanged;

			setting.MinMaxChanged -= OnMinMaxChanged;
		}

		public static readonly ISettingControlProvider Provider = new GenericSettingControlProvider<DateTimePickerSettingControl>();
	}
	#endregion

	#region TimeSpan control

	public sealed class TimeSpanSettingControlAttribute : SettingControlAttribute
	{
		/// <summary>
		/// The defaults (time format, spinner, width 80) match those set by
		/// TimeSpanSettingControl.CreateSettingControlOptions.
		/// </summary>
		public TimeSpanSettingControlAttribute()
		{
			DropDownAlign = LeftRightAlignment.Left;
			Format = DateTimePickerFormat.Time;
			ShowUpDown = true;
			Width = 80;
		}

		public bool ShowUpDown
		{
			get;
			set;
		}

		public string CustomFormat
		{
			get;
			set;
		}

		public DateTimePickerFormat Format
		{
			get;
			set;
		}

		public LeftRightAlignment DropDownAlign
		{
			get;
			set;
		}

		public int Width
		{
			get;
			set;
		}

		public override SettingControlOptions GetSettingControlOptions(Type settingType, Type parameterType)
		{
			var options = TimeSpanSettingControl.CreateSettingControlOptions();

			ApplyBasicOptions(options);

			if(Width != 0)
				options.Width = Width;

			options.DropDownAlign = DropDownAlign;
			options.Format = Format;
			options.CustomFormat = CustomFormat;
			options.ShowUpDown = ShowUpDown;

			return options;
		}
	}

	/// <summary>Represents a setting control for .Net TimeSpan data.</summary>
	public sealed class TimeSpanSettingControl : LabeledSettingControl<IIntervalSetting<TimeSpan>, TimeSpan, DateTimePicker>
	{
		public static DateTimePickerOptions CreateSettingControlOptions()
		{
			// Presets time format with a spinner and no calendar, since the picker here shows a
			// duration, not a date.
			return new DateTimePickerOptions(Provider) { Format = DateTimePickerFormat.Time, ShowUpDown = true, Width = 80 };
		}

		public TimeSpanSettingControl()
		{
		}

		public override TimeSpan Value
		{
			// Stores the span as an offset from the fixed date 2000-01-01: 1 h 30 min is shown as
			// 01:30 on that day and reads back as 01:30:00. Spans of a day or more move the hidden
			// date but still come back unchanged.
			get { return ModificatorControl.Value - new DateTime(2000, 1, 1); }
			set { ModificatorControl.Value = new DateTime(2000, 1, 1) + value; }
		}

		protected override void AttachToSetting(IIntervalSetting<TimeSpan> setting)
		{
			base.AttachToSetting(setting);

			ApplyExtendedControlSettings();

			// Limits and value are mapped through the same base date, so the picker's date range
			// compares spans directly.
			ModificatorControl.MinDate = new DateTime(2000, 1, 1) + SettingToControl(setting.Minimum);
			ModificatorControl.MaxDate = new DateTime(2000, 1, 1) + SettingToControl(setting.Maximum);
			ModificatorControl.Value = new DateTime(2000, 1, 1) + SettingToControl(setting.Value);

			ModificatorControl.ValueChanged += DefaultOnChanged;

			setting.MinMaxChanged += OnMinMaxChanged;
		}

		private void OnMinMaxChanged(object sender, EventArgs e)
		{
			if(InvokeRequired)
			{
				BeginInvoke((EventHandler)OnMinMaxChanged, sender, e);
				return;
			}

			var setting = (IIntervalSetting<TimeSpan>)sender;

			var minDate = new DateTime(2000, 1, 1) + SettingToControl(setting.Minimum);
			var maxDate = new DateTime(2000, 1, 1) + SettingToControl(setting.Maximum);

			// Same order as in DateTimePickerSettingControl: when the new minimum exceeds the
			// current MaxDate, MaxDate is raised first so setting MinDate does not throw.
			if(minDate > ModificatorControl.MaxDate)
				ModificatorControl.MaxDate = maxDate;
			ModificatorControl.MinDate = minDate;
			ModificatorControl.MaxDate = maxDate;
		}

		protected override void DetachFromSetting(IIntervalSetting<TimeSpan> setting)
		{
			base.DetachFromSetting(setting);

			ModificatorControl.ValueChanged -= DefaultOnChanged;

			setting.MinMaxChanged -= OnMinMaxChanged;
		}

		public static readonly ISettingControlProvider Provider = new GenericSettingControlProvider<TimeSpanSettingControl>();
	}
	#endregion

	#region Combo box

	/// <summary>
	/// Represents an item of the combo box control for setting values.
	/// </summary>
	/// <remarks>
	/// This class is used internally by <see cref="ComboBoxSettingControl&lt;T&gt;"/> class.
	/// </remarks>
	public abstract class SettingValueItem
	{
		/// <summary>
		/// Gets a value of this item.
		/// </summary>
		public abstract object GetValue();

		/// <summary>
		/// A null display string is stored as empty, so ToString never returns null for items built
		/// this way.
		/// </summary>
		public SettingValueItem(string stringValue)
		{
			StringValue = stringValue ?? String.Empty;
		}

		/// <summary>
		/// This constructor leaves StringValue unassigned, so it stays null.
		/// </summary>
		public SettingValueItem()
		{
		}

		/// <summary>
		/// Gets a value converted to string for user representation.
		/// </summary>
		public string StringValue { get; }

		/// <summary>
		/// Gets a value converted to string for user representation.
		/// </summary>
		public override string ToString()
		{
			// ComboBox shows each item's ToString, so this text is what the user sees.
			return StringValue;
		}
	}

	/// <summary>
	/// Represents an item of the combo box control for setting values.
	/// </summary>
	/// <remarks>
	/// This class is used internally by <see cref="ComboBoxSettingControl&lt;T&gt;"/> class.
	/// </remarks>
	public sealed class SettingValueItem<T> : SettingValueItem
	{
		public SettingValueItem(string stringValue, T value)
			: base(stringValue)
		{
			Value = value;
		}

		/// <summary>
		/// Creates an item with display text only; its value is default(T).
		/// </summary>
		public SettingValueItem(string stringValue)
			: this(stringValue, default(T))
		{
		}

		/// <summary>
		/// The display text is derived from the value by GetStringValue.
		/// </summary>
		public SettingValueItem(T value)
			: this(GetStringValue(value), value)
		{
		}

		/// <summary>
		/// For enum members, a StringIdAttribute gives a localized string, else a
		/// ValueDisplayNameAttribute gives its DisplayName, else the member name is used; non-enum
		/// values use ToString, and null gives an empty string.
		/// </summary>
		static string GetStringValue(T value)
		{
			var type = typeof(T);
			String stringValue = null;

			if(type.IsEnum)
			{
				// GetField finds a field only for a value that names a single member; combined
				// flags such as "A, B" or undefined numbers find none and fall back to ToString.
				var field = typeof(T).GetField(value.ToString());

				if(field != null)
				{
					var strIdAttribute = field.GetCustomAttribute<StringIdAttribute>(true);

					if(strIdAttribute != null)
					{
						// Loads the enum assembly's strings before the lookup; a scope on the enum
						// type wins over one on the field, and with neither the id is taken from
						// the root scope.
						Locales.LoadFromAssembly(type.Assembly);

						var scope = type.GetCustomAttribute<LocalizationScopeAttribute>(true) ?? field.GetCustomAttribute<LocalizationScopeAttribute>(true);
						var fullStringId = (scope != null ? new LocalizationScope(scope.LocalizationScope) : LocalizationScope.Root) + strIdAttribute.StringId;

						// The member name is passed with the full string id to the current
						// locale's GetString.
						stringValue = Locale.Current.GetString(fullStringId, value.ToString());
					}
					else
					{
						var dnAttr = field.GetCustomAttributes(typeof(ValueDisplayNameAttribute), true);

						if(dnAttr != null && dnAttr.Length != 0)
						{
							stringValue = ((ValueDisplayNameAttribute)dnAttr[0]).DisplayName;
						}
						else
						{
							stringValue = value.ToString();
						}
					}
				}
				else
				{
					stringValue = value.ToString();
				}
			}
			else if(value != null)
			{
				stringValue = value.ToString();
			}

			return stringValue ?? String.Empty;
		}

		/// <summary>
		/// Gets a value of this item.
		/// </summary>
		public override object GetValue()
		{
			// Returns the typed value boxed as object, so the combo box can read values without
			// knowing T.
			return Value;
		}

		/// <summary>
		/// Gets a value encapsulated by this item.
		/// </summary>
		public T Value { get; }
	}
	#endregion

	#region ComboBoxSettingControl

	/// <summary>
	/// Provides attributes that configure the setting control for
	/// setting, represented by the <see cref="ComboBoxSettingControl&lt;T&gt;"/> class.
	/// </summary>
	/// <remarks>
	/// If you use any setting control attribute and don't use any subclass of <see cref="LabeledSettingControl&lt;TSetting, TParam, TControl&gt;"/> class
	/// as the parent of your setting control, that attribute would be useless.
	/// </remarks>
	public sealed class ComboBoxSettingControlAttribute : SettingControlAttribute
	{
		/// <summary>
		/// Defaults to 8 visible drop-down items; the setter accepts only 1 to 100.
		/// </summary>
		int _maxDropDownItems;

		public ComboBoxSettingControlAttribute()
		{
			_maxDropDownItems = 8;
		}

		public int MaxDropDownItems
		{
			get { return _maxDropDownItems; }
			set
			{
				Verify.Argument.IsInRange(1, value, 100, "value");
				_maxDropDownItems = value;
			}
		}

		public int Width
		{
			get;
			set;
		}

		public override SettingControlOptions GetSettingControlOptions(Type settingType, Type parameterType)
		{
			// Closes ComboBoxSettingControl<> over the parameter type and calls its static factory
			// through reflection, like the up-down and track bar attributes; a Width of 0 leaves
			// the options' width as is.
			var options = (ComboBoxOptions)typeof(ComboBoxSettingControl<>).MakeGenericType(parameterType).GetMethod("CreateSettingControlOptions").Invoke(null, null);

			ApplyBasicOptions(options);

			if(Width != 0)
				options.Width = Width;

			options.MaxDropDownItems = _maxDropDownItems;

			return options;
		}
	}
	#endregion
}
