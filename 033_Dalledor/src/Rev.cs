/// <summary>
/// Build identity as string constants: major, minor and patch version, configuration, revision and
/// hash.
/// </summary>
internal static class Rev
{
    public const string Major = "2";
    public const string Minor = "0";
    public const string Patch = "1";
    public const string Configuration = "dev";
    public const string Revision = "8";
    public const string Hash = "c330c1c";
}
