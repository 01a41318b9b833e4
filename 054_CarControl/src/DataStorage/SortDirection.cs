/*
 * Gives the two sort directions, Ascending and Descending.
 */
namespace CarControl.DataStorage
{
    public enum SortDirection
    {
        Ascending,
        Descending
    }
}
