using System;
using System.Diagnostics.CodeAnalysis;

#pragma warning disable CS1591

namespace Dalledor
{
    /// <summary>
    /// Override child element resolution for constructor building.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    internal sealed class AspChildControlTypeAttribute : Attribute
    {
        /// <summary>
        /// Initializes new instance of <see cref="AspChildControlTypeAttribute"/> class.
        /// </summary>
        /// <param name="tagName">Tag name of child element for instance creation.</param>
        /// <param name="controlType">Type of class which should be instantiated.</param>
        public AspChildControlTypeAttribute([NotNull] string tagName, [NotNull] Type controlType)
        {
            // Several of these attributes may sit on one class, one for each child tag name.
            TagName = tagName;
            ControlType = controlType;
        }

        /// <summary>
        /// The tag name is matched against child elements to choose which type gets instantiated.
        /// </summary>
        [NotNull]
        public string TagName { get; }
        [NotNull]
        public Type ControlType { get; }
    }
}
