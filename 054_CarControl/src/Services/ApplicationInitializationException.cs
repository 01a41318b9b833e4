/*
 * Exception type for failures during application start-up, offering the usual constructors: empty,
 * with a message, with a message and an inner exception, and for serialization.
 */
using System;
using Dalledor;
using System.Runtime.Serialization;

namespace CarControl.Services
{ 
    [Serializable]
    public class ApplicationInitializationException : Exception
    {
        public ApplicationInitializationException()
        {
        }

        public ApplicationInitializationException([CanBeNull] string message) : base(message)
        {
        }

        public ApplicationInitializationException([CanBeNull] string message, [CanBeNull] Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Needed because the class is [Serializable]: deserialization restores the exception state
        /// through this constructor.
        /// </summary>
        protected ApplicationInitializationException([NotNull] SerializationInfo info,
            StreamingContext context) : base(info, context)
        {
        }
    }
}
