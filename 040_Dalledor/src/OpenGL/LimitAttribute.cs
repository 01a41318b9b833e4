/*
 * Marks a property or field with the GL enum value to query for a limit, and optionally an array
 * length.
 */
using System;

namespace Dalledor.OpenGL
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    internal class LimitAttribute : Attribute
    {
        public readonly Int32 EnumValue;

        public LimitAttribute(Int32 @enum)
        {
            EnumValue = @enum;
        }

        public UInt32 ArrayLength { get; set; }
    }
}
