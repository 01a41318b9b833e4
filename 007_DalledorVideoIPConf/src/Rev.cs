/// <summary>
/// String constants that identify this build, usable at compile time without an instance.
/// </summary>
internal static class Rev
{
    public const string Major = "1";
    public const string Minor = "1";
    public const string Patch = "23";
    public const string Configuration = "dev";
    public const string Revision = "34";
    public const string Hash = "4ceee3d";
}
