/*
 * Copies a setting's minimum, maximum and default value into a spin box, or its default into a
 * check box, converting each value to decimal. Only the control's bounds and DefaultValue or
 * DefaultChecked are set; its current value is left as it is.
 */
using Dalledor.Setup.Settings;
using System;
using Recar2.UI;

namespace Recar2.Core.UI
{
    internal static class Extensions
    {
        public static void SetupControl<T>(this IIntervalSetting<T> setting, NumericUpDown control)
        {
            // Convert.ToDecimal takes T as object, so T must implement IConvertible or the call
            // throws InvalidCastException.
            control.Minimum = Convert.ToDecimal(setting.Minimum);
            control.Maximum = Convert.ToDecimal(setting.Maximum);
            control.DefaultValue = Convert.ToDecimal(setting.Default);
        }
        public static void SetupControl(this BooleanSetting setting, CheckBox control)
        {
            control.DefaultChecked = setting.Default;
        }
        /// <summary>
        /// Example: a setting ranging from 0.5 s to 2 s becomes 500 to 2000 here, and 0.5 to 2 in
        /// SetupControlInSec.
        /// </summary>
        public static void SetupControlInMs(this IIntervalSetting<TimeSpan> setting, NumericUpDown control)
        {
            control.Minimum = Convert.ToDecimal(setting.Minimum.TotalMilliseconds);
            control.Maximum = Convert.ToDecimal(setting.Maximum.TotalMilliseconds);
            control.DefaultValue = Convert.ToDecimal(setting.Default.TotalMilliseconds);
        }
        public static void SetupControlInSec(this IIntervalSetting<TimeSpan> setting, NumericUpDown control)
        {
            control.Minimum = Convert.ToDecimal(setting.Minimum.TotalSeconds);
            control.Maximum = Convert.ToDecimal(setting.Maximum.TotalSeconds);
            control.DefaultValue = Convert.ToDecimal(setting.Default.TotalSeconds);
        }
    }
}
