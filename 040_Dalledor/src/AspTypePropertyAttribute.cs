/*
 * Property-only attribute holding one flag, CreateConstructorReferences, which is fixed by its
 * constructor and read back unchanged.
 */
using System;

namespace Dalledor
{
    [AttributeUsage(AttributeTargets.Property)]
    internal sealed class AspTypePropertyAttribute : Attribute
    {
        public AspTypePropertyAttribute(bool createConstructorReferences)
        {
            CreateConstructorReferences = createConstructorReferences;
        }

        public bool CreateConstructorReferences { get; }
    }
}
