using System.Drawing;
using System.Windows.Forms;
using Dalledor.Setup.Settings;

namespace Dalledor.Setup.Controls;

/// <summary>
/// Provides a control for the <see cref="ISetting{T}">ISetting</see> implementations with respect
/// to the <see cref="GenericSettingControl{TSetting,TValue}.SettingToControl">SettingToControl</see> and
/// <see cref="GenericSettingControl{TSetting,TValue}.ControlToSetting">ControlToSetting</see>
/// methods.
/// This is abstract class.
/// </summary>
/// <typeparam name="TSetting">The type of the setting that can be modified via this control.</typeparam>
/// <typeparam name="TModificatorControl">The base type of the modifying control.</typeparam>
public abstract class LabeledSettingControl<TSetting, TValue, TModificatorControl> : AdjustableSettingControl<TSetting, TValue, TModificatorControl>
	where TSetting : class, ISetting<TValue>
	where TModificatorControl : Control, new()
{
	/// <summary>
	/// A control containig a <see cref="Setup.Settings.ISetting.SettingControlOptions">SettingControlOptions</see>.<see cref="SettingControlOptions.Image">Image</see>.
	/// </summary>
	private readonly PictureBox _pictureBox;

	private readonly string _formatString;

	#region Methods

	/// <summary>
	/// Initializes a new instance of the <see cref="LabeledSettingControl{TSetting, TValue, TModificatorControl}"/> class.
	/// </summary>
	/// <param name="modificatorControlBounds">Initial bounds of the modificator control to be initialized.</param>
	/// <param name="formatString">The format string used to set label text. Not <b>null</b> string should contain format item: "{0}".</param>
	protected LabeledSettingControl(Rectangle modificatorControlBounds, string formatString) : base(modificatorControlBounds)
	{
		// The format's {0} receives the display name. For example, the default "{0}:" turns "Name"
		// into "Name:".
		_formatString = formatString;
		Label = new Label
		{
			AutoSize = false,
			Bounds = Internals.DefaultLabelBounds,
			TextAlign = ContentAlignment.MiddleLeft,
			Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Bottom
		};
		// A 16-pixel icon slot at the left edge, hidden until the options supply an image.
		_pictureBox = new PictureBox
		{
			Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Bottom,
			SizeMode = PictureBoxSizeMode.CenterImage,
			Bounds = new(0, 0, 16, 21),
			Visible = false
		};
		Controls.Add(Label);
		Controls.Add(_pictureBox);
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="LabeledSettingControl{TSetting, TValue, TModificatorControl}"/> class.
	/// </summary>
	public LabeledSettingControl() : this(Internals.DefaultModificatorBounds, "{0}:")
	{
	}

	#endregion

	public override int PreferredLabelAreaWidth => (Label.PreferredSize.Width + Label.Left);

	public override void SetLabelAreaWidth(int width)
	{
		base.SetLabelAreaWidth(width);
		Label.Width = width;
		// Moves the modificator so it starts at the new label width. When it is right-anchored it
		// also shrinks, keeping its right edge. For example, left 110, width 200 and a new width
		// 150 give X 150 and width 160.
		int dx = width - ModificatorControl.Left;
		var b = ModificatorControl.Bounds;
		b.X += dx;
		if ((ModificatorControl.Anchor & AnchorStyles.Right) == AnchorStyles.Right)
		{
			b.Width -= dx;
		}
		ModificatorControl.Bounds = b;
	}

	#region Properties

	protected Label Label { get; }

	#endregion

	#region SettingControl Members

	protected override void AttachToSetting(TSetting setting)
	{
		base.AttachToSetting(setting);
		_pictureBox.Image = setting.SettingControlOptions.Image;
		// string.Format throws FormatException if the format uses an index above {0}.
		Label.Text = string.Format(_formatString, setting.DisplayName);
		// The label starts after the 16-pixel icon only when an image is present.
		Label.Left = _pictureBox.Image != null ? 16 : 0;
		// Puts the label at the back of the z-order, so the icon and modificator draw over it
		// where they overlap.
		Label.SendToBack();
		_pictureBox.Visible = _pictureBox.Image != null;
	}

	#endregion
}
