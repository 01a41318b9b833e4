using System;

namespace Dalledor
{
    /// <summary>
    /// Identifies method as a literal writer method, i.e. it accepts string
    /// argument that must be written to output as is.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    internal sealed class RazorWriteLiteralMethodAttribute : Attribute
    {
        /// <summary>
        /// A parameterless marker. The signature requirement is stated in the summary.
        /// </summary>
        public RazorWriteLiteralMethodAttribute()
        {
        }
    }
}
