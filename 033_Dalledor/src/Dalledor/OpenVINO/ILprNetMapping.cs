/*
 * Maps an output index and its confidence to a symbol of type T.
 */
namespace Dalledor.OpenVINO;

public interface ILprNetMapping<T>
{
    T GetSymbol(int index, float confidence);
}
