/*
 * Convenience wrappers over IImageSourceServices: one subscribes with a delegate, and the other
 * looks up the currently published instance once by subscribing and immediately unsubscribing.
 */
using System;


namespace Dalledor.Video
{
    public static class ImageSourceServicesExtensions
    {
        private sealed class ServiceObserverImpl<T> : IServiceObserver<T> where T : class
        {
            public ServiceObserverImpl(Action<T> onPublish)
            {
                OnPublish = onPublish;
            }


            private Action<T> OnPublish
            {
                get;
            }


            public void Observe(T service)
            {
                OnPublish(service);
            }
        }

        private sealed class ServiceReceiver<T> : IServiceObserver<T> where T : class
        {
            public T Instance
            {
                get;
                private set;
            }


            public void Observe(T service)
            {
                Instance = service;
            }
        }


        /// <summary>
        /// onPublish runs immediately with the current service (possibly null), and again on each
        /// change until the returned token is disposed.
        /// </summary>
        public static IDisposable Subscribe<T>(this IImageSourceServices services, Action<T> onPublish) where T : class
        {
            Verify.Argument.IsNotNull(services, nameof(services));
            Verify.Argument.IsNotNull(onPublish, nameof(onPublish));

            return services.Subscribe<T>(new ServiceObserverImpl<T>(onPublish));
        }

        public static bool Invoke<T>(this IImageSourceServices services, Action<T> ifAvailable = null, Action ifNotAvailable = null) where T : class
        {
            Verify.Argument.IsNotNull(services, nameof(services));

            // Subscribe reports the current service synchronously, so the receiver holds it before
            // the using body runs. The value is read inside the using because disposing the token
            // sends null to the receiver.
            ServiceReceiver<T> receiver = new ServiceReceiver<T>();
            using (services.Subscribe(receiver))
            {
                T value = receiver.Instance;
                if (value != null)
                {
                    ifAvailable?.Invoke(value);
                    return true;
                }
                else
                {
                    ifNotAvailable?.Invoke();
                    return false;
                }
            }
        }
    }
}
