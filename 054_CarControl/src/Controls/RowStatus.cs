/*
 * The four edit states a row can be in: Normal, Added, Removed, Modified.
 */
namespace CarControl.Controls
{
    public enum RowStatus
    {
        Normal,
        Added,
        Removed,
        Modified
    }
}
