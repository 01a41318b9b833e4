/*
 * Assembly-level attribute whose timestamp, parsed to UTC in the constructor,
 * AssemblyResourceContentSource uses as the Last-Modified time.
 */
using System;

namespace Dalledor.Http.Content
{
    [AttributeUsage(AttributeTargets.Assembly, Inherited = false, AllowMultiple = false)]
    public sealed class AssemblyCompileTimestampAttribute : Attribute
    {
        public AssemblyCompileTimestampAttribute(string dateTime)
        {
            Timestamp = DateTimeExtensions.ParseISO8601(dateTime);
        }

        public DateTime Timestamp { get; }
    }
}
