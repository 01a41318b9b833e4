/// <summary>
/// String constants naming this build's version numbers, configuration, revision and hash.
/// </summary>
static internal class Rev
{
  public const string Major         = "4";
  public const string Minor         = "1";
  public const string Build         = "5";
  public const string Configuration = "dev";
  public const string Revision      = "546";
  public const string Hash = "ee47341";

}
