namespace Dalledor.Layout;

/// <summary>
/// The class represents the value with specific DPI.
/// </summary>
public abstract class DpiBoundValue<T>
{
    /// <summary>
    /// Gets the DPI of the value.
    /// </summary>
    protected abstract int Dpi { get; }

    /// <summary>
    /// The scalable value must not be null. Value is computed from it lazily at the current Dpi.
    /// </summary>
    protected DpiBoundValue(IScalable<T> scalableValue)
    {
        Verify.Argument.IsNotNull(scalableValue, nameof(scalableValue));
        ScalableValue = scalableValue;
    }

    /// <summary>
    /// Gets the scalable value.
    /// </summary>
    public IScalable<T> ScalableValue { get; }

    /// <summary>
    /// Get the value in appropriately scaled form.
    /// </summary>
    public T Value => ScalableValue.GetValue(Dpi);

    /// <summary>
    /// The conversion reads Value, so it scales at the DPI current at that moment. A null bound
    /// throws here.
    /// </summary>
    public static implicit operator T(DpiBoundValue<T> bound) => bound.Value;
}
