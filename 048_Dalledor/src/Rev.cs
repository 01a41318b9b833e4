/// <summary>
/// Compile-time string constants for major, minor and patch numbers, configuration, revision and
/// hash.
/// </summary>
internal static class Rev
{
    public const string Major = "4";
    public const string Minor = "0";
    public const string Patch = "3";
    public const string Configuration = "dev";
    public const string Revision = "391";
    public const string Hash = "b922880";
}
