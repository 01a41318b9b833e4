namespace Dalledor.Events
{
    using Dalledor.Framework;

    /// <summary>
    /// Represents the base class for generic events.
    /// Implementations <see cref="EventBase"/> or <see cref="EventBase{T}"/>
    /// will create particular <see cref="IEventSubscription"/> or <see cref="IEventSubscription{T}"/> instances.
    /// </summary>
    public abstract class EventRoot
    {
        /// <summary>
        /// Specifies whether the <see cref="IEventBus"/> will keep strong references to subscribers
        /// by default. 
        /// </summary>
        protected const bool KeepSubscriberReferencesDefault = false;

        /// <summary>
        /// Intializes an instance of the <see cref="EventRoot"/> class.
        /// </summary>
        /// <param name="principal">The event principal.</param>
        protected EventRoot([NotNull] IPublishPrincipal principal)
        {
            // Every event needs a principal. Pass PublishPrincipal.AllowAll to permit any
            // publisher.
            Verify.Argument.IsNotNull(principal, "principal");
            Principal = principal;
        }
        
        /// <summary>
        /// Gets publish principal.
        /// </summary>
        [NotNull] protected IPublishPrincipal Principal { get; }
    }
}
