namespace CarControl.DataStorage
{
    /// <summary>
    /// Marks a class as search criteria that a repository accepts; each repository reads the
    /// members of its own filter type.
    /// </summary>
    public interface IFilter
    {
    }
}
