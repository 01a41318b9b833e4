using System;
using System.Reflection;

namespace Dalledor.Events
{
    using Dalledor.Framework;

    /// <summary>
    /// A default implementation of <see cref="IPublishIdentity"/>.
    /// </summary>
    public class PublishIdentity :  IPublishIdentity
    {
        /// <summary>
        /// Gets publish identity that represents any object.
        /// </summary>
        [NotNull] public static IPublishIdentity Any { get; } = new PublishIdentity("Any");

        /// <summary>
        /// Creates an identity that represents the specified type.
        /// </summary>
        /// <returns>An instance of <see cref="IPublishIdentity"/>.</returns>
        [NotNull] public static IPublishIdentity ForType([NotNull] Type type)
        {
            Verify.Argument.IsNotNull(type, "type");
            return new TypePublishIdentity(type);
        }

        /// <summary>
        /// Creates an identity that represents the specified type.
        /// </summary>
        /// <typeparam name="T">A type of an object to represent by identity.</typeparam>
        /// <returns>An instance of <see cref="IPublishIdentity"/>.</returns>
        [NotNull] public static IPublishIdentity ForType<T>()
        {
            return new TypePublishIdentity(typeof(T));
        }

        /// <summary>
        /// Creates an identity that represents the calling assembly.
        /// </summary>
        /// <returns>An instance of <see cref="IPublishIdentity"/>.</returns>
        [NotNull] public static IPublishIdentity ForCallingAssembly()
        {
            // The identity is the assembly of the method that calls ForCallingAssembly. Wrapping
            // this call in a helper in another assembly changes the identity.
            return new CallingAssemblyPublishIdentity(Assembly.GetCallingAssembly());
        }

        /// <summary>
        /// Initializes an instance of the <see cref="PublishIdentity"/> class.
        /// </summary>
        /// <param name="name">A name of the identity.</param>
        public PublishIdentity([NotNull] string name)
        {
            Verify.Argument.IsNotNull(name, "name");
            Name = name;
        }

        /// <inheritdoc />
        public string Name { get; }

        /// <inheritdoc />
        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// An identity based on a type.
        /// </summary>
        private sealed class TypePublishIdentity : IPublishIdentity
        {
            private readonly Type _type;

            public TypePublishIdentity(Type type)
            {
                _type = type;
            }

            /// <summary>
            /// This is the short type name, so different types with the same name share a Name but
            /// are not equal.
            /// </summary>
            public string Name => _type.Name;

            /// <inheritdoc />
            public override bool Equals(object obj)
            {
                // Equality is by Type, so two identities made for the same type are
                // interchangeable in a principal.
                TypePublishIdentity other = obj as TypePublishIdentity;
                return other != null && _type == other._type;
            }

            /// <inheritdoc />
            public override int GetHashCode()
            {
                return _type.GetHashCode();
            }

            /// <inheritdoc />
            public override string ToString()
            {
                return Name;
            }
        }

        /// <summary>
        /// An identity based on a calling assembly.
        /// </summary>
        private sealed class CallingAssemblyPublishIdentity : IPublishIdentity
        {
            private readonly Assembly _assembly;

            public CallingAssemblyPublishIdentity(Assembly assembly)
            {
                _assembly = assembly;
            }

            /// <summary>
            /// The fallback text is used when FullName is null.
            /// </summary>
            public string Name => _assembly.FullName ?? "<calling assembly>";

            /// <inheritdoc />
            public override bool Equals(object obj)
            {
                CallingAssemblyPublishIdentity other = obj as CallingAssemblyPublishIdentity;
                // Equality is by Assembly, so repeated calls from the same assembly produce
                // matching identities.
                return other != null && _assembly == other._assembly;
            }

            /// <inheritdoc />
            public override int GetHashCode()
            {
                return _assembly.GetHashCode();
            }
            
            /// <inheritdoc />
            public override string ToString()
            {
                return Name;
            }
        }
    }
}
