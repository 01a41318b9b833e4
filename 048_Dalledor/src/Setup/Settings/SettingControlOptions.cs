using System.Windows.Forms;
using Dalledor.Controls;
using Dalledor.Verify;

namespace Dalledor.Setup.Settings;

/// <summary>
/// Options applied to the DateTimePicker inside a date setting control.
/// </summary>
public sealed class DateTimePickerOptions(ISettingControlProvider provider) : SettingControlOptionsEx<DateTimePicker>(provider)
{
	#region Properties

	/// <summary>
	/// Gets or sets a value indicating whether this instance of <see cref="DateTimePicker"/> receives input directly from the user.
	/// </summary>
	/// <value><b>true</b> if <see cref="DateTimePicker"/> receives input directly from the user; otherwise, <b>false</b>.</value>
	public bool ShowUpDown { get; set; }

	/// <summary>
	/// Gets or sets the custom date/time format string.
	/// </summary>
	/// <value>The custom date/time format string.</value>
	public string? CustomFormat { get; set; }

	/// <summary>
	/// Gets or sets which date and time value will be shown.
	/// </summary>
	/// <value>One of the <see cref="DateTimePickerFormat"/> values.</value>
	/// <exception cref="InvalidEnumArgumentException"><paramref name="value"/> is not a valid member of <see cref="DateTimePickerFormat"/>.</exception>
	public DateTimePickerFormat Format { get; set; } = DateTimePickerFormat.Long;

	/// <summary>
	/// Gets or sets the drop-down location of the calendar.
	/// </summary>
	/// <value>One of the <see cref="LeftRightAlignment"/> values. The default is <b>LeftRightAlignment.Left</b>.</value>
	/// <exception cref="InvalidEnumArgumentException"><paramref name="value"/> is not a valid member of <see cref="LeftRightAlignment"/>.</exception>
	public LeftRightAlignment DropDownAlign { get; set; } = LeftRightAlignment.Left;

	/// <summary>
	/// Gets or sets the width of the control. The value must be between MinSize and MaxSize.
	/// </summary>
	/// <value>The width of the control, in pixels.</value>
	public int Width { get; set; }

	#endregion

	public override void ApplyTo(DateTimePicker control)
	{
		Argument.IsNotNull(control, nameof(control));

		control.DropDownAlign = DropDownAlign;
		control.ShowUpDown = ShowUpDown;
		control.CustomFormat = CustomFormat;
		control.Format = Format;
		// A width of 0 keeps the layout width.
		if (Width != 0)
		{
			// The right anchor is dropped first, so the fixed width is not stretched when the row
			// resizes.
			control.Anchor &= ~AnchorStyles.Right;
			control.Width = Width;
		}
	}
}

public sealed class ButtonOptions(ISettingControlProvider provider) : SettingControlOptionsEx<Button>(provider)
{
	public override void ApplyTo(Button control)
	{
		Argument.IsNotNull(control, nameof(control));
	}
}

/// <summary>
/// Marked Windows-only, so platform analyzers flag uses of it elsewhere.
/// </summary>
[System.Runtime.Versioning.SupportedOSPlatform("windows")]
public sealed class ColorButtonOptions(ISettingControlProvider provider) : SettingControlOptionsEx<ColorButton>(provider)
{
	public override void ApplyTo(ColorButton control)
	{
		// Always fixes the button at 80 pixels and stops it stretching with the row.
		control.Width = 80;
		control.Anchor &= ~AnchorStyles.Right;
	}
}

public sealed class ComboBoxOptions(ISettingControlProvider provider) : SettingControlOptionsEx<ComboBox>(provider)
{
	/// <summary>
	/// Default is 8. The setter accepts 1 to 100 inclusive.
	/// </summary>
	private int _maxDropDownItems = 8;

	#region Properties

	/// <summary>
	/// Gets or sets the maximum number of items to be shown in the drop-down portion of the ComboBox.
	/// </summary>
	/// <value>The maximum number of items to be shown in the drop-down portion of the ComboBox.</value>
	/// <exception cref="ArgumentOutOfRangeException"><paramref name="value"/> is less than 1 or greater than 100.</exception>
	public int MaxDropDownItems
	{
		get => _maxDropDownItems;
		set
		{
			Argument.IsInRange(1, value, 100, nameof(value));
			_maxDropDownItems = value;
		}
	}

	/// <summary>
	/// Gets or sets a value that specifies whether items contained in the <see cref="ComboBox"/>
	/// control are drawn by the operating system or by code that you supply.
	/// </summary>
	/// <value>Gets or sets a value that specifies whether items contained in the <see cref="ComboBox"/>
	/// control are drawn by the operating system or by code that you supply.</value>
	public DrawMode DrawMode { get; set; } = DrawMode.Normal;
	/// <summary>
	/// The handlers are attached only when DrawMode is an owner-draw mode.
	/// </summary>
	public DrawItemEventHandler? DrawItemEventHandler { get; set; }
	public MeasureItemEventHandler? MeasureItemEventHandler { get; set; }

	/// <summary>
	/// Gets or sets the height of an item in the <see cref="ComboBox"/>.
	/// </summary>
	/// <value>The height, in pixels, to make each item in the <see cref="ComboBox"/>.</value>
	public int ItemHeight { get; set; } = 15;

	/// <summary>
	/// Gets or sets the width of the control. The value must be between MinSize and MaxSize.
	/// </summary>
	/// <value>The width of the control, in pixels.</value>
	public int Width { get; set; }

	#endregion

	public override void ApplyTo(ComboBox control)
	{
		Argument.IsNotNull(control, nameof(control));

		control.MaxDropDownItems = MaxDropDownItems;
		control.DrawMode = DrawMode;
		// Applied in every draw mode, with a default of 15.
		control.ItemHeight = ItemHeight;
		// OwnerDrawFixed needs only DrawItem, while OwnerDrawVariable also needs MeasureItem for
		// per-item heights. Handlers are added with +=, so each ApplyTo on the same control adds
		// another subscription.
		switch (DrawMode)
		{
			case DrawMode.OwnerDrawFixed:
				control.DrawItem += DrawItemEventHandler;
				break;
			case DrawMode.OwnerDrawVariable:
				control.DrawItem += DrawItemEventHandler;
				control.MeasureItem += MeasureItemEventHandler;
				break;
		}

		// A width of 0 keeps the layout width. Otherwise the right anchor is dropped so the width
		// stays fixed.
		if (Width != 0)
		{
			control.Anchor &= ~AnchorStyles.Right;
			control.Width = Width;
		}
	}
}

public sealed class TextBoxOptions(ISettingControlProvider provider) : SettingControlOptionsEx<TextBox>(provider)
{
	public override void ApplyTo(TextBox control)
	{
		Argument.IsNotNull(control, nameof(control));
	}
}

public sealed class FolderTextBoxOptions(ISettingControlProvider provider) : SettingControlOptionsEx<FolderTextBox>(provider)
{
	#region Properties

	/// <summary>
	/// Gets or sets the description to display above the tree view control in the dialog box.
	/// </summary>
	/// <value>The description to display.</value>
	public string? DialogDescription { get; set; }

	#endregion

	public override void ApplyTo(FolderTextBox control)
	{
		Argument.IsNotNull(control, nameof(control));

		// A null description is passed as an empty string.
		control.DialogDescription = DialogDescription ?? "";
	}
}

public sealed class FileTextBoxOptions(ISettingControlProvider provider) : SettingControlOptionsEx<FileTextBox>(provider)
{
	#region Properties

	/// <summary>
	/// Gets or sets the filter that determines what types of files to display in the dialog.
	/// </summary>
	/// <value>The file-type filter. The default is an empty string ("").</value>
	public string? Filter { get; set; }

	/// <summary>
	/// Gets or sets the description displayed in the dialog box.
	/// </summary>
	/// <value>The description displayed in the dialog box.</value>
	public string? DialogDescription { get; set; }

	/// <summary>
	/// Gets or sets a value indicating whether the dialog box automatically adds an extension to a file name if the user omits the extension.
	/// </summary>
	/// <value><b>true</b> if the dialog box appends a default file extension to file names; otherwise, <b>false</b>.</value>
	public bool AddExtension { get; set; }

	/// <summary>
	/// Gets or sets a string containing the default file name extension used by the file dialog box, when a file is saved.
	/// </summary>
	/// <value>A string containing the extension for a file name. The string should consist only of
	/// alphanumeric and period characters, should not include the wildcard characters ("? and *"), should not
	/// include spaces, and should <b>not</b> include the period that precedes the extension. Specify an empty
	/// string (ie "") to indicate that no default extension will be used. The default value is an empty
	/// string ("").</value>
	/// <exception cref="ArgumentException">
	/// An attempt was made to set the string to a value that contained wildcard characters("? and *"),
	/// include spaces, or contain more than one period anywhere in the string.
	/// </exception>
	public string? DefaultExtension { get; set; }

	#endregion

	public override void ApplyTo(FileTextBox control)
	{
		Argument.IsNotNull(control, nameof(control));

		// Null options become empty strings before they reach the control.
		control.Filter = Filter ?? "";
		control.DialogDescription = DialogDescription ?? "";
		control.AddExtension = AddExtension;
		// DefaultExtension maps to the control's DefaultExt.
		control.DefaultExt = DefaultExtension ?? "";
	}
}

public sealed class CheckBoxOptions(ISettingControlProvider provider) : SettingControlOptionsEx<CheckBox>(provider)
{
	#region Properties

	/// <summary>
	/// Gets or sets the value that determines the appearance of a <see
	/// cref="CheckBox" /> control.
	/// </summary>
	/// <value>One of the <see cref="Appearance" /> values. The default is <b>Appearance.Normal</b>.</value>
	/// <exception cref="InvalidEnumArgumentException"><paramref name="value"/> is not a valid member of <see cref="Appearance"/>.</exception>
	public Appearance Appearance { get; set; } = Appearance.Normal;

	#endregion

	public override void ApplyTo(CheckBox control)
	{
		Argument.IsNotNull(control, nameof(control));

		control.Appearance = Appearance;
	}
}

public sealed class RadioButtonOptions(ISettingControlProvider provider) : SettingControlOptionsEx<RadioButton>(provider)
{
	#region Properties

	/// <summary>
	/// Gets or sets the value that determines the appearance of a <see cref="RadioButton" /> control.
	/// </summary>
	/// <value>One of the System.Windows.Forms.Appearance values. The default is <b>Appearance.Normal</b>.</value>
	/// <exception cref="InvalidEnumArgumentException"><paramref name="value"/> is not a valid member of <see cref="Appearance"/>.</exception>
	public Appearance Appearance { get; set; } = Appearance.Normal;

	#endregion

	public override void ApplyTo(RadioButton control)
	{
		Argument.IsNotNull(control, nameof(control));

		control.Appearance = Appearance;
	}
}

public sealed class LabelOptions(ISettingControlProvider provider) : SettingControlOptionsEx<Label>(provider)
{
	public override void ApplyTo(Label control)
	{
		Argument.IsNotNull(control, nameof(control));
	}
}

/// <summary>
/// Options applied to the NumericUpDown inside a numeric setting control.
/// </summary>
public sealed class NumericUpDownOptions(ISettingControlProvider provider) : SettingControlOptionsEx<NumericUpDown>(provider)
{
	#region Fields

	/// <summary>
	/// Indicates whether a width of the control is set.
	/// </summary>
	private bool _widthSet;

	#endregion

	/// <summary>
	/// The default of 94 is only reported by the getter. ApplyTo leaves the control width alone
	/// until Width is assigned, even when it is assigned 94.
	/// </summary>
	private int _width = 94;
	#region Properties

	/// <summary>
	/// Gets or sets the width of the control. The value must be between MinSize and MaxSize.
	/// </summary>
	/// <value>The width of the control, in pixels.</value>
	public int Width
	{
		get => _width;
		set { _width = value; _widthSet = true; }
	}

	/// <summary>
	/// Gets or sets the number of decimal places to display in the up-down control.
	/// </summary>
	/// <value>The number of decimal places to display in the up-down control.</value>
	/// <exception cref="ArgumentOutOfRangeException"><paramref name="value"/> is less than 0 or greater than 99.</exception>
	public int DecimalPlaces { get; set; } = -1;

	/// <summary>
	/// Gets or sets the value that determines whether the thousands separator will be inserted between each three decimal digits.
	/// </summary>
	/// <value><b>true</b> to insert the current locale's thousands separator between each three decimal digits,
	/// or <b>false</b> to disable the thousands separator. The default is <b>false</b>.</value>
	public bool ThousandsSeparator { get; set; }

	/// <summary>
	/// Gets or sets the value that determines whether the value of the control will be displayed in hexadecimal format.
	/// </summary>
	/// <value><b>true</b> to display the value of the control in hexadecimal format,
	/// or <b>false</b> to display the value of the control in decimal format. The default is <b>false</b>.</value>
	/// <remarks>When <see cref="NumericUpDown.Hexadecimal">Hexadecimal</see> is set
	/// to <b>true</b> and the <see cref="NumericUpDown.Maximum">Maximum</see> or
	/// <see cref="NumericUpDown.Minimum">Minimum</see> values exceed the range permitted by a
	/// integer, incorrect values may appear in the control. When <see cref="NumericUpDown.Hexadecimal">Hexadecimal</see>
	/// is set to <b>true</b> and the <see cref="NumericUpDown.Maximum">Maximum</see> or <see cref="NumericUpDown.Minimum">Minimum</see> values
	/// exceed the range permitted by a integer, incorrect values may appear in the control (although
	/// the value used internally for the <see cref="NumericUpDown.Value">Value</see> property is not impacted
	/// and will be accepted into the containing Form or Setting). Therefore, make sure these values are valid before setting the
	/// <see cref="NumericUpDown.Hexadecimal">Hexadecimal</see> to <b>true</b>.</remarks>
	public bool Hexadecimal { get; set; }

	#endregion

	public override void ApplyTo(NumericUpDown control)
	{
		Argument.IsNotNull(control, nameof(control));

		// The width is applied only after an explicit assignment.
		if (_widthSet)
		{
			control.Width = _width;
		}
		control.ThousandsSeparator = ThousandsSeparator;
		control.Hexadecimal = Hexadecimal;
		// -1 is the "not set" marker and leaves the control's decimal places unchanged. Any other
		// value goes to the control, which checks its own range.
		if (DecimalPlaces != -1)
		{
			control.DecimalPlaces = DecimalPlaces;
		}
	}
}

public sealed class TrackBarOptions(ISettingControlProvider provider) : SettingControlOptionsEx<TrackBar>(provider)
{
	public override void ApplyTo(TrackBar control)
	{
		Argument.IsNotNull(control, nameof(control));
	}

	#region Properties

	public int ValueAreaWidth { get; set; } = 50;

	#endregion
}

/// <summary>
/// Windows-only, like ColorButtonOptions.
/// </summary>
[System.Runtime.Versioning.SupportedOSPlatform("windows")]
public sealed class IPAddressControlOptions(ISettingControlProvider provider) : SettingControlOptionsEx<IPAddressControl>(provider)
{
	public override void ApplyTo(IPAddressControl control)
	{
		Argument.IsNotNull(control, nameof(control));
	}
}
