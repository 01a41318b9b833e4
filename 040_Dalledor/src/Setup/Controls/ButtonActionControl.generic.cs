/*
 * Binds a button to an IAction setting. The attribute builds ButtonOptions tied to the shared
 * Provider and applies its basic options to them. Assigning Setting or NamedParameter copies the
 * setting's display name, image and any button-specific options onto the button. A click calls
 * Perform on the bound setting, and SetLabelAreaWidth shifts the button right of the label column.
 */
namespace Dalledor.Setup.Controls
{
  using System.Drawing;
  using System.Windows.Forms;
  using Dalledor.Setup.Settings;
  using System;

  /// <summary>
  /// Configures setting control
  /// </summary>
  public sealed class ButtonActionControlAttribute : SettingControlAttribute
  {
    public ButtonActionControlAttribute()
    {
    }
    public override SettingControlOptions GetSettingControlOptions(Type settingType, Type parameterType)
    {
      var opt = ButtonActionControl.CreateSettingControlOptions();
      ApplyBasicOptions(opt);
      return opt;
    }
  }

  public sealed class ButtonActionControl : BaseSettingControl
  {
    private readonly Button _btnAction;
    private IAction _setting;

    public static ButtonOptions CreateSettingControlOptions()
    {
      return new ButtonOptions(Provider);
    }
    public static readonly ISettingControlProvider Provider = new GenericSettingControlProvider<ButtonActionControl>();

    public ButtonActionControl()
    {
      _btnAction = new Button
      {
        FlatStyle = FlatStyle.System,
        ImageAlign = ContentAlignment.MiddleLeft,
        TextImageRelation = TextImageRelation.ImageBeforeText,
        Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right),
        Bounds = Internals.DefaultModificatorBounds
      };
      Controls.Add(_btnAction);
      _btnAction.Click += OnClick;
    }

    /// <summary>
    /// Gets or sets reference to setting this control was bound to
    /// </summary>
    public override INamedParameter NamedParameter
    {
      get { return _setting; }
      // The cast means a parameter that is not an IAction throws InvalidCastException here.
      set { Setting = (IAction)value; }
    }

    /// <summary>
    /// Attaches control to setting.
    /// </summary>
    public IAction Setting
    {
      get { return _setting; }
      set
      {
        // Reassigning the same setting does nothing, so options, text and image are not reapplied.
        if (_setting == value) return;
        _setting = value;

        // Only options of type SettingControlOptionsEx<Button> carry button-specific settings;
        // other option types skip this step, but text and image are still set.
        var options = _setting.SettingControlOptions as SettingControlOptionsEx<Button>;
        options?.ApplyTo(_btnAction);
        _btnAction.Text = _setting.DisplayName;
        _btnAction.Image = _setting.SettingControlOptions.Image;
      }
    }

    /// <summary>
    /// Places modificator related to setting 
    /// right at left to <see cref="P:System.Windows.Forms.UserControl.Width" />.
    /// Please note - all labels must have same width.
    /// </summary>    
    /// <param name="width">Width of label area</param>
    public override void SetLabelAreaWidth(int width)
    {
      base.SetLabelAreaWidth(width);

      // Moves the button so its left edge lands at width. For a button at Left 100 and width 150,
      // a label width of 150 gives dx 50: the button moves to X 150 and, being right-anchored,
      // shrinks to width 100, so its right edge stays put.
      int dx = width - _btnAction.Left;
      Rectangle r = _btnAction.Bounds;
      r.X += dx;
      if ((_btnAction.Anchor & AnchorStyles.Right) == AnchorStyles.Right)
      {
        r.Width -= dx;
      }
      _btnAction.Bounds = r;
    }

    private void OnClick(object sender, EventArgs e)
    {
      _setting?.Perform();
    }
  }
}
