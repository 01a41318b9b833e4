/* Generated automatically. Do not change it. */

internal static class ApplicationRev
{
	/// <summary>
	/// Version parts are string constants, so comparing versions numerically needs parsing them
	/// first.
	/// </summary>
	public const string Major = "2";
	public const string Minor = "23";
	public const string Patch = "0";
	public const string Configuration = "rtm";
	public const string Revision = "6934";
	public const string Hash = "655fded87";
	/// <summary>
	/// Both stamps are constant strings with an offset, not DateTime values, and must be parsed
	/// before comparing.
	/// </summary>
	public const string CommitDate = "2020-12-26 12:48:51 +0300";
	public const string CompileDate = "2020-12-26 12:50:46 +0300";
}
