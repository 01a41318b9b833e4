/*
 * Assembly-level attribute that holds two optional timestamps. They are set either from DateTime
 * values or by parsing strings.
 */
using System;


namespace Recar2
{
  [AttributeUsage(AttributeTargets.Assembly)]
  internal sealed class AssemblyTimeStampAttribute : Attribute
  {
    /// <summary>
    /// This is null only when the attribute was built from a string that DateTime.TryParse
    /// rejected, and the same holds for CommitTimeStamp.
    /// </summary>
    public DateTime? CompileTimeStamp { get; }
    
    
    public DateTime? CommitTimeStamp { get; }
    
    
    public AssemblyTimeStampAttribute(DateTime compileTimeStamp, DateTime commitTimeStamp)
    {
      CompileTimeStamp = compileTimeStamp;
      CommitTimeStamp = commitTimeStamp;
    }

    
    public AssemblyTimeStampAttribute(string compileDate, string commitDate)
    {
      CompileTimeStamp = DateTime.TryParse(compileDate, out var ct) ? ct : null;
      CommitTimeStamp = DateTime.TryParse(commitDate, out var cd) ? cd : null;
    }
  }
}
