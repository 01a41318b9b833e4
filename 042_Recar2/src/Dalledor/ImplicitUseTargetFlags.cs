using System;

namespace Dalledor
{
    /// <summary>
    /// Special annotation to provide the Resharper's code analysis which will help solve an unassigned readonly field issue
    /// Can be applied to attributes type and says that attributed entity is used implicitly
    /// </summary>
    [Flags]
    internal enum ImplicitUseTargetFlags
    {
        /// <summary>
        /// Equals Itself, 1, so by default only the marked entity counts as used. WithMembers is 3;
        /// WithInheritors, 4, is a separate bit to combine as needed.
        /// </summary>
        Default = Itself,
        Itself = 1,
        /// <summary>
        /// Members of entity marked with attribute are considered used.
        /// </summary>
        Members = 1 << 1,
        /// <summary>
        /// Entity marked with attribute and all its members considered used.
        /// </summary>
        WithMembers = Itself | Members,
        /// <summary>
        /// Entity marked with attribute and all its inheritors considered used.
        /// </summary>
        WithInheritors = 1 << 2
    }

}
