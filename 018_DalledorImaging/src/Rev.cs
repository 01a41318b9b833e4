/// <summary>
/// Holds the build identity parts as compile-time string constants, which are copied into each
/// place that uses them.
/// </summary>
internal static class Rev
{
    public const string Major = "5";
    public const string Minor = "0";
    public const string Build = "2";
    public const string Configuration = "dev";
    public const string Revision = "564";
    public const string Hash = "233dbc3";
}
