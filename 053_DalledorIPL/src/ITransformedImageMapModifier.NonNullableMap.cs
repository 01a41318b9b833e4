/*
 * Takes a map by reference, so an implementation may replace it or alter it.
 */
namespace Dalledor.IPL;

public interface ITransformedImageMapModifier
{
    void CreateOrModify(ref TransformedImageMap map);
}
