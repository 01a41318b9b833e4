using System.Collections.Generic;
using Dalledor;

namespace CarControl.DataStorage
{
    /// <summary>
    /// Filter for video channel history groups; ExcludedOrders drops channels by order number.
    /// </summary>
    public sealed class VideoChannelsHistoryGroupsFilter
    {
        /// <summary>
        /// Id сервера.
        /// </summary>
        public long? ServerId { get; }

        /// <summary>
        /// Порядковый номер видеоканала.
        /// </summary>
        public int? OrderId { get; }

        /// <summary>
        /// Порядковые номера видеоканалов, значения которых необходимо исключить из результатов фильтрации.
        /// </summary>
        public IReadOnlyList<int> ExcludedOrders { get; }

        /// <summary>
        /// All arguments optional; a null list excludes nothing.
        /// </summary>
        public VideoChannelsHistoryGroupsFilter(long? serverId = null, int? orderId = null, IReadOnlyList<int> excludedOrders = null)
        {
            ServerId = serverId;
            OrderId = orderId;
            ExcludedOrders = excludedOrders;
        }
    }
}
