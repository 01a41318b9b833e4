/// <summary>
/// Holds the build's version parts as string constants: major, minor, build, configuration,
/// revision and hash.
/// </summary>
internal static class Rev
{
	public const string Major = "2";
	public const string Minor = "42";
	public const string Build = "7";
	public const string Configuration = "rtm";
	public const string Revision = "650";
	public const string Hash = "31310c1";
}
