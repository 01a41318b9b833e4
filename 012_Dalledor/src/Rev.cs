/// <summary>
/// Holds the build's version parts as string constants: major, minor, patch, configuration,
/// revision and hash.
/// </summary>
internal static class Rev
{
    public const string Major = "2";
    public const string Minor = "4";
    public const string Patch = "9";
    public const string Configuration = "dev";
    public const string Revision = "36";
    public const string Hash = "8d2bef8";
}
