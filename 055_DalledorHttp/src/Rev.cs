/// <summary>
/// Build identification strings: version parts, build configuration, revision number, short commit
/// hash, and commit and compile timestamps.
/// </summary>
internal static class Rev
{
	public const string Major			= "1";
	public const string Minor			= "2";
	public const string Build			= "8";
	public const string Configuration	= "dev";
	public const string Revision		= "97";
	public const string Hash			= "923b2b8";
	public const string CommitDate		= "2020-10-21 12:40:24 +0300";
	public const string CompileDate		= "2020-10-21 13:38:08 +0300";
}
