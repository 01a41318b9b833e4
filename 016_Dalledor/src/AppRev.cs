/*
 * Holds build identification as compile-time string constants: the major, minor and patch numbers,
 * a configuration name, a revision number, a short source hash and two timestamps.
 */
using System.Runtime.Intrinsics;

// ReSharper disable InconsistentNaming

// ReSharper disable once CheckNamespace
internal static class AppRev
{
    public const string Major = "4";
    public const string Minor = "0";
    public const string Patch = "1";
    public const string Configuration = "dev";
    public const string Revision = "50";
    public const string Hash = "79cb8ab";
    public const string CommitDate = "2022-07-28 11:44:58 +0300";
    public const string CompileDate = "2022-07-28 14:45:09 +0300";
}
