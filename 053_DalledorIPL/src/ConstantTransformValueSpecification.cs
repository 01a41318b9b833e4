/*
 * Supplies a fixed transform value, returning the stored value whatever bounds context is passed.
 */
namespace Dalledor.IPL;

public sealed class ConstantTransformValueSpecification<T>: ITransformValueSpecification<T>
{
    public ConstantTransformValueSpecification(T value)
    {
        this.Value = value;
    }

    public T Value { get; }

    T ITransformValueSpecification<T>.GetValue(BoundsTransformContext context) => this.Value;
}
