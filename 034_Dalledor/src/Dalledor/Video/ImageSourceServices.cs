/*
 * Registry that maps each service type to at most one published instance plus the observers
 * subscribed to that type. Publishing replaces the instance and notifies each observer.
 * Subscribing reports the current instance, possibly null, right away and returns a token whose
 * disposal removes the observer. All map and observer work runs under one lock, so observer
 * callbacks run while it is held. An entry is dropped once it has neither observers nor a service.
 */
using System;
using System.Collections.Generic;
using System.Threading;


namespace Dalledor.Video
{
    public class ImageSourceServices : IImageSourceServices, IImageSourceServicesPublisher
    {
        #region Private fields

        /// <summary>
        /// Values are ServiceSubscriptions&lt;T&gt; keyed by typeof(T); the casts below rely on
        /// each key always being paired with its own generic type.
        /// </summary>
        private readonly Dictionary<Type, object> _subscriptions = new Dictionary<Type, object>();

        private object SyncRoot
        {
            get;
        } = new object();

        #endregion

        public ImageSourceServices()
        {
        }


        private sealed class ServiceSubscriptions<T> where T : class
        {
            #region Private fields

            private List<IServiceObserver<T>> _subscriptions = new List<IServiceObserver<T>>();
            private T _service;

            #endregion

            public T Service
            {
                get
                {
                    return _service;
                }
                set
                {
                    // Reference inequality, so publishing the same instance again sends no
                    // notifications, while publishing null after a service sends null to every
                    // observer.
                    if (_service != value)
                    {
                        _service = value;

                        for (int i = 0; i < _subscriptions.Count; i++)
                        {
                            _subscriptions[i].Observe(value);
                        }
                    }
                }
            }

            public bool HasSubscribers => _subscriptions.Count != 0;

            public void AddObserver(IServiceObserver<T> observer)
            {
                _subscriptions.Add(observer);
                // A new observer learns the current service at once, or null when none has been
                // published.
                observer.Observe(Service);
            }

            public void RemoveObserver(IServiceObserver<T> observer)
            {
                // Null is sent on removal only if a service is present, so the observer can drop
                // the reference it was given.
                if (_subscriptions.Remove(observer) && Service != null)
                {
                    observer.Observe(null);
                }
            }
        }

        private sealed class SubscriptionToken<T> : IDisposable where T : class
        {
            #region Private fields

            private int _isDisposed = 0;

            #endregion


            public SubscriptionToken(ImageSourceServices owner, IServiceObserver<T> observer)
            {
                Owner = owner;
                Observer = observer;
            }


            private ImageSourceServices Owner
            {
                get;
            }

            private IServiceObserver<T> Observer
            {
                get;
            }


            #region IDisposable interface implementation

            public void Dispose()
            {
                // Interlocked.Exchange makes repeated or concurrent disposal unsubscribe only
                // once.
                if (Interlocked.Exchange(ref _isDisposed, 1) == 0)
                {
                    Owner.Unsubscribe(Observer);
                }
            }
            #endregion
        }


        #region Private generic methods

        private void Unsubscribe<T>(IServiceObserver<T> observer) where T : class
        {
            Type type = typeof(T);
            lock (SyncRoot)
            {
                if (_subscriptions.TryGetValue(type, out object value))
                {
                    ServiceSubscriptions<T> subscription = (ServiceSubscriptions<T>)value;
                    subscription.RemoveObserver(observer);
                    // Entries that still hold a service are kept, so later subscribers receive it
                    // immediately.
                    if (!subscription.HasSubscribers && subscription.Service == null)
                    {
                        _subscriptions.Remove(type);
                    }
                }
            }
        }
        #endregion

        #region IImageSourceServices members

        public IDisposable Subscribe<T>(IServiceObserver<T> observer) where T : class
        {
            Verify.Argument.IsNotNull(observer, nameof(observer));

            Type type = typeof(T);
            lock (SyncRoot)
            {
                if (!_subscriptions.TryGetValue(type, out object value))
                {
                    value = new ServiceSubscriptions<T>();
                    _subscriptions.Add(type, value);
                }
                ServiceSubscriptions<T> subscription = (ServiceSubscriptions<T>)value;
                subscription.AddObserver(observer);

                return new SubscriptionToken<T>(this, observer);
            }
        }
        #endregion

        #region IImageSourceServicesPublisher members

        /// <summary>
        /// Publishing null for a type with no entry returns without creating an empty entry;
        /// otherwise the entry is created if needed and its Service setter notifies observers.
        /// </summary>
        public void PublishService<T>(T service) where T : class
        {
            Type type = typeof(T);
            lock (SyncRoot)
            {
                if (!_subscriptions.TryGetValue(type, out object value))
                {
                    if (service == null)
                    {
                        return;
                    }
                    value = new ServiceSubscriptions<T>();
                    _subscriptions.Add(type, value);
                }
                ServiceSubscriptions<T> subscription = (ServiceSubscriptions<T>)value;
                subscription.Service = service;
            }
        }
        #endregion
    }
}
