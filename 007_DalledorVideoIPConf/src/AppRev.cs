/// <summary>
/// Holds build identification as string constants: version parts, a configuration label, a
/// revision, a hash, and commit and compile timestamps.
/// </summary>
internal static class AppRev
{
    public const string Major = "2";
    public const string Minor = "0";
    public const string Patch = "0";
    public const string Configuration = "rtm";
    public const string Revision = "62";
    public const string Hash = "1015301";
    public const string CommitDate = "2021-12-21 16:42:59 +0300";
    public const string CompileDate = "2021-12-21 16:44:32 +0300";
}
