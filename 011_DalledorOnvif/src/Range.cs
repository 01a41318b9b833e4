/*
 * Immutable minimum and maximum pair; the constructor does not check their order.
 */
namespace Dalledor.Onvif;

public class Range<T>
{
    public Range(T minimum, T maximum)
    {
        Minimum = minimum;
        Maximum = maximum;
    }

    public T Minimum { get; }
    public T Maximum { get; }
}
