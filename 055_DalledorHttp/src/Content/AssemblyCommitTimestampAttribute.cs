/*
 * Assembly-level attribute that parses its text timestamp once, in the constructor, into a UTC
 * DateTime through ParseISO8601.
 */
using System;

namespace Dalledor.Http.Content
{
    [AttributeUsage(AttributeTargets.Assembly, Inherited = false, AllowMultiple = false)]
    public sealed class AssemblyCommitTimestampAttribute : Attribute
    {
        public AssemblyCommitTimestampAttribute(string dateTime)
        {
            Timestamp = DateTimeExtensions.ParseISO8601(dateTime);
        }

        public DateTime Timestamp { get; }
    }
}
