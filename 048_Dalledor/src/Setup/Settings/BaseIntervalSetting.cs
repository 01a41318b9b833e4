/*
 * Holds a comparable struct value inside an inclusive range from Minimum to Maximum, plus a Step,
 * on top of the storage and change events of BaseSetting. A public Value assignment first passes
 * through FixValue, which clamps only when safe mode is on, and then through ValidateValue, which
 * rejects anything outside the range. Loading from configuration goes through SetValueSafe
 * instead, and that method always clamps. SetMinMax and SetStep raise their own events only when
 * the bounds or the step actually change. Narrowing the range pulls the stored value back inside
 * it and raises Changed.
 */
namespace Dalledor.Setup.Settings;

public abstract class BaseIntervalSetting<T> : BaseSetting<T>, IIntervalSetting<T>
    where T : struct, IEquatable<T>, IComparable<T>
{
    /// <summary>
    /// A composite format string given to string.Format with the value as argument 0; for example
    /// "{0} ms" turns 5 into "5 ms".
    /// </summary>
    protected readonly string _formatString;
    /// <summary>
    /// When true, FixValue clamps an out-of-range value instead of leaving it for ValidateValue to
    /// reject.
    /// </summary>
    protected readonly bool _safeMode;

    protected BaseIntervalSetting(IntervalSettingMetadata<T> metadata)
        : base(metadata)
    {
        Minimum = metadata.MinimumValue;
        Maximum = metadata.MaximumValue;
        Step = metadata.Step;
        // A missing format string is rejected here, because FormatValue needs one.
        _formatString = metadata.FormatString ?? throw new ArgumentException("FormatString must be set.", nameof(metadata));
        _safeMode = metadata.SafeMode;
    }

    protected BaseIntervalSetting(
        ISettingValueStorage<T> storage, string name, string displayName, SettingCategory category, bool advanced,
        string formatString, T min, T max, T step, T def, bool safeMode)
        : base(storage, name, displayName, category, advanced, def)
    {
        // Equal bounds are allowed, which leaves exactly one valid value.
        Verify.Argument.IsInRange(max.CompareTo(min) >= 0, nameof(max), "max must be >= min.");
        Minimum = min;
        Maximum = max;
        Step = step;
        _formatString = formatString;
        _safeMode = safeMode;
    }

    protected BaseIntervalSetting(
        string name, string displayName, SettingCategory category, bool advanced, string formatString, T min, T max, T step, T def, bool safeMode)
        : base(name, displayName, category, advanced, def)
    {
        Verify.Argument.IsInRange(max.CompareTo(min) >= 0, nameof(max), "max must be >= min.");
        Minimum = min;
        Maximum = max;
        Step = step;
        _formatString = formatString;
        _safeMode = safeMode;
    }

    /// <summary>
    /// This method is reached from configuration loading and does not check ReadOnly or
    /// ValidateValue. It clamps whether or not safe mode is set, so with a range of 0..10 a loaded
    /// 15 becomes 10.
    /// </summary>
    protected override void SetValueSafe(T value)
    {
        if (Maximum.CompareTo(value) < 0)
            value = Maximum;
        else if (Minimum.CompareTo(value) > 0)
            value = Minimum;

        var oldValue = _valueStorage.Value;
        _valueStorage.Value = value;
        RaiseChanged(oldValue);
    }

    /// <summary>
    /// The Value setter calls this before ValidateValue. Without safe mode an out-of-range value
    /// passes through unchanged, and the setter then rejects it.
    /// </summary>
    public override T FixValue(T value)
    {
        if (_safeMode)
        {
            if (Maximum.CompareTo(value) < 0)
                return Maximum;
            if (Minimum.CompareTo(value) > 0)
                return Minimum;
        }
        return value;
    }

    /// <summary>
    /// Both ends are inclusive: with a range of 1..5, the values 1 and 5 are valid while 0 and 6
    /// are not.
    /// </summary>
    public override bool ValidateValue(T value)
    {
        if (Maximum.CompareTo(value) < 0)
            return false;
        if (Minimum.CompareTo(value) > 0)
            return false;
        return true;
    }

    protected void RaiseMinMaxChanged()
    {
        MinMaxChanged?.Invoke(this, EventArgs.Empty);
    }

    protected void RaiseStepChanged()
    {
        StepChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// The bounds are applied before the step, so MinMaxChanged and any Changed caused by clamping
    /// fire before StepChanged.
    /// </summary>
    public void SetMinMaxStep(T min, T max, T step)
    {
        SetMinMax(min, max);
        SetStep(step);
    }

    public void SetMinMax(T min, T max)
    {
        Verify.Argument.IsInRange(max.CompareTo(min) >= 0, nameof(max), "max must be >= min.");

        // Nothing happens, neither events nor clamping, unless at least one bound differs.
        if (!AreEqual(Minimum, min) || !AreEqual(Maximum, max))
        {
            Minimum = min;
            Maximum = max;
            // MinMaxChanged fires before the stored value is clamped, so its handlers see the new
            // bounds next to a value that may still be outside them.
            RaiseMinMaxChanged();

            // Narrowing the range moves the value to the nearest bound, without regard to
            // ReadOnly. For example, a value of 8 with a new range of 0..5 becomes 5, and Changed
            // reports 8 as the old value.
            var val = _valueStorage.Value;
            if (val.CompareTo(Minimum) < 0)
            {
                _valueStorage.Value = Minimum;
                RaiseChanged(val);
            }
            else if (val.CompareTo(Maximum) > 0)
            {
                _valueStorage.Value = Maximum;
                RaiseChanged(val);
            }
        }
    }

    /// <summary>
    /// The step is only stored and announced; nothing in this class rounds values to it.
    /// </summary>
    public void SetStep(T step)
    {
        if (!AreEqual(Step, step))
        {
            Step = step;
            RaiseStepChanged();
        }
    }

    public override string FormatValue(T value)
    {
        return string.Format(_formatString, value);
    }

    public event EventHandler? MinMaxChanged;
    public event EventHandler? StepChanged;

    /// <summary>
    /// These non-generic accessors box the typed bounds for callers that only know
    /// IIntervalSetting.
    /// </summary>
    object? IIntervalSetting.GetMinimum()
        => Minimum;

    object? IIntervalSetting.GetMaximum()
        => Maximum;

    object? IIntervalSetting.GetStep()
        => Step;

    public T Minimum { get; private set; }
    public T Maximum { get; private set; }
    public T Step { get; private set; }
}
