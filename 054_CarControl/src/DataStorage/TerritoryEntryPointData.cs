/*
 * Pairs a server id with an order id to identify one territory entry point.
 */
namespace CarControl.DataStorage
{
    public sealed class TerritoryEntryPointData
    {
        public long ServerId { get; }
        public int OrderId { get; }
        public TerritoryEntryPointData(long serverId, int orderId)
        {
            ServerId = serverId;
            OrderId = orderId;
        }
    }
}
