using System;

namespace Native
{
    // The attributes that the original build's binding generator read from the FFmpeg binding
    // classes; the constructors it generated are written out in FFmpeg/Generated. Here they only
    // record, on the class, what those constructors do.

    /// <summary>
    /// Marks a class whose readonly function pointer fields are bound to the exports of the same name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
    internal sealed class LibraryImportsAttribute : Attribute
    {
    }

    /// <summary>
    /// Names the export that gives the library's version, its type, and the class that checks it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
    internal sealed class VersionFunctionAttribute : Attribute
    {
        public VersionFunctionAttribute(string functionName, Type versionType, Type checkerType)
        {
            FunctionName = functionName;
            VersionType = versionType;
            CheckerType = checkerType;
        }

        public string FunctionName { get; }

        public Type VersionType { get; }

        public Type CheckerType { get; }
    }

    /// <summary>
    /// The lowest library version the class binds to.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
    internal sealed class MinimumVersionAttribute : Attribute
    {
        public MinimumVersionAttribute(ushort major, byte minor, byte micro)
        {
            Major = major;
            Minor = minor;
            Micro = micro;
        }

        public ushort Major { get; }

        public byte Minor { get; }

        public byte Micro { get; }
    }

    /// <summary>
    /// The highest library version the class binds to.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
    internal sealed class MaximumVersionAttribute : Attribute
    {
        public MaximumVersionAttribute(ushort major, byte minor, byte micro)
        {
            Major = major;
            Minor = minor;
            Micro = micro;
        }

        public ushort Major { get; }

        public byte Minor { get; }

        public byte Micro { get; }
    }
}
