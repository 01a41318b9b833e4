/*
 * Builds the setup screen's setting editors and the attributes and option objects that pick and
 * configure them. A setting attribute creates an options object tied to a control provider. A
 * generic setting control attached to a setting converts its value through optional transforms,
 * keeps a saved copy, follows read-only changes and writes back on ApplyValue. Labeled controls
 * add a caption and optional icon in front of an editor and shift that editor when the label area
 * width changes. The two multi-controls lay out a grid of child controls in rows of 24 pixels.
 */
using Dalledor;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Dalledor.Setup.Controls;

namespace Dalledor.Setup.Controls
{
	/// <summary>
	/// Options for a radio button setting control; only Appearance reaches the control, and it
	/// starts as Normal.
	/// </summary>
	public sealed class RadioButtonOptions : Dalledor.Setup.Settings.SettingControlOptionsEx<System.Windows.Forms.RadioButton>
	{
		public RadioButtonOptions(Dalledor.Setup.Settings.ISettingControlProvider provider) : base(provider)
		{
			Appearance = System.Windows.Forms.Appearance.Normal;
		}

		public System.Windows.Forms.Appearance Appearance
		{
			[global::System.Diagnostics.DebuggerStepThrough()]
			get;
			[global::System.Diagnostics.DebuggerStepThrough()]
			set;
		}

		/// <summary>
		/// Copies Appearance onto the control every time, so the options object can be applied to
		/// several controls.
		/// </summary>
		public override void ApplyTo(System.Windows.Forms.RadioButton control)
		{
			Verify.Argument.IsNotNull(control, "control");
			control.Appearance = Appearance;
		}


	}
	public sealed class LabelOptions : Dalledor.Setup.Settings.SettingControlOptionsEx<System.Windows.Forms.Label>
	{

		public LabelOptions(Dalledor.Setup.Settings.ISettingControlProvider provider) : base(provider)
		{
		}

		/// <summary>
		/// Only checks the argument; a label has no extra options to apply.
		/// </summary>
		public override void ApplyTo(System.Windows.Forms.Label control)
		{
			Verify.Argument.IsNotNull(control, "control");
		}


	}
	/// <summary>
	/// Options for an up-down editor; Width and DecimalPlaces are applied only when they were set,
	/// so the control otherwise keeps its own values.
	/// </summary>
	public sealed class NumericUpDownOptions : Dalledor.Setup.Settings.SettingControlOptionsEx<System.Windows.Forms.NumericUpDown>
	{
		
		/// <summary>
		/// Starts at 94 but reaches a control only after the Width setter has run, as _widthSet
		/// records.
		/// </summary>
		private int _width;
		private bool _widthSet;

		public NumericUpDownOptions(Dalledor.Setup.Settings.ISettingControlProvider provider) : base(provider)
		{
			// This default is returned by the Width getter even though ApplyTo ignores it until
			// Width is assigned.
			_width = 94;
			// -1 marks "not set", so ApplyTo leaves the control's DecimalPlaces as it is.
			DecimalPlaces = -1;
		}

		public int DecimalPlaces
		{
			[global::System.Diagnostics.DebuggerStepThrough()]
			get;
			[global::System.Diagnostics.DebuggerStepThrough()]
			set;
		}

		public bool ThousandsSeparator
		{
			[global::System.Diagnostics.DebuggerStepThrough()]
			get;
			[global::System.Diagnostics.DebuggerStepThrough()]
			set;
		}

		public bool Hexadecimal
		{
			[global::System.Diagnostics.DebuggerStepThrough()]
			get;
			[global::System.Diagnostics.DebuggerStepThrough()]
			set;
		}

		public int Width
		{
			get
			{
				return _width;
			}
			set
			{
				_width = value;
				_widthSet = true;
			}
		}

		/// <summary>
		/// ThousandsSeparator and Hexadecimal are always copied, so their default false overrides
		/// whatever the control had.
		/// </summary>
		public override void ApplyTo(System.Windows.Forms.NumericUpDown control)
		{
			Verify.Argument.IsNotNull(control, "control");
			if (_widthSet)
			{
				control.Width = _width;
			}
			control.ThousandsSeparator = ThousandsSeparator;
			control.Hexadecimal = Hexadecimal;
			// Example: with the default -1 nothing is written; after DecimalPlaces = 2 the control
			// shows two decimals.
			if (DecimalPlaces != -1)
			{
				control.DecimalPlaces = DecimalPlaces;
			}
		}


	}
	/// <summary>
	/// ValueAreaWidth defaults to 50; ApplyTo does not copy it to the track bar.
	/// </summary>
	public sealed class TrackBarOptions : Dalledor.Setup.Settings.SettingControlOptionsEx<System.Windows.Forms.TrackBar>
	{

		public TrackBarOptions(Dalledor.Setup.Settings.ISettingControlProvider provider) : base(provider)
		{
			ValueAreaWidth = 50;
		}

		/// <summary>
		/// Only the null check runs; ValueAreaWidth is left for code that reads it directly.
		/// </summary>
		public override void ApplyTo(System.Windows.Forms.TrackBar control)
		{
			Verify.Argument.IsNotNull(control, "control");
		}

		public int ValueAreaWidth
		{
			[global::System.Diagnostics.DebuggerStepThrough()]
			get;
			[global::System.Diagnostics.DebuggerStepThrough()]
			set;
		}
	}
	public sealed class IPAddressControlOptions : Dalledor.Setup.Settings.SettingControlOptionsEx<Dalledor.Controls.IPAddressControl>
	{

		public IPAddressControlOptions(Dalledor.Setup.Settings.ISettingControlProvider provider) : base(provider)
		{
		}

		public override void ApplyTo(Dalledor.Controls.IPAddressControl control)
		{
			Verify.Argument.IsNotNull(control, "control");
		}
	}
	/// <summary>
	/// Base class for an editor bound to one typed setting. Value is the control-side value;
	/// SettingToControl and ControlToSetting convert between it and the setting's value.
	/// </summary>
	public abstract class GenericSettingControl<TSetting, TValue> : BaseSettingControl where TSetting : class, Dalledor.Setup.Settings.ISetting<TValue>
	{

		// Fields
		[CLSCompliant(false)]
		protected TSetting _setting;

		/// <summary>
		/// Holds a control-side value (after SettingToControl), so LoadSavedValue can assign it to
		/// Value without converting again.
		/// </summary>
		[CLSCompliant(false)]
		protected TValue _savedValue;

		/// <summary>
		/// Copied from the options when a setting is attached; AttachToSetting and
		/// DetachFromSetting both read it to decide whether ValueChanged is subscribed.
		/// </summary>
		private bool _watchSettingChanges;

		// Properties
		public abstract TValue Value { get; set; }

		protected GenericSettingControl()
		{
		}
		protected GenericSettingControl(int customHeight) : base(customHeight)
		{
		}
		/// <summary>
		/// The setter casts to TSetting, so a parameter of another type throws
		/// InvalidCastException.
		/// </summary>
		public override Dalledor.Setup.Settings.INamedParameter NamedParameter
		{
			get
			{
				return _setting;
			}
			set
			{
				Setting = (TSetting)value;
			}
		}
		/// <summary>
		/// Attaches the control to a setting; assigning the same instance again does nothing.
		/// </summary>
		public TSetting Setting
		{
			[global::System.Diagnostics.DebuggerStepThrough()]
			get
			{
				return _setting;
			}
			set
			{
				Verify.Argument.IsNotNull(value, "value");
				if (_setting != value)
				{
					if (_setting != null)
					{
						// Runs before _watchSettingChanges is overwritten, so the old setting is
						// unsubscribed with the flag it was subscribed with.
						DetachFromSetting(_setting);
						_setting.ReadOnlyChanged -= this.OnSettingReadOnlyChanged;
					}
					_setting = value;
					var opt = _setting.SettingControlOptions;
					// Read before AttachToSetting, which uses it to decide whether setting value
					// changes are followed.
					_watchSettingChanges = opt.WatchSettingChanges;
					var applyControlToSettingTransType = true;
					var applyControlToSettingTransFunc = true;
					try
					{
						// The options store the transforms untyped; a delegate that is not
						// Func<TValue, TValue> fails the cast and is logged.
						if (opt.SettingToControlTransform != null)
							SettingToControlTransform = (Func<TValue, TValue>)opt.SettingToControlTransform;
					}
					catch (Exception ex)
					{
						applyControlToSettingTransType = false;
						Log.Warn(String.Format("Unable to apply SettingToControlTransform of '{0}'",_setting.Name),ex);
					}

					try
					{
						if (opt.ControlToSettingTransform != null)
							ControlToSettingTransform = (Func<TValue, TValue>)opt.ControlToSettingTransform;
					}
					catch (Exception ex)
					{
						applyControlToSettingTransFunc = false;
						Log.Warn(String.Format("Unable to apply ControlToSettingTransform of '{0}'", _setting.Name), ex);
					}
					// If either cast failed, both transforms are cleared so values pass through
					// unchanged in both directions.
					if (!applyControlToSettingTransType || !applyControlToSettingTransFunc)
					{
						ControlToSettingTransform = null;
						SettingToControlTransform = null;
					}

					// The saved value is taken in control form at attach time, before the control
					// shows anything.
					_savedValue = SettingToControl(_setting.Value);
					// Attaching sets the control's value, so it runs inside BeginUpdate/EndUpdate.
					this.BeginUpdate();
					this.AttachToSetting(_setting);
					this.EndUpdate();
					// Only the disabling side is done here; later changes in either direction come
					// through OnSettingReadOnlyChanged.
					if (_setting.ReadOnly) this.DisableControls();
				}
			}
		}

		/// <summary>
		/// Subscribed only when WatchSettingChanges is on; shows the setting's new value,
		/// transformed, inside an update bracket.
		/// </summary>
		private void OnSettingValueChanged(object sender, Dalledor.Setup.Settings.ValueChangedEventArgs<TValue> e)
		{
			this.BeginUpdate();
			Value = SettingToControl(e.NewValue);
			this.EndUpdate();
		}

		/// <summary>
		/// The event may come from another thread, so the handler re-posts itself to the UI thread
		/// with BeginInvoke and returns.
		/// </summary>
		private void OnSettingReadOnlyChanged(object sender, EventArgs e)
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new EventHandler(OnSettingReadOnlyChanged), new object[] { sender, e });
				return;
			}
			if (_setting != null)
			{
				if (_setting.ReadOnly)
				{
					DisableControls();
				}
				else
				{
					EnableControls();
				}
			}
		}

		public Func<TValue, TValue> SettingToControlTransform { get; set; }

		public Func<TValue, TValue> ControlToSettingTransform { get; set; }

		/// <summary>
		/// Uses the setting-to-control transform if one is set, otherwise returns the value
		/// unchanged. Example: a transform x =&gt; x * 100 turns a stored 0.5 into 50 for display.
		/// </summary>
		public virtual TValue SettingToControl(TValue value)
		{
			if (SettingToControlTransform != null)
				return SettingToControlTransform(value);
			return value;
		}
		/// <summary>
		/// The reverse conversion used by ApplyValue; with the example transform back as x =&gt; x
		/// / 100, 50 is stored as 0.5.
		/// </summary>
		protected virtual TValue ControlToSetting(TValue value)
		{
			if (ControlToSettingTransform != null)
				return ControlToSettingTransform(value);
			return value;
		}

		public TValue SavedValue
		{
			get { return _savedValue; }
		}

		// Methods
		public override void LoadSavedValue()
		{
			// No transform here: _savedValue is already in control form, so a setting 0.5 saved as
			// 50 is shown as 50.
			Value = _savedValue;
		}

		/// <summary>
		/// Stores the current control value as is; it is not written to the setting.
		/// </summary>
		public override void SaveCurrentValue()
		{
			_savedValue = Value;
		}

		/// <summary>
		/// Writes the control value, converted by ControlToSetting, into the setting; nothing
		/// happens with no setting or a read-only one.
		/// </summary>
		public override void ApplyValue()
		{
			if (_setting != null)
			{
				if (!_setting.ReadOnly)
				{
					_setting.Value = ControlToSetting(Value);
				}
			}
		}

		/// <summary>
		/// Shows the setting's default in the control only; the setting itself changes only on a
		/// later ApplyValue.
		/// </summary>
		public override void SetDefaultValue()
		{
			if (_setting != null)
			{
				if (!_setting.ReadOnly)
				{
					Value = SettingToControl(_setting.Default);
				}
			}
		}

		/// <summary>
		/// Reloads the control from the setting's current value, bracketed so the assignment is
		/// done as an update.
		/// </summary>
		public override void RefreshValue()
		{
			if (_setting != null)
			{
				BeginUpdate();
				Value = SettingToControl(_setting.Value);
				EndUpdate();
			}
		}

		/// <summary>
		/// Derived controls override this to fill their editor and hook its events, calling this
		/// base first so the read-only and value subscriptions exist.
		/// </summary>
		protected virtual void AttachToSetting(TSetting setting)
		{
			setting.ReadOnlyChanged += OnSettingReadOnlyChanged;
			if (_watchSettingChanges)
			{
				setting.ValueChanged += OnSettingValueChanged;
			}
		}

		/// <summary>
		/// Must mirror AttachToSetting so every handler added there is removed.
		/// </summary>
		protected virtual void DetachFromSetting(TSetting setting)
		{
			setting.ReadOnlyChanged -= OnSettingReadOnlyChanged;
			if (_watchSettingChanges)
			{
				setting.ValueChanged -= OnSettingValueChanged;
			}
		}

		/// <summary>
		/// Unsubscribes from the setting on dispose so the setting's events no longer reach this
		/// control, then drops the reference.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (_setting != null))
			{
				this.DetachFromSetting(_setting);
				_setting = default(TSetting);
			}
			base.Dispose(disposing);
		}


	}
	/// <summary>
	/// Places a caption label and an optional 16-pixel icon to the left of the editor control
	/// created by the base class.
	/// </summary>
	public abstract class LabeledSettingControl<TSetting, TValue, TModificatorControl> : AdjustableSettingControl<TSetting, TValue, TModificatorControl> where TSetting : class, Dalledor.Setup.Settings.ISetting<TValue> where TModificatorControl : Control, new()
	{
		// Fields
		private readonly PictureBox _pictureBox;
		/// <summary>
		/// Composite format for the caption; "{0}" receives the setting's display name, so the
		/// default "{0}:" turns "Port" into "Port:".
		/// </summary>
		private readonly string _formatString;

		// Methods
		protected LabeledSettingControl(Rectangle modificatorControlBounds, string formatString)
			: base(modificatorControlBounds)
		{
			_formatString = formatString;
			Label = new Label
			{
				AutoSize = false,
				Bounds = Internals.DefaultLabelBounds,
				TextAlign = ContentAlignment.MiddleLeft,
				Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left
			};
			// Starts hidden; AttachToSetting shows it only when the options carry an image.
			_pictureBox = new PictureBox
			{
				Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left,
				SizeMode = PictureBoxSizeMode.CenterImage,
				Bounds = new Rectangle(0, 0, 16, 21),
				Visible = false,

			};
			Controls.Add(Label);
			Controls.Add(_pictureBox);
		}

		/// <summary>
		/// Default layout: the editor starts at x = 110, right after the 110-pixel label.
		/// </summary>
		public LabeledSettingControl()
			: this(Internals.DefaultModificatorBounds, "{0}:")
		{
		}
		// Properties
		public override int PreferredLabelAreaWidth
		{
			// Includes Label.Left so the 16-pixel icon offset counts towards the width the label
			// area needs.
			get
			{
				return (Label.PreferredSize.Width + Label.Left);
			}
		}

		// Methods
		public override void SetLabelAreaWidth(int width)
		{
			// The editor is moved so that it starts where the label area ends.
			base.SetLabelAreaWidth(width);
			Label.Width = width;
			// Example: editor at Left 110 with width 253 and a new label width of 150 gives delta
			// 40, so the editor moves to x = 150.
			int delta = width - ModificatorControl.Left;
			Rectangle rectangle = ModificatorControl.Bounds;
			rectangle.X += delta;
			// A right-anchored editor also shrinks by delta, so in the example its width becomes
			// 213 and its right edge stays at 363.
			if ((ModificatorControl.Anchor & AnchorStyles.Right) == AnchorStyles.Right)
			{
				rectangle.Width -= delta;
			}
			ModificatorControl.Bounds = rectangle;
		}

		// Properties
		protected Label Label { get; private set; }

		// Methods
		protected override void AttachToSetting(TSetting setting)
		{
			base.AttachToSetting(setting);
			// The icon, caption and offset all come from the setting, so they are set here rather
			// than in the constructor.
			_pictureBox.Image = setting.SettingControlOptions.Image;
			Label.Text = String.Format(_formatString, setting.DisplayName);
			// With an icon the label starts at 16, just after the 16-pixel picture box; without
			// one it starts at 0.
			Label.Left = _pictureBox.Image != null ? 16 : 0;
			Label.SendToBack();
			_pictureBox.Visible = _pictureBox.Image != null;
		}
	}
	/// <summary>
	/// Shows one child control per field, filled row by row in at most _maxCols columns; each child
	/// gets the field's StringValue as Text and the field itself as Tag.
	/// </summary>
	public sealed class MultiControl<TControl> : UserControl, IEnumerable<TControl> where TControl : Control, new()
	{
		// Fields
		private const int H_SPACING = 5;
		private const int V_SPACING = 3;
		private int _maxCols;
		private TControl[] _controls;
		
		// Methods
		public MultiControl()
		{
			this.BackColor = Color.Transparent;
		}
		// Methods
		public void Setup(SettingValueItem[] fields, int maxCols)
		{
			// fields must be non-empty and maxCols positive; otherwise cols is 0 and the division
			// below throws DivideByZeroException.
			Verify.Argument.IsNotNull(fields, "fields");
			Controls.Clear();
			_maxCols = maxCols;
			// Example: 7 fields with maxCols 3 give cols 3 and rows 7 / 3 = 2, rounded up to 3 by
			// the remainder check.
			int cols = fields.Length > maxCols ? maxCols : fields.Length;
			int rows = fields.Length / cols;
			if (fields.Length % cols != 0)
			{
				rows++;
			}
			_controls = new TControl[fields.Length];
			for (int i = 0; i < fields.Length; i++)
			{
				_controls[i] = new TControl
				{
					Text = fields[i].StringValue,
					Tag = fields[i],
					Parent = this
				};
			}
			// Each row is 24 pixels and the last has no trailing gap: 3 rows give 24 * 3 - 3 = 69.
			this.Height = 24 * rows - V_SPACING;
			DoLayout();
		}

		// Properties
		public int Count
		{
			// Returns 0 before Setup has created the array.
			get
			{
				if (_controls == null)
				{
					return 0;
				}
				return _controls.Length;
			}
		}

		// Methods
		public TControl GetControl(int index)
		{
			return _controls[index];
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			DoLayout();
		}

		/// <summary>
		/// Recomputed on every resize, so the column width follows the control's width.
		/// </summary>
		private void DoLayout()
		{
			if (_controls != null)
			{
				int cols = _controls.Length > _maxCols ? _maxCols : _controls.Length;
				// Example: width 363 with 3 columns gives (363 - 2 * 5) / 3 = 117 per column,
				// placing columns at x = 0, 122 and 244.
				int width = (this.Width - (cols - 1) * H_SPACING) / cols;
				int x = 0, y = 0;
				foreach (TControl label in _controls)
				{
					// Each child is 21 pixels high inside its 24-pixel row; x advances first and
					// wraps to the next row after cols items.
					label.Bounds = new Rectangle(x * width + x * H_SPACING, y * 24, width, 21);
					if (++x >= cols)
					{
						x = 0;
						y++;
					}
				}
			}
		}

		#region IEnumerable<TControl> Members
		public IEnumerator<TControl> GetEnumerator()
		{
			return ((IEnumerable<TControl>)_controls).GetEnumerator();
		}

		#endregion
		#region IEnumerable Members
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return _controls.GetEnumerator();
		}
		#endregion
	}
	/// <summary>
	/// A grid of labelled up-down editors built from field names; any editor change is raised once
	/// as this control's ValueChanged.
	/// </summary>
	public sealed class MultiUpDownControl : UserControl
	{
		// Fields
		private const int H_SPACING = 5;
		private const int V_SPACING = 3;
		private int _maxCols;
		private Label[] _labels;
		private NumericUpDown[] _updowns;

		// Methods
		public MultiUpDownControl()
		{
			this.BackColor = Color.Transparent;
		}

		// Events
		public event EventHandler ValueChanged;

		// Methods
		public void Setup(string[] fields, int maxCols, int upDownWidth)
		{
			// Same precondition as MultiControl.Setup: an empty fields array or a maxCols of 0
			// makes the division throw.
			Verify.Argument.IsNotNull(fields, "fields");
			Controls.Clear();
			_maxCols = maxCols;
			int cols = fields.Length > maxCols ? maxCols : fields.Length;
			int rows = fields.Length / cols;
			if (fields.Length % cols != 0)
			{
				rows++;
			}
			_labels = new Label[fields.Length];
			_updowns = new NumericUpDown[fields.Length];
			for (int i = 0; i < fields.Length; i++)
			{
				_updowns[i] = new NumericUpDown
				{
					Parent = this,
					Width = upDownWidth
				};
				_labels[i] = new Label
				{
					AutoSize = false,
					TextAlign = ContentAlignment.MiddleLeft,
					Text = fields[i],
					Parent = this
				};
				_updowns[i].ValueChanged += OnValueChanged;
			}
			// Same height rule as MultiControl: 24 pixels per row minus the 3-pixel gap after the
			// last.
			this.Height = 24 * rows - V_SPACING;
			DoLayout();
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			DoLayout();
		}

		/// <summary>
		/// Each label fills its whole cell and the up-down sits at the right end of that cell.
		/// </summary>
		private void DoLayout()
		{
			if (_labels != null)
			{
				int cols = _labels.Length > _maxCols ? _maxCols : _labels.Length;
				int width = (this.Width - (cols - 1) * H_SPACING) / cols;
				int x = 0, y = 0;
				for (int i = 0; i < _labels.Length; i++)
				{
					_labels[i].Bounds = new Rectangle(x * width + x * H_SPACING, y * 24, width, 21);
					// Right-aligns the editor. Example: cell width 117 and editor width 50 give x
					// = 67 in column 0 and 2 * 122 - 5 - 50 = 189 in column 1.
					_updowns[i].Bounds = new Rectangle((x + 1) * (width + H_SPACING) - H_SPACING - _updowns[i].Width, y * 24, _updowns[i].Width, 21);
					if (++x >= cols)
					{
						x = 0;
						y++;
					}
				}
			}
		}
		/// <summary>
		/// Index must be within the range created by Setup; the array access throws otherwise.
		/// </summary>
		public void SetMinMaxStep(int index, decimal min, decimal max, decimal step)
		{
			_updowns[index].Minimum = min;
			_updowns[index].Maximum = max;
			_updowns[index].Increment = step;
		}

		public void SetStep(int index, decimal step)
		{
			_updowns[index].Increment = step;
		}
		public void SetMinMax(int index, decimal min, decimal max)
		{
			_updowns[index].Minimum = min;
			_updowns[index].Maximum = max;
		}

		/// <summary>
		/// Sender and arguments are replaced, so subscribers cannot tell which editor changed.
		/// </summary>
		private void OnValueChanged(object sender, EventArgs e)
		{
			if (ValueChanged != null)
			{
				ValueChanged(this, EventArgs.Empty);
			}
		}

		public Label GetLabel(int index)
		{
			return _labels[index];
		}

		public NumericUpDown GetModificator(int index)
		{
			return _updowns[index];
		}

		/// <summary>
		/// Reads or writes the editor's Value; NumericUpDown throws ArgumentOutOfRangeException for
		/// a value outside its Minimum and Maximum.
		/// </summary>
		public decimal this[int index]
		{
			get
			{
				return _updowns[index].Value;
			}
			set
			{
				_updowns[index].Value = value;
			}
		}
	}
	/// <summary>
	/// Shared layout sizes: a 110-pixel label plus a 253-pixel editor make the 363-pixel default
	/// width.
	/// </summary>
	internal static class Internals
	{
		// Fields
		public const int DefaultControlWidth = 363;
		public const int DefaultControlHeight = 21;
		public const int MinimumControlWidth = 0;
		public const int MinimumControlHeight = 21;
		public const int MaximumControlWidth = 1024;
		public const int MaximumControlHeight = 1024;
		public const int DefaultLabelWidth = 110;
		public const int MaximumLabelWidth = 181;
		public const int DefaultModificatorWidth = 253;

		public static readonly Size DefaultControlSize = new Size(DefaultControlWidth, DefaultControlHeight);
		public static readonly Size MinimumControlSize = new Size(MinimumControlWidth, MinimumControlHeight);
		public static readonly Size MaximumControlSize = new Size(MaximumControlWidth, MaximumControlHeight);
		public static readonly Rectangle DefaultLabelBounds = new Rectangle(0, 0, DefaultLabelWidth, DefaultControlHeight);
		/// <summary>
		/// Starts at x = 110, the label's width, so the editor begins right after the default
		/// label.
		/// </summary>
		public static readonly Rectangle DefaultModificatorBounds = new Rectangle(DefaultLabelWidth, 0, DefaultModificatorWidth, 21);
	}
	/// <summary>
	/// Base for attributes that choose a setting control; its four basic properties go into
	/// whatever options the derived attribute builds.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
	public abstract class SettingControlAttribute : Attribute
	{
		// Methods
		protected SettingControlAttribute()
		{
		}

		public abstract Dalledor.Setup.Settings.SettingControlOptions GetSettingControlOptions(Type settingType, Type parameterType);

		// Properties
		public Dalledor.Setup.Settings.ControlBufferMode BufferMode
		{
			[global::System.Diagnostics.DebuggerStepThrough()]
			get;
			[global::System.Diagnostics.DebuggerStepThrough()]
			set;
		}

		public string NullValueString
		{
			[global::System.Diagnostics.DebuggerStepThrough()]
			get;
			[global::System.Diagnostics.DebuggerStepThrough()]
			set;
		}

		public bool WatchSettingChanges
		{
			[global::System.Diagnostics.DebuggerStepThrough()]
			get;
			[global::System.Diagnostics.DebuggerStepThrough()]
			set;
		}

		public string ToolTip
		{
			[global::System.Diagnostics.DebuggerStepThrough()]
			get;
			[global::System.Diagnostics.DebuggerStepThrough()]
			set;
		}

		// Methods
		protected void ApplyBasicOptions(Dalledor.Setup.Settings.SettingControlOptions opt)
		{
			// Derived attributes call this after creating their options so these values reach the
			// control.
			opt.BufferMode = BufferMode;
			opt.NullValueString = NullValueString;
			opt.WatchSettingChanges = WatchSettingChanges;
			opt.ToolTip = ToolTip;
		}
	}
	/// <summary>
	/// An attribute built around one options instance passed in by the derived class.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
	public abstract class SettingControlSimpleAttribute : SettingControlAttribute
	{
		// Fields
		private readonly Dalledor.Setup.Settings.SettingControlOptions _controlOptions;

		// Methods
		protected SettingControlSimpleAttribute()
		{
			// Always throws, so derived attributes must use the constructor that takes an options
			// object.
			throw new InvalidOperationException();
		}

		protected SettingControlSimpleAttribute(Dalledor.Setup.Settings.SettingControlOptions settingControlOptions)
		{
			Verify.Argument.IsNotNull(settingControlOptions, "settingControlOptions");
			_controlOptions = settingControlOptions;
		}

		public override Dalledor.Setup.Settings.SettingControlOptions GetSettingControlOptions(Type settingType, Type parameterType)
		{
			// The same options instance is returned on every call, so every setting described by
			// this attribute instance shares it. The basic properties of this attribute are applied
			// to it first.
			ApplyBasicOptions(_controlOptions);
			return _controlOptions;
		}
	}
	/// <summary>
	/// Hosts one TControl created here and centres it, without binding it to any setting value.
	/// </summary>
	public class UserSettingControl<TControl> : BaseSettingControl where TControl : Control, new()
	{

		// Fields
		public static readonly Dalledor.Setup.Settings.ISettingControlProvider Provider = new UserSettingControlProvider();

		// Methods
		public static Dalledor.Setup.Settings.SettingControlOptions CreateSettingControlOptions()
		{
			return new Dalledor.Setup.Settings.SettingControlOptions(Provider);
		}

		/// <summary>
		/// The host takes the child's initial size, so it starts as a snug fit.
		/// </summary>
		public UserSettingControl()
		{
			TControl control = new TControl();
			control.Location = new Point(0, 0);
			this.Control = control;
			this.Size = this.Control.Size;
			this.Controls.Add(this.Control);
		}
		// Properties
		public TControl Control { get; private set; }

		/// <summary>
		/// Example: a 363 x 21 host around a 100 x 21 child puts it at x = 131, y = 0.
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			int x = (this.Width - this.Control.Width) / 2;
			int y = (this.Height - this.Control.Height) / 2;
			this.Control.Location = new Point(x, y);
		}
		// Properties
		public override Dalledor.Setup.Settings.INamedParameter NamedParameter { get; set; }

		/// <summary>
		/// Creates a new host per parameter; the options argument is not used.
		/// </summary>
		private sealed class UserSettingControlProvider : Dalledor.Setup.Settings.ISettingControlProvider
		{
			BaseSettingControl Dalledor.Setup.Settings.ISettingControlProvider.CreateSettingControl(Dalledor.Setup.Settings.INamedParameter parameter, Dalledor.Setup.Settings.SettingControlOptions options)
			{
				return new UserSettingControl<TControl> { NamedParameter = parameter };
			}
		}
	}
	/// <summary>
	/// Creates a new TextBox options object on every call, so settings do not share it.
	/// </summary>
	public sealed class TextBoxSettingControlAttribute : SettingControlAttribute
	{
		// Methods
		public TextBoxSettingControlAttribute()
		{

		}

		public override Dalledor.Setup.Settings.SettingControlOptions GetSettingControlOptions(Type settingType, Type parameterType)
		{
			var result = TextBoxSettingControl.CreateSettingControlOptions();
			ApplyBasicOptions(result);
			return result;
		}
	}
	/// <summary>
	/// Editor for string settings; the last text that passed the setting's validation is kept as
	/// the value.
	/// </summary>
	public sealed class TextBoxSettingControl : LabeledSettingControl<Dalledor.Setup.Settings.ISetting<string>, string, TextBox>
	{
		// Fields
		public static readonly Dalledor.Setup.Settings.ISettingControlProvider Provider = new GenericSettingControlProvider<TextBoxSettingControl>();

		// Methods
		public static TextBoxOptions CreateSettingControlOptions()
		{
			return new TextBoxOptions(Provider);
		}

		public TextBoxSettingControl()
		{
		}

		/// <summary>
		/// The value returned by Value; it changes only when the text passes ValidateValue.
		/// </summary>
		private string _value;

		/// <summary>
		/// Text that fails validation stays on screen but does not change Value and raises no
		/// change.
		/// </summary>
		private void OnChanged(object sender, EventArgs e)
		{
			if (_setting != null)
			{
				if (_setting.ValidateValue(ModificatorControl.Text))
				{
					_value = ModificatorControl.Text;
					RaiseValueChanged();
				}
			}
		}

		// Properties
		public override string Value
		{
			// Returns the last valid text, not necessarily what is displayed.
			get
			{
				return _value;
			}
			set
			{
				ModificatorControl.Text = value;
			}
		}

		/// <summary>
		/// Text is filled before TextChanged is hooked, so attaching does not raise a value change.
		/// </summary>
		protected override void AttachToSetting(Dalledor.Setup.Settings.ISetting<string> setting)
		{
			base.AttachToSetting(setting);
			ApplyExtendedControlSettings();
			// Sets _value directly as well, since OnChanged is not yet subscribed to do it.
			ModificatorControl.Text = _value = SettingToControl(setting.Value);
			ModificatorControl.TextChanged += OnChanged;
		}

		protected override void DetachFromSetting(Dalledor.Setup.Settings.ISetting<string> setting)
		{
			ModificatorControl.TextChanged -= OnChanged;
			base.DetachFromSetting(setting);
		}
	}
	public sealed class FileTextBoxSettingControlAttribute : SettingControlAttribute
	{
		// Methods
		public FileTextBoxSettingControlAttribute()
		{

		}

		/// <summary>
		/// Each call creates new FileTextBox options and copies the basic properties into them.
		/// </summary>
		public override Dalledor.Setup.Settings.SettingControlOptions GetSettingControlOptions(Type settingType, Type parameterType)
		{
			var result = FileTextBoxSettingControl.CreateSettingControlOptions();
			ApplyBasicOptions(result);
			return result;
		}
	}
	/// <summary>
	/// String editor using FileTextBox; unlike TextBoxSettingControl, Value returns the displayed
	/// text even when it fails validation.
	/// </summary>
	public sealed class FileTextBoxSettingControl : LabeledSettingControl<Dalledor.Setup.Settings.ISetting<string>, string, Dalledor.Controls.FileTextBox>
	{
		// Fields
		public static readonly Dalledor.Setup.Settings.ISettingControlProvider Provider = new GenericSettingControlProvider<FileTextBoxSettingControl>();

		// Methods
		public static FileTextBoxOptions CreateSettingControlOptions()
		{
			return new FileTextBoxOptions(Provider);
		}

		public FileTextBoxSettingControl()
		{
		}

		/// <summary>
		/// Validation only decides whether a change is raised; the text is kept either way.
		/// </summary>
		private void OnChanged(object sender, EventArgs e)
		{
			if (_setting != null)
			{
				if (_setting.ValidateValue(ModificatorControl.Text))
				{
					RaiseValueChanged();
				}
			}
		}

		// Properties
		public override string Value
		{
			// Reads the text live, so ApplyValue writes whatever is displayed.
			get
			{
				return ModificatorControl.Text;
			}
			set
			{
				ModificatorControl.Text = value;
			}
		}

		protected override void AttachToSetting(Dalledor.Setup.Settings.ISetting<string> setting)
		{
			base.AttachToSetting(setting);
			ApplyExtendedControlSettings();
			ModificatorControl.Text = SettingToControl(setting.Value);
			ModificatorControl.TextChanged += OnChanged;

		}

		protected override void DetachFromSetting(Dalledor.Setup.Settings.ISetting<string> setting)
		{
			base.DetachFromSetting(setting);
			ModificatorControl.TextChanged -= OnChanged;
		}
	}
	/// <summary>
	/// Each call creates new FolderTextBox options and copies the basic properties into them.
	/// </summary>
	public sealed class FolderTextBoxSettingControlAttribute : SettingControlAttribute
	{
		// Methods
		public FolderTextBoxSettingControlAttribute()
		{

		}

		public override Dalledor.Setup.Settings.SettingControlOptions GetSettingControlOptions(Type settingType, Type parameterType)
		{
			var result = FolderTextBoxSettingControl.CreateSettingControlOptions();
			ApplyBasicOptions(result);
			return result;
		}
	}
	/// <summary>
	/// Works like FileTextBoxSettingControl, with a FolderTextBox as the editor.
	/// </summary>
	public sealed class FolderTextBoxSettingControl : LabeledSettingControl<Dalledor.Setup.Settings.ISetting<string>, string, Dalledor.Controls.FolderTextBox>
	{
		// Fields
		public static readonly Dalledor.Setup.Settings.ISettingControlProvider Provider = new GenericSettingControlProvider<FolderTextBoxSettingControl>();

		// Methods
		public static FolderTextBoxOptions CreateSettingControlOptions()
		{
			return new FolderTextBoxOptions(Provider);
		}

		public FolderTextBoxSettingControl()
		{
		}

		private void OnChanged(object sender, EventArgs e)
		{
			if (_setting != null)
			{
				if (_setting.ValidateValue(ModificatorControl.Text))
				{
					RaiseValueChanged();
				}
			}
		}

		// Properties
		public override string Value
		{
			get
			{
				return ModificatorControl.Text;
			}
			set
			{
				ModificatorControl.Text = value;
			}
		}

		protected override void AttachToSetting(Dalledor.Setup.Settings.ISetting<string> setting)
		{
			base.AttachToSetting(setting);
			ApplyExtendedControlSettings();
			ModificatorControl.Text = SettingToControl(setting.Value);
			ModificatorControl.TextChanged += OnChanged;

		}

		protected override void DetachFromSetting(Dalledor.Setup.Settings.ISetting<string> setting)
		{
			base.DetachFromSetting(setting);
			ModificatorControl.TextChanged -= OnChanged;
		}
	}
	/// <summary>
	/// Options come from LabelSettingControl closed over the setting's parameter type.
	/// </summary>
	public sealed class LabelSettingControlAttribute : SettingControlAttribute
	{

		// Methods
		public LabelSettingControlAttribute()
		{

		}

		public override Dalledor.Setup.Settings.SettingControlOptions GetSettingControlOptions(Type settingType, Type parameterType)
		{
			// Example: a parameterType of int calls
			// LabelSettingControl<int>.CreateSettingControlOptions, whose options carry that
			// closed type's own Provider.
			var method = typeof(LabelSettingControl<>).MakeGenericType(parameterType).GetMethod("CreateSettingControlOptions");
			var result = (LabelOptions)method.Invoke(null, null);
			ApplyBasicOptions(result);
			return result;
		}
	}
	/// <summary>
	/// Read-only display of a setting of any type, shown as text next to the caption.
	/// </summary>
	public sealed class LabelSettingControl<T> : LabeledSettingControl<Dalledor.Setup.Settings.ISetting<T>, T, Label>
	{
		// Fields
		public static readonly Dalledor.Setup.Settings.ISettingControlProvider Provider = new GenericSettingControlProvider<LabelSettingControl<T>>();

		// Methods
		public static LabelOptions CreateSettingControlOptions()
		{
			return new LabelOptions(Provider);
		}

		public LabelSettingControl()
		{
			this.ModificatorControl.AutoSize = false;
			this.ModificatorControl.TextAlign = ContentAlignment.MiddleLeft;
		}

		// Properties
		public override T Value
		{
			// Returns the setting's own value instead of parsing the label, so ApplyValue writes
			// back what the setting already holds.
			get
			{
				return Setting.Value;
			}
			set
			{
				// A null value shows the options' NullValueString; for non-nullable value types
				// the null check is never true.
				ModificatorControl.Text = value == null ? Setting.SettingControlOptions.NullValueString : value.ToString();
			}
		}

		protected override void AttachToSetting(Dalledor.Setup.Settings.ISetting<T> setting)
		{
			base.AttachToSetting(setting);
			ApplyExtendedControlSettings();
			Value = setting.Value;

		}

	}
	/// <summary>
	/// Label display for string settings, used when the attribute is not involved.
	/// </summary>
	public sealed class LabelSettingControl : LabeledSettingControl<Dalledor.Setup.Settings.ISetting<string>, string, Label>
	{
		// Fields
		public static readonly Dalledor.Setup.Settings.ISettingControlProvider Provider = new GenericSettingControlProvider<LabelSettingControl>();

		// Methods
		public static LabelOptions CreateSettingControlOptions()
		{
			return new LabelOptions(Provider);
		}

		public LabelSettingControl()
		{
			this.ModificatorControl.AutoSize = false;
			this.ModificatorControl.TextAlign = ContentAlignment.MiddleLeft;
		}

		// Properties
		public override string Value
		{
			get
			{
				return ModificatorControl.Text;
			}
			set
			{
				ModificatorControl.Text = value;
			}
		}

		protected override void AttachToSetting(Dalledor.Setup.Settings.ISetting<string> setting)
		{

			base.AttachToSetting(setting);
			ApplyExtendedControlSettings();
			// The text comes from the setting object's ToString, not from setting.Value.
			ModificatorControl.Text = setting.ToString();

		}

	}
	/// <summary>
	/// Adds Appearance, default Normal, on top of the basic options.
	/// </summary>
	public sealed class CheckBoxSettingControlAttribute : SettingControlAttribute
	{
		// Methods
		public CheckBoxSettingControlAttribute()
		{
			this.Appearance = Appearance.Normal;
		}
		// Properties
		public Appearance Appearance { get; set; }

		/// <summary>
		/// Appearance is copied after the basic options so it is set on the new CheckBoxOptions.
		/// </summary>
		public override Dalledor.Setup.Settings.SettingControlOptions GetSettingControlOptions(Type settingType, Type parameterType)
		{
			CheckBoxOptions result = CheckBoxSettingControl.CreateSettingControlOptions();
			base.ApplyBasicOptions(result);
			result.Appearance = this.Appearance;
			return result;
		}
	}

	/// <summary>
	/// Boolean editor where the check box carries the caption and image itself, so there is no
	/// separate label.
	/// </summary>
	public sealed class CheckBoxSettingControl : AdjustableSettingControl<Dalledor.Setup.Settings.ISetting<bool>, bool, CheckBox>
	{
		// Fields
		public static readonly Dalledor.Setup.Settings.ISettingControlProvider Provider = new GenericSettingControlProvider<CheckBoxSettingControl>();

		// Methods
		public static CheckBoxOptions CreateSettingControlOptions()
		{
			return new CheckBoxOptions(Provider);
		}
		/// <summary>
		/// A single 360-pixel-wide check box bounds is passed to the base class for the box and its
		/// text.
		/// </summary>
		public CheckBoxSettingControl()
			: base(new Rectangle(3, -5, 360, 31))
		{
			ModificatorControl.AutoSize = false;
			ModificatorControl.FlatStyle = FlatStyle.System;
			ModificatorControl.UseVisualStyleBackColor = true;
			ModificatorControl.TextImageRelation = TextImageRelation.ImageBeforeText;
			ModificatorControl.ImageAlign = ContentAlignment.MiddleLeft;
			ModificatorControl.TextAlign = ContentAlignment.MiddleLeft;
		}

		/// <summary>
		/// Fills caption, state and image before hooking CheckedChanged, so attaching does not
		/// report a change.
		/// </summary>
		protected override void AttachToSetting(Dalledor.Setup.Settings.ISetting<bool> setting)
		{
			base.AttachToSetting(setting);
			ApplyExtendedControlSettings();
			ModificatorControl.Text = setting.DisplayName;
			ModificatorControl.Checked = SettingToControl(setting.Value);
			ModificatorControl.Image = setting.SettingControlOptions.Image;
			ModificatorControl.CheckedChanged += DefaultOnChanged;
		}
		protected override void DetachFromSetting(Dalledor.Setup.Settings.ISetting<bool> setting)
		{
			base.DetachFromSetting(setting);
			ModificatorControl.CheckedChanged -= DefaultOnChanged;
		}
		// Properties
		public override bool Value
		{
			// Reads the check box state live, with no cached copy.
			get
			{
				return ModificatorControl.Checked;
			}
			set
			{
				ModificatorControl.Checked = value;
			}
		}
	}
	/// <summary>
	/// Each call creates new IPAddressSettingControl options and copies the basic properties into
	/// them.
	/// </summary>
	public sealed class IPAddressSettingControlAttribute : SettingControlAttribute
	{
		// Methods
		public IPAddressSettingControlAttribute()
		{

		}

		public override Dalledor.Setup.Settings.SettingControlOptions GetSettingControlOptions(Type settingType, Type parameterType)
		{
			var result = IPAddressSettingControl.CreateSettingControlOptions();
			ApplyBasicOptions(result);
			return result;
		}
	}
}
