/*
 * Provides two setting controls that edit a TimeSpanSetting through a track bar paired with an
 * up-down box. One works in milliseconds and one in seconds; they differ only in the unit used to
 * convert between TimeSpan and the control's decimal. On attach, each copies the setting's
 * maximum, minimum, step and value into the control and subscribes to the control's ValueChanged
 * and the setting's MinMaxChanged and StepChanged. Detach removes the same handlers. Setting-side
 * events that arrive off the UI thread are re-posted to it with BeginInvoke before the control is
 * touched.
 */
using System;
using System.Windows.Forms;
using Dalledor;
using Dalledor.Setup.Controls;
using Dalledor.Setup.Settings;

namespace Recar2.Algorithms.UI.Video.Algorithm;

/// <summary>
/// Контрол для редактирования настройки с тайп спаном. Значения в милисекундах.
/// </summary>
public sealed class TimeSpanInMsTrackBarAndUpDownSettingControl : LabeledSettingControl<TimeSpanSetting, TimeSpan, TrackBarUpDownControl>
{
    /// <summary>
    /// Провайдер данного контрола.
    /// </summary>
    public static new readonly ISettingControlProvider Provider =
        new GenericSettingControlProvider<TimeSpanInMsTrackBarAndUpDownSettingControl>();

    #region Реализация SettingControl

    /// <summary>
    /// Converts in milliseconds. For example, a control value of 1500 reads as 1.5 seconds, and
    /// assigning 2 seconds sets the control to 2000.
    /// </summary>
    public override TimeSpan Value
    {
        get => TimeSpan.FromMilliseconds((double) ModificatorControl.Value);
        set => ModificatorControl.Value = (decimal) value.TotalMilliseconds;
    }

    #endregion
    #region Переопределение ModifierControl

    public static TrackBarAndUpDownOptions CreateSettingControlOptions()
    {
        return new TrackBarAndUpDownOptions(Provider);
    }

    protected override void OnLoad(EventArgs e)
    {
        base.OnLoad(e);
        for (Control? control = Parent; control is not null; control = control.Parent)
        {
            if (control is TabPage)
            {
                break;
            }
        }
    }

    /// <summary>
    /// Bounds and step are written before Value. A bound that fails to convert falls back to the
    /// widest decimal range, and a step that fails falls back to 1.
    /// </summary>
    protected override void AttachToSetting(TimeSpanSetting setting)
    {
        base.AttachToSetting(setting);
        ApplyExtendedControlSettings();
        ModificatorControl.Maximum = SafeConvert(setting.Maximum, decimal.MaxValue);
        ModificatorControl.Minimum = SafeConvert(setting.Minimum, decimal.MinValue);
        ModificatorControl.Step = SafeConvert(setting.Step, decimal.One);
        ModificatorControl.Value = SafeConvert(setting.Value, decimal.Zero);

        // Each subscription added here is removed in DetachFromSetting, so the two lists must stay
        // paired.
        ModificatorControl.ValueChanged += OnChanged;
        setting.MinMaxChanged += OnMinMaxChanged;
        setting.StepChanged += OnStepChanged;
    }

    protected override void DetachFromSetting(TimeSpanSetting setting)
    {
        base.DetachFromSetting(setting);
        ModificatorControl.ValueChanged -= OnChanged;
        setting.MinMaxChanged -= OnMinMaxChanged;
        setting.StepChanged -= OnStepChanged;
    }
    #endregion
    #region Обработчики

    private void OnStepChanged(object? sender, EventArgs e)
    {
        // Queues the same handler on the UI thread without waiting for it, then returns.
        if (InvokeRequired)
        {
            BeginInvoke(OnStepChanged, sender, e);
            return;
        }
        // The handler assumes the sender is the attached TimeSpanSetting.
        ModificatorControl.Step = SafeConvert(((TimeSpanSetting) sender!).Step, decimal.One);
    }

    /// <summary>
    /// Casting a double to decimal throws when the value is outside the decimal range. The catch
    /// returns the caller's fallback instead.
    /// </summary>
    private static decimal SafeConvert(TimeSpan value, decimal def)
    {
        try
        {
            return (decimal) value.TotalMilliseconds;
        }
        catch
        {
            return def;
        }
    }

    /// <summary>
    /// Uses the same UI-thread marshalling and sender assumption as OnStepChanged.
    /// </summary>
    private void OnMinMaxChanged(object? sender, EventArgs e)
    {
        if (InvokeRequired)
        {
            BeginInvoke(OnMinMaxChanged, sender, e);
            return;
        }
        var setting = (TimeSpanSetting) sender!;
        ModificatorControl.Maximum = SafeConvert(setting.Maximum, decimal.MaxValue);
        ModificatorControl.Minimum = SafeConvert(setting.Minimum, decimal.MinValue);
    }

    private void OnChanged(object? sender, EventArgs e)
    {
        // Changes made while no setting is attached are not reported.
        if (_setting is null)
        {
            return;
        }

        RaiseValueChanged();
    }

    #endregion
}

/// <summary>
/// Контрол для редактирования настройки с тайп спаном. Значения в секундах.
/// </summary>
public sealed class TimeSpanInSecTrackBarAndUpDownSettingControl : LabeledSettingControl<TimeSpanSetting, TimeSpan, TrackBarUpDownControl>
{
    /// <summary>
    /// Провайдер данного контрола.
    /// </summary>
    public static new readonly ISettingControlProvider Provider =
        new GenericSettingControlProvider<TimeSpanInSecTrackBarAndUpDownSettingControl>();

    #region Реализация SettingControl
    /// <summary>
    /// Converts in seconds. For example, a control value of 1.5 reads as 1500 ms, and assigning 90
    /// seconds sets the control to 90.
    /// </summary>
    public override TimeSpan Value
    {
        get => TimeSpan.FromSeconds((double) ModificatorControl.Value);
        set => ModificatorControl.Value = (decimal) value.TotalSeconds;
    }

    #endregion
    #region Переопределение ModifierControl

    public static TrackBarAndUpDownOptions CreateSettingControlOptions()
    {
        return new TrackBarAndUpDownOptions(Provider);
    }

    protected override void OnLoad(EventArgs e)
    {
        base.OnLoad(e);
        for (Control? control = Parent; control is not null; control = control.Parent)
        {
            if (control is TabPage)
            {
                break;
            }
        }
    }

    /// <summary>
    /// Follows the same order and fallbacks as the millisecond control, but converts in seconds.
    /// </summary>
    protected override void AttachToSetting(TimeSpanSetting setting)
    {
        base.AttachToSetting(setting);
        ApplyExtendedControlSettings();
        ModificatorControl.Maximum = SafeConvert(setting.Maximum, decimal.MaxValue);
        ModificatorControl.Minimum = SafeConvert(setting.Minimum, decimal.MinValue);
        ModificatorControl.Step = SafeConvert(setting.Step, decimal.One);
        ModificatorControl.Value = SafeConvert(setting.Value, decimal.Zero);

        // Each subscription added here is removed in DetachFromSetting.
        ModificatorControl.ValueChanged += OnChanged;
        setting.MinMaxChanged += OnMinMaxChanged;
        setting.StepChanged += OnStepChanged;
    }

    protected override void DetachFromSetting(TimeSpanSetting setting)
    {
        base.DetachFromSetting(setting);
        ModificatorControl.ValueChanged -= OnChanged;
        setting.MinMaxChanged -= OnMinMaxChanged;
        setting.StepChanged -= OnStepChanged;
    }
    #endregion
    #region Обработчики

    private void OnStepChanged(object? sender, EventArgs e)
    {
        // Queues the handler on the UI thread and returns.
        if (InvokeRequired)
        {
            BeginInvoke(OnStepChanged, sender, e);
            return;
        }
        ModificatorControl.Step = SafeConvert(((TimeSpanSetting) sender!).Step, decimal.One);
    }

    /// <summary>
    /// Returns the fallback when TotalSeconds cannot be cast to decimal.
    /// </summary>
    private static decimal SafeConvert(TimeSpan value, decimal def)
    {
        try
        {
            return (decimal) value.TotalSeconds;
        }
        catch
        {
            return def;
        }
    }

    private void OnMinMaxChanged(object? sender, EventArgs e)
    {
        // Queues the handler on the UI thread, where the sender is then read as the
        // TimeSpanSetting.
        if (InvokeRequired)
        {
            BeginInvoke(OnMinMaxChanged, sender, e);
            return;
        }
        var setting = (TimeSpanSetting) sender!;
        ModificatorControl.Maximum = SafeConvert(setting.Maximum, decimal.MaxValue);
        ModificatorControl.Minimum = SafeConvert(setting.Minimum, decimal.MinValue);
    }

    private void OnChanged(object? sender, EventArgs e)
    {
        // Changes made while no setting is attached are not reported.
        if (_setting is null)
        {
            return;
        }

        RaiseValueChanged();
    }

    #endregion
}
