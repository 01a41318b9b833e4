/// <summary>
/// Holds the build's version parts as string constants: major, minor, patch, configuration,
/// revision and hash.
/// </summary>
internal static class Rev {
	public const string Major = "3";
	public const string Minor = "0";
	public const string Patch = "1";
	public const string Configuration = "dev";
	public const string Revision = "248";
	public const string Hash = "0c25023";
}
