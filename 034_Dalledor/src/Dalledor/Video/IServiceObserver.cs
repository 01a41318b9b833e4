namespace Dalledor.Video
{
    /// <summary>
    /// Receives a service of an image source each time it is published (null when it is withdrawn).
    /// </summary>
    public interface IServiceObserver<in T> where T : class
    {
        void Observe(T service);
    }
}
