namespace Recar2.Algorithms.MemoryManagement
{
    /// <summary>
    /// Контролирует потокобезопасность пула.
    /// Пул не освобождается пока есть взятые объекты.
    /// </summary>
    public interface IObjectsPool<T>
        where T : class
    {
        /// <summary>
        /// Returns a pooled object if one is still alive, otherwise a new one.
        /// </summary>
        T Take();
        void Return(T @object);
    }
}
