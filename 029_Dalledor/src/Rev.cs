/// <summary>
/// Holds the build's version numbers, configuration name, revision count and hash as compile-time
/// string constants.
/// </summary>
internal static class Rev
{
    // auto-generated
    public const string Major = "4";
    public const string Minor = "2";
    public const string Build = "4";
    public const string Configuration = "dev";
    public const string Revision = "120";
    public const string Hash = "2d87b59";
}
