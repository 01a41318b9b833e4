/*
 * Property attribute carrying one flag, CreateConstructorReferences, which is set only through its
 * constructor.
 */
using System;

namespace Dalledor;

[AttributeUsage(AttributeTargets.Property)]
internal sealed class AspTypePropertyAttribute : Attribute
{
    public AspTypePropertyAttribute(bool createConstructorReferences)
    {
        CreateConstructorReferences = createConstructorReferences;
    }

    public bool CreateConstructorReferences { get; }
}
