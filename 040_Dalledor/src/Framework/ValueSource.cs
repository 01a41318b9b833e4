namespace Dalledor.Framework;

public static class ValueSource
{
    /// <summary>
    /// Hands an existing instance to the references; the last one to let go disposes it, if it is
    /// disposable.
    /// </summary>
    public static IValueSource<T> FromInstance<T>(T instance)
        where T : class
    {
        Verify.Argument.IsNotNull(instance, nameof(instance));

        return new ObjectAsValueSource<T>(instance, value => (value as System.IDisposable)?.Dispose());
    }
}
