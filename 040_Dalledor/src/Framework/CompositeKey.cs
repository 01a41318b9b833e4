/*
 * Factory methods that let the compiler infer type arguments when building two- or three-part
 * CompositeKey values.
 */
namespace Dalledor.Framework;

public static class CompositeKey
{
    public static CompositeKey<T1, T2> Create<T1, T2>(T1 key1, T2 key2)
    {
        return new CompositeKey<T1, T2>(key1, key2);
    }

    public static CompositeKey<T1, T2, T3> Create<T1, T2, T3>(T1 key1, T2 key2, T3 key3)
    {
        return new CompositeKey<T1, T2, T3>(key1, key2, key3);
    }
}
