/*
 * Names the two fields of a concurrency token entry: Name and Value.
 */
namespace CarControl.DataStorage
{
    public enum OptimisticConcurrencyTokenEntryField
    {
        Name,
        Value
    }
}
