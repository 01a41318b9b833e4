#if !DEBUG
#endif
internal static class Rev {
    public const string Major = "6";
    public const string Minor = "0";
    public const string Patch = "2";
    public const string Configuration = "dev";
    public const string Revision = "314";
    public const string Hash = "812841c";
}
