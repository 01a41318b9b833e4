/*
 * Validation outcome of a row: Ok, Dublicate or Empty, in that order.
 */
namespace CarControl.Controls
{
    public enum RowValidatedStatus
    {
        Ok,
        Dublicate,
        Empty
    }
}
