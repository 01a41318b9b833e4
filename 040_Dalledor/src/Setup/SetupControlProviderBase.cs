#pragma warning disable CS0108
namespace Dalledor.Setup
{
    /// <summary>
    /// Provides convinient implementation of typesafe setup control provider.
    /// </summary>
    /// <typeparam name="T">Type of data object.</typeparam>
    public abstract class SetupControlProviderBase<T> : ISetupControlProvider<T>
    {
        public abstract ISetupControl CreateControl(T obj);

        public ISetupControl CreateControl(object obj)
        {
            // A wrongly typed object throws InvalidCastException. Null passes through only when T
            // is a reference type.
            return CreateControl((T)obj);
        }
    }
}
