/*
 * Exception that CmdLineAnalyzer throws when an argument lacks the '-' or '/' prefix or names an
 * unregistered parameter.
 */
using System;
using System.Runtime.Serialization;

namespace Dalledor.Systems
{
    /// <summary>
    /// Исключение, выбрасываемое если случилась какая-то хрень при парсинге командной строки.
    /// </summary>
    [Serializable]
    public class CmdLineException : Exception
    {
        public CmdLineException()
        {
        }

        public CmdLineException(string message)
            : base(message)
        {
        }

        public CmdLineException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Serialization constructor, used to rebuild the exception because the type is marked
        /// Serializable.
        /// </summary>
        protected CmdLineException(
            SerializationInfo info,
            StreamingContext context) : base(info, context) { }
    }
}
