/* Автоматически сгенерировано по шаблону: Source/Recar2.Algorithms/Version/Rev.cs.template, время: 2022-08-19T22:20:15.1814023+03:00 */
internal static class Rev
{
	/// <summary>
	/// Version parts are strings, not numbers, so compare them only after parsing.
	/// </summary>
	public const string Major = "2";
	public const string Minor = "127";
	public const string Patch = "7";
	public const string Configuration = "dev";
	public const string Revision = "2204";
	public const string Hash = "121f2289";
	/// <summary>
	/// Both timestamps are plain strings carrying a UTC offset, not DateTime values.
	/// </summary>
	public const string CommitDate = "2022-08-19 22:17:07 +0300";
	public const string CompileDate = "2022-08-19 22:20:10 +0300";
}
