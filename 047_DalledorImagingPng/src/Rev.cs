/// <summary>
/// Holds build identification strings as constants, which compile straight into any code that reads
/// them.
/// </summary>
internal static class Rev
{
    public const string Major = "2";
    public const string Minor = "0";
    public const string Patch = "3";
    public const string Configuration = "dev";
    public const string Revision = "11";
    public const string Hash = "237a9f4";
}
