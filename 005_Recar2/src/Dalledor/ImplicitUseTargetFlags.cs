#pragma warning disable 1591

using System;

namespace Dalledor
{
    /// <summary>
    /// Bit flags. Default equals Itself (1), and WithMembers is 1 | 2 = 3. WithInheritors (4) is
    /// never part of Default, so it has to be set explicitly.
    /// </summary>
    [Flags]
    internal enum ImplicitUseTargetFlags
    {
        /// <summary>Default mode where implicit tagging is automatically detected from context</summary>
        Default = Itself,

        /// <summary>
        /// The attributed symbol is a constructor and values provided as
        /// parameters are treated as used when class is instantiated
        /// </summary>
        Itself = 1,

        /// <summary>Members of the attributed symbol are treated as used and should not be reported</summary>
        Members = 1 << 1,

        /// <summary>
        /// When attribute is used on a type and other types are inherited from it,
        /// all types implementing it are also treated as used
        /// </summary>
        WithInheritors = 1 << 2,

        /// <summary>Shortcut for Itself | Members</summary>
        // ReSharper disable once InconsistentNaming
        WithMembers = Itself | Members,
    }
}
