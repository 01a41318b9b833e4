/*
 * Lists pass states, from None and Unlimited through ExpiresToday, ExpiresTomorrow and Expired.
 */
namespace CarControl.DataStorage
{
    public enum PassStatus
    {
        None,
        Unlimited,
        Active,
        ExpiresToday,
        ExpiresTomorrow,
        Expired
    }
}
