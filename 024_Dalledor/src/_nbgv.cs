/// <summary>
/// String constants identifying this build: version parts, configuration, revision and a hash.
/// </summary>
internal static class Rev
{
    public const string Major = "3";
    public const string Minor = "0";
    public const string Patch = "1";
    public const string Configuration = "dev";
    public const string Revision = "10";
    public const string Hash = "0ae6488";
}
