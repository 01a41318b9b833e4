namespace Dalledor.Setup.Controls
{
  using System.Windows.Forms;
  using Dalledor.Setup.Settings;
  using System;

  /// <summary>
  /// Defines the setting control that allows to choose value of setting from dropdown list
  /// </summary>
  public sealed class ComboBoxSettingControl<T> : LabeledSettingControl<IRestrictedSetting<T>, T, ComboBox>
  {
    /// <summary>
    /// Creates options of the setting control
    /// </summary>
    public static ComboBoxOptions CreateSettingControlOptions()
    {
      return new ComboBoxOptions(Provider);
    }

    /// <summary>
    /// Provides creation of setting for generic settings
    /// </summary>
    public static readonly ISettingControlProvider Provider = new GenericSettingControlProvider<ComboBoxSettingControl<T>>();

    /// <summary>
    /// Initializes new instance of the 
    /// <see cref="!:ComboBoxSettingControl" /> class.
    /// </summary>
    public ComboBoxSettingControl()
    {      
      ModificatorControl.DropDownStyle = ComboBoxStyle.DropDownList;
      ModificatorControl.FlatStyle = FlatStyle.System;
    }

    private static bool AreEqual(T val1, T val2)
    {
      // Two nulls count as equal; a null never matches a non-null, and Equals is only called on a
      // non-null first value.
      return val1 == null && val2 == null || val1 != null && val2 != null && val1.Equals(val2);
    }

    /// <summary>
    /// Only the first valid value equal to the current value is selected; if none matches, the
    /// selection stays empty after the clear.
    /// </summary>
    private void RebuildList(IRestrictedSetting<T>  setting)
    {
      // BeginUpdate and EndUpdate wrap the clear and refill so the list redraws once instead of
      // once per item.
      ModificatorControl.BeginUpdate();
      ModificatorControl.Items.Clear();

      int idx = 0;
      int selIdx = -1;

      var currentValue = SettingToControl(setting.Value);

      foreach (var value in setting.ValidValues)
      {
        var controlValue = SettingToControl(value);
        // A null value is shown with the options' null text rather than as an empty entry.
        var comboValue = controlValue == null ? 
          new SettingValueItem<T>(_setting.SettingControlOptions.NullValueString) : 
          new SettingValueItem<T>(controlValue);

        ModificatorControl.Items.Add(comboValue);

        if (selIdx == -1 && AreEqual(currentValue, controlValue))
        {
          selIdx = idx;
        }

        idx++;
      }
      if (selIdx != -1)
      {
        ModificatorControl.SelectedIndex = selIdx;
      }
      ModificatorControl.EndUpdate();
    }

    /// <summary>
    /// Binds <see cref="!:ComboBox" /> control with setting.
    /// </summary>    
    protected override void AttachToSetting(Settings.IRestrictedSetting<T> setting)
    {
      base.AttachToSetting(setting);
      ApplyExtendedControlSettings();

      // The list is filled before SelectedIndexChanged is hooked, so the initial selection does
      // not raise a change.
      RebuildList(setting);

      setting.ValidValuesUpdated += OnValidValuesUpdated;
      ModificatorControl.SelectedIndexChanged += DefaultOnChanged;
    }

    private void OnValidValuesUpdated(object sender, EventArgs e)
    {
      RebuildList(sender as IRestrictedSetting<T>);
    }

    /// <summary>
    /// Unbinds <see cref="!:ComboBox" /> control from setting.
    /// </summary>    
    protected override void DetachFromSetting(Settings.IRestrictedSetting<T> setting)
    {
      base.DetachFromSetting(setting);
      setting.ValidValuesUpdated -= OnValidValuesUpdated;      
      ModificatorControl.SelectedIndexChanged -= DefaultOnChanged;
    }

    /// <summary>
    /// Gets or sets value of <see cref="T:System.Windows.Forms.ComboBox" /> control.
    /// </summary>    
    public override T Value
    {
      // Throws if nothing is selected, since SelectedItem is then null.
      get { return ((SettingValueItem<T>)ModificatorControl.SelectedItem).Value; }
      set
      {
        // A value that is not in the list leaves the selection as it is.
        int idx = -1;
        foreach (SettingValueItem<T> item in ModificatorControl.Items)
        {
          idx++;
          if (!AreEqual(item.Value, value))
          {
            continue;
          }
          ModificatorControl.SelectedIndex = idx;
          return;
        }
      }
    }
  }
}
