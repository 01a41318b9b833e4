/*
 * Class attribute that may be applied several times, each time pairing a tag name with a control
 * type that are stored as given and read back through properties.
 */
using System;

namespace Dalledor;

[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
internal sealed class AspChildControlTypeAttribute : Attribute
{
    public AspChildControlTypeAttribute([NotNull] string tagName, [NotNull] Type controlType)
    {
        TagName = tagName;
        ControlType = controlType;
    }

    [NotNull] public string TagName { get; }

    [NotNull] public Type ControlType { get; }
}
