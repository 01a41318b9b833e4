using Dalledor.AppServices;

namespace Dalledor.IPL;

/// <summary>
/// Represents a source of parameters that defers the application of any parameters to
/// the original source until explicit user confirmation.
/// </summary>
/// <typeparam name="T">The type of the scalable image data source parameters.</typeparam>
public sealed class DeferredParametersSource<T>
    : IParametersSource<T>
    where T : class
{
    /// <summary>
    /// The pending parameters; differs from Original.Parameters until Apply or Reset.
    /// </summary>
    private T _parameters;

    /// <summary>
    /// Occurs when the value of the <see cref="Parameters"/> property has been successfully changed.
    /// </summary>
    public event EventHandler? ParametersChanged;

    /// <summary>
    /// Initializes a new instance of the <see cref="DeferredParametersSource{T}"/> class 
    /// using the specified original parameters source.
    /// </summary>
    /// <param name="original">The original parameters source.</param>
    public DeferredParametersSource(IParametersSource<T> original)
    {
        Verify.Argument.IsNotNull(original, nameof(original));

        Original = original;
        // Starts with the original's current value, so before any edit Apply changes nothing.
        _parameters = original.Parameters;
    }

    /// <summary>
    /// Gets the original parameters provider.
    /// </summary>
    [NotNull]
    public IParametersSource<T> Original { get; }

    /// <summary>
    /// Gets or sets the parameters that associated with this instance. 
    /// The value of this property will not be applied to the original parameters source
    /// until explicit user <see cref="Apply"/> confirmation.
    /// </summary>
    [NotNull]
    public T Parameters
    {
        get => _parameters;
        set
        {
            Verify.Argument.IsNotNull(value, nameof(value));
            // Compared by reference: a new object with equal values still raises
            // ParametersChanged, while assigning the same instance again raises nothing.
            if (!ReferenceEquals(_parameters, value))
            {
                _parameters = value;
                ParametersChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// Gets a new <see cref="T"/> object set to its default values.
    /// </summary>
    [NotNull]
    public T Defaults => Original.Defaults;

    /// <summary>
    /// Applies changes made to any parameters to the original parameters source.
    /// </summary>
    public void Apply()
    {
        // Changes from the original source are not fed back here; Reset must be called to pick
        // them up.
        Original.Parameters = Parameters;
    }

    /// <summary>
    /// Discards changes made to any parameters.
    /// </summary>
    public void Reset()
    {
        // Raises ParametersChanged only if the original holds a different instance from the
        // pending one.
        Parameters = Original.Parameters;
    }
}
