/*
 * Edits a TimeSpanSetting as a count of seconds through a combined track bar and up-down control.
 * AttachToSetting loads the setting's range, step and value into that control and hooks three
 * handlers. DetachFromSetting unhooks the same three, so attach and detach must be paired. Range
 * and step changes raised by the setting are marshalled onto the control's thread before use.
 * Control edits are reported through RaiseValueChanged.
 */
using System;
using System.Windows.Forms;
using Dalledor;
using Dalledor.Setup.Settings;

namespace Dalledor.Setup.Controls
{
    public sealed class TimeSpanInSecTrackBarAndUpDownSettingControl :
        LabeledSettingControl<TimeSpanSetting, TimeSpan, TrackBarUpDownControl>
    {
        public override TimeSpan Value
        {
            // The control holds seconds as a decimal, so fractions survive: a control value of 2.5
            // reads back as 2500 milliseconds.
            get { return TimeSpan.FromSeconds((double)ModificatorControl.Value); }
            set { ModificatorControl.Value = (decimal)value.TotalSeconds; }
        }

        public static TrackBarAndUpDownOptions CreateSettingControlOptions()
        {
            return new TrackBarAndUpDownOptions(Provider);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            for (var ctl = base.Parent; ctl != null; ctl = ctl.Parent)
            {
                var tp = ctl as TabPage;
                if (tp != null)
                {
                    break;
                }
            }
        }


        protected override void AttachToSetting(TimeSpanSetting setting)
        {
            base.AttachToSetting(setting);
            ApplyExtendedControlSettings();

            // If a conversion throws, it falls back to a default: the full decimal range, a step
            // of 1 second and a value of 0.
            ModificatorControl.Maximum = SafeConvert(setting.Maximum, decimal.MaxValue);
            ModificatorControl.Minimum = SafeConvert(setting.Minimum, decimal.MinValue);
            ModificatorControl.Step = SafeConvert(setting.Step, 1);
            ModificatorControl.Value = SafeConvert(setting.Value, 0);

            // This handler is hooked only after the initial Value has been set, so loading from
            // the setting does not raise ValueChanged through OnChanged.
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

        private void OnStepChanged(object sender, EventArgs e)
        {
            // When raised off the UI thread, the handler queues itself with BeginInvoke using the
            // same sender and arguments, then returns. It applies the step on the second,
            // on-thread run.
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler(OnStepChanged), sender, e);
                return;
            }

            ModificatorControl.Step = SafeConvert(((TimeSpanSetting)sender).Step, 1);

        }

        /// <summary>
        /// Converts a TimeSpan to seconds for the control; for example, 90 seconds gives 90 and 1.5
        /// minutes gives 90 as well. Any exception from the cast yields the supplied default.
        /// </summary>
        private static decimal SafeConvert(TimeSpan value, decimal def)
        {
            try
            {
                return (decimal)value.TotalSeconds;
            }
            catch
            {
                return def;
            }
        }

        private void OnMinMaxChanged(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler(OnMinMaxChanged), sender, e);
                return;
            }

            var setting = (TimeSpanSetting)sender;
            ModificatorControl.Maximum = SafeConvert(setting.Maximum, decimal.MaxValue);
            ModificatorControl.Minimum = SafeConvert(setting.Minimum, decimal.MinValue);
        }

        private void OnChanged(object sender, EventArgs e)
        {
            // Control edits made while _setting is null are ignored.
            if (_setting == null)
            {
                return;
            }

            RaiseValueChanged();
        }

        /// <summary>
        /// Hides the inherited Provider with one that builds this seconds-based control.
        /// CreateSettingControlOptions passes it into the options it returns.
        /// </summary>
        public new static readonly ISettingControlProvider Provider =
            new GenericSettingControlProvider<TimeSpanInSecTrackBarAndUpDownSettingControl>();
    }
}
