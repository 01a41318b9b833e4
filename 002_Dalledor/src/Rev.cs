/// <summary>
/// Holds build identification values as compile-time string constants.
/// </summary>
static class Rev
{
  public const string Major = "3";
  public const string Minor = "0";
  public const string Build = "2";
  public const string Configuration = "dev";
  public const string Revision = "271";
  public const string Hash = "c985d8a";
}
