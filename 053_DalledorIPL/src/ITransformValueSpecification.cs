/*
 * Supplies a value of type T, resolved from a bounds transform context.
 */
namespace Dalledor.IPL;

public interface ITransformValueSpecification<out T>
{
    T GetValue(BoundsTransformContext context);
}
