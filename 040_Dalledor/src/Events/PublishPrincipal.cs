using System;

namespace Dalledor.Events
{
    using Dalledor.Framework;

    /// <summary>
    /// A default implementation of <see cref="IPublishPrincipal"/> witch
    /// can be used to specify who can publish an event.
    /// </summary>
    public class PublishPrincipal : IPublishPrincipal
    {
        private readonly Predicate<IPublishIdentity> _predicate;

        /// <summary>
        /// Gets a <see cref="IPublishPrincipal"/> that allows all publishers.
        /// </summary>
        [NotNull] public static IPublishPrincipal AllowAll { get; } = new AllowAllPrincipal();

        /// <summary>
        /// Gets a <see cref="IPublishPrincipal"/> that allows no publisher.
        /// </summary>
        [NotNull] public static IPublishPrincipal AllowNone { get; } = new AllowNonePrincipal();
       
        /// <summary>
        /// Creates a principle that allows the specified publisher identity only.
        /// </summary>
        /// <param name="identity">The identity to allow.</param>
        /// <returns>An instance of <see cref="IPublishPrincipal"/> that
        /// allows publishing of the specified publisher identity.</returns>
        [NotNull] public static IPublishPrincipal AllowTo([CanBeNull] IPublishIdentity identity)
        {
            // A null identity gives AllowNone, rather than a principal that would match only a
            // null identity.
            if (identity == null)
                return AllowNone;

            return new AllowForOne(identity);
        }

        /// <summary>
        /// Creates a principle that allow publishing for the specified publisher identities.
        /// </summary>
        /// <param name="identities">The identities  to allow.</param>
        /// <returns>An instance of <see cref="IPublishPrincipal"/> that
        /// allows publishing of the specified publisher identities.</returns>
        [NotNull] public static IPublishPrincipal AllowTo(params IPublishIdentity[] identities)
        {
            if (identities == null || identities.Length == 0)
                return AllowNone;

            // A single null element is kept. AllowForOne(null) then allows only a null identity,
            // because Equals(null, null) is true.
            if (identities.Length == 1)
                return new AllowForOne(identities[0]);

            // Cloned because a params array may be the caller's own array. Later changes to it
            // must not alter the allowed set.
            return new AllowForMany((IPublishIdentity[])identities.Clone());
        }
        
        /// <summary>
        /// Initializes an instance of the <see cref="PublishPrincipal"/> class.
        /// </summary>
        /// <param name="predicate">The predicate to check the identity.</param>
        public PublishPrincipal([NotNull] Predicate<IPublishIdentity> predicate)
        {
            Verify.Argument.IsNotNull(predicate, "predicate");
            _predicate = predicate;
        }

        /// <inheritdoc />
        public bool CanPublish(IPublishIdentity identity)
        {
            // The predicate receives the identity exactly as passed, which may be null.
            return _predicate(identity);
        }

        /// <summary>
        /// Represents a principal that allow all identities.
        /// </summary>
        private sealed class AllowAllPrincipal : IPublishPrincipal
        {
            /// <inheritdoc />
            public bool CanPublish(IPublishIdentity identity)
            {
                return true;
            }
        }

        /// <summary>
        /// Represents a principal that does not allow any identity.
        /// </summary>
        private sealed class AllowNonePrincipal : IPublishPrincipal
        {
            /// <inheritdoc />
            public bool CanPublish(IPublishIdentity identity)
            {
                return false;
            }
        }

        /// <summary>
        /// Represents a principal that allows one identity only.
        /// </summary>
        private sealed class AllowForOne : IPublishPrincipal
        {
            private readonly IPublishIdentity _identity;

            public AllowForOne(IPublishIdentity identity)
            {
                _identity = identity;
            }

            /// <inheritdoc />
            public bool CanPublish(IPublishIdentity identity)
            {
                // Static Equals handles null on either side and then uses the stored identity's
                // Equals. Type and assembly identities compare by value, others by reference.
                return Equals(_identity, identity);
            }
        }

        /// <summary>
        /// Represents a principal that allows a list of identities.
        /// </summary>
        private sealed class AllowForMany : IPublishPrincipal
        {
            private readonly IPublishIdentity[] _identities;

            public AllowForMany(IPublishIdentity[] identities)
            {
                _identities = identities;
            }

            /// <inheritdoc />
            public bool CanPublish(IPublishIdentity identity)
            {
                // A linear scan that stops at the first match. Duplicates in the array are
                // harmless.
                foreach (IPublishIdentity item in _identities)
                {
                    if (Equals(item, identity))
                        return true;
                }

                return false;
            }
        }
    }
}
