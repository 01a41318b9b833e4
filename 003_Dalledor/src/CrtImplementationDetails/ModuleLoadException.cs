/*
 * Exception types for module load failures, all serializable through the standard
 * constructor-plus-GetObjectData pattern. ModuleLoadException carries a message and an optional
 * inner exception. ModuleLoadExceptionHandlerException adds a second, nested exception, so a
 * failure raised while the first one is being handled is kept next to it. The nested exception is
 * saved and restored under one fixed serialization key. ToString renders both exceptions as framed
 * sections of one report.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Permissions;
using System.Runtime.CompilerServices;

#pragma warning disable 1591

namespace CrtImplementationDetails
{
    /// <summary>
    /// Because this class is declared in the same namespace, a bare Exception written in that
    /// namespace resolves to this class rather than to System.Exception, which is why the other
    /// types spell out System.Exception.
    /// </summary>
    [Serializable]
    internal class Exception : System.Exception
    {
        protected Exception(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public Exception(string message, System.Exception innerException) : base(message, innerException)
        {
        }

        public Exception(string message) : base(message)
        {
        }
    }

    [ContractVerification(false)]
    [Serializable]
    internal class ModuleLoadException : System.Exception
    {
        public const string Nested = "A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n";

        protected ModuleLoadException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public ModuleLoadException(String message, System.Exception innerException) : base(message, innerException)
        {
        }

        public ModuleLoadException(string message) : base(message)
        {
        }
    }

    [ContractVerification(false), Serializable]
    internal class ModuleLoadExceptionHandlerException : ModuleLoadException
    {
        /// <summary>
        /// Second failure, kept apart from InnerException, which holds the primary one; it may be
        /// null and can be replaced later through NestedException.
        /// </summary>
        System.Exception _nestedException;

        /// <summary>
        /// Placeholders: {0} exception type, {1} message, {2} primary (inner) exception text, {3}
        /// nested exception text.
        /// </summary>
        private const string formatString =
            "\n{0}: {1}" +
            "\n--- Start of primary exception ---" +
            "\n{2}" +
            "\n--- End of primary exception ---" +
            "\n\n--- Start of nested exception ---" +
            "\n{3}" +
            "\n--- End of nested exception ---\n";

        protected ModuleLoadExceptionHandlerException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Reads back the value written under the same key by GetObjectData, so renaming the
            // key in only one place breaks deserialization.
            _nestedException = (System.Exception)info.GetValue("NestedException", typeof(System.Exception));
        }

        public ModuleLoadExceptionHandlerException(String message, System.Exception innerException, System.Exception nestedException)
            : base(message, innerException)
        {
            _nestedException = nestedException;
        }

        public System.Exception NestedException
        {
            get
            {
                return _nestedException;
            }
            set
            {
                _nestedException = value;
            }
        }

        public override String ToString()
        {
            // A null inner or nested exception becomes an empty section instead of throwing; with
            // no nested exception, for example, a blank line sits between the nested markers.
            String innerExceptionString = (InnerException == null ?
                String.Empty : InnerException.ToString());

            String nestedExceptionString = (_nestedException == null ?
                String.Empty : _nestedException.ToString());

            return String.Format(formatString,
                GetType(), Message ?? String.Empty, innerExceptionString, nestedExceptionString);
        }

        [SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The base call stores the message, inner exception and other standard state first,
            // and the nested exception is then added under its own key.
            base.GetObjectData(info, context);

            info.AddValue("NestedException", _nestedException, typeof(System.Exception));
        }
    }
}
