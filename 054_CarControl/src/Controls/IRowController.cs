/*
 * A grid row controller reporting whether its row is Normal, Added, Removed or Modified.
 */
namespace CarControl.Controls
{
    public interface IRowController
    {
        RowStatus RowStatus { get; }
    }
}
