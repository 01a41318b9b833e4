/*
 * Optional criteria for selecting passes by pass id, record id or status, each null by default.
 */
using Dalledor;

namespace CarControl.DataStorage
{
    public sealed class PassFilter
    {
        public long? PassId { get; }
        public long? RecordId { get; }
        public PassStatus? Status { get; }

        public PassFilter(long? passId = null, long? recordId = null, PassStatus? status = null)
        {
            PassId = passId;
            RecordId = recordId;
            Status = status;
        }
    }
}
