/// <summary>
/// Constant string parts of the build identity: version numbers, configuration, revision and hash.
/// </summary>
internal static class Rev
{
   public const string Major = "2";
   public const string Minor = "42";
   public const string Build = "6";
   public const string Configuration = "rtm";
   public const string Revision = "652";
   public const string Hash = "a72b1fa";
}
