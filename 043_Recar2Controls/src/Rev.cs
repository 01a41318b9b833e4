/// <summary>
/// Holds build version parts and revision metadata as compile-time string constants. Code that
/// reads them gets the values fixed when it is compiled.
/// </summary>
internal static class Rev
{
    public const string Major = "2";
    public const string Minor = "127";
    public const string Patch = "7";
    public const string Configuration = "dev";
    public const string Revision = "2204";
    public const string Hash = "121f2289";
    public const string CommitDate = "2022-08-19 22:17:07 +0300";
    public const string CompileDate = "2022-08-19 22:20:10 +0300";
}
