/*
 * Assembly-level attribute that holds optional compile and commit timestamps, given either as
 * DateTime values or as strings.
 */
namespace Recar2
{
    using System;


    [AttributeUsage(AttributeTargets.Assembly)]
    internal sealed class AssemblyTimeStampAttribute : Attribute
    {
        public AssemblyTimeStampAttribute(DateTime compileTimeStamp, DateTime commitTimeStamp)
        {
            CompileTimeStamp = compileTimeStamp;
            CommitTimeStamp = commitTimeStamp;
        }

        public AssemblyTimeStampAttribute(string compileDate, string commitDate)
        {
            DateTime date;
            // TryParse uses the current culture. A string that cannot be parsed, or a null, gives
            // null without throwing.
            CompileTimeStamp = DateTime.TryParse(compileDate, out date) ? date : (DateTime?) null;
            CommitTimeStamp = DateTime.TryParse(commitDate, out date) ? date : (DateTime?) null;            
        }


        public DateTime? CompileTimeStamp { get; }

        public DateTime? CommitTimeStamp { get; }
    }
}
