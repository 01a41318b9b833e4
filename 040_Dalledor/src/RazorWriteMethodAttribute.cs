using System;

namespace Dalledor
{
    /// <summary>
    /// Identifies method as a regular writer method, i.e. it accepts type
    /// argument and must write it upon page rendering.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    internal sealed class RazorWriteMethodAttribute : Attribute
    {
        /// <summary>
        /// A parameterless marker. The signature requirement is stated in the summary.
        /// </summary>
        public RazorWriteMethodAttribute()
        {
        }
    }
}
