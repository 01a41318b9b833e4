namespace CarControl.Framework.Tags
{
    /// <summary>
    /// Settings of a tag source, stored with the tag.
    /// </summary>
    public interface ITagSourceConfiguration : IConfiguration
    {
    }
}
