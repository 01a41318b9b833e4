/*
 * Version parts are const strings, so joining Major, Minor and Patch with dots gives "2.0.1".
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;




internal static class Rev
{
    public const String Major = "2";
    public const String Minor = "0";
    public const String Patch = "1";
    public const String Configuration = "dev";
    public const String Revision = "21";
    public const String Hash = "261a14c";
}
