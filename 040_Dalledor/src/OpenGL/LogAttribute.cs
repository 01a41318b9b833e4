/*
 * Attribute holding an optional bitmask name, and it declares no usage restrictions.
 */
using System;

namespace Dalledor.OpenGL
{
    public sealed class LogAttribute : Attribute
    {
        public String BitmaskName;
        public LogAttribute()
          : base()
        {
        }
    }
}
