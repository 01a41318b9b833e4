using System;

namespace Dalledor.Events
{
    /// <summary>
    /// Runs event handlers: on the publisher's thread, the thread pool, a dedicated thread or a
    /// synchronization context (see <see cref="EventDispatcher"/>).
    /// </summary>
    public interface IEventDispatcher
    {
        void Execute(Action action);

        void Execute<T>(Action<T> action, T payload);
    }

    /// <summary>
    /// Names who publishes an event, for an <see cref="IPublishPrincipal"/> to check.
    /// </summary>
    public interface IPublishIdentity
    {
        string Name { get; }
    }

    /// <summary>
    /// Decides which identities may publish an event.
    /// </summary>
    public interface IPublishPrincipal
    {
        bool CanPublish(IPublishIdentity identity);
    }

    /// <summary>
    /// A subscription handle; disposing it unsubscribes.
    /// </summary>
    public interface IEventSubscriptionToken : IDisposable
    {
        bool IsSubscribed { get; }
    }

    /// <summary>
    /// Calls a payload-less handler through its dispatcher.
    /// </summary>
    public interface IEventHandlerInvoker
    {
        void Invoke();
    }

    /// <summary>
    /// Calls a handler with a payload through its dispatcher.
    /// </summary>
    public interface IEventHandlerInvoker<in T>
    {
        void Invoke(T payload);
    }

    /// <summary>
    /// What a subscription answers when asked for a handler invoker.
    /// </summary>
    public enum GetEventHandlerInvokerResult
    {
        /// <summary>The handler is alive and accepts the payload.</summary>
        Success,
        /// <summary>The handler (or its filter or converter) was collected: the subscription is dropped.</summary>
        GarbageCollected,
        /// <summary>The same as <see cref="GarbageCollected"/>, as the publisher reads it.</summary>
        StaleReference = GarbageCollected,
        /// <summary>The filter rejected the payload.</summary>
        Rejected,
        /// <summary>The same as <see cref="Rejected"/>, as the publisher reads it.</summary>
        Skip = Rejected,
    }

    /// <summary>
    /// A payload-less subscription.
    /// </summary>
    internal interface IEventSubscription
    {
        GetEventHandlerInvokerResult GetEventHandlerInvoker(out IEventHandlerInvoker eventHandlerInvoker);
    }

    /// <summary>
    /// A subscription to events with a payload of <typeparamref name="T"/>.
    /// </summary>
    internal interface IEventSubscription<T>
    {
        GetEventHandlerInvokerResult GetEventHandlerInvoker(T payload, out IEventHandlerInvoker<T> eventHandlerInvoker);
    }

    /// <summary>
    /// Creates events for an <see cref="IEventAggregator"/>.
    /// </summary>
    public interface IEventFactory
    {
        EventRoot CreateEvent(Type eventType);
    }

    /// <summary>
    /// Hands out one shared instance of each event type.
    /// </summary>
    public interface IEventAggregator
    {
        T GetEvent<T>() where T : EventRoot;
    }
}
