/*
 * Extends the generic video channel repository, which filters by VideoChannelsFilter and sorts by
 * Order<VideoChannelEntryField>. It adds a fetch of history groups and fetch-or-add operations for
 * one record or a batch. Every operation also has a Task-returning twin.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace CarControl.DataStorage
{
    public interface IVideoChannelsRepository : IRepository<IVideoChannelRecord, VideoChannelsFilter, Order<VideoChannelEntryField>>
    {
        IReadOnlyList<VideoChannelHistoryGroup> FetchVideoChannelsHistoryGroups(VideoChannelsHistoryGroupsFilter filter);

        Task<IReadOnlyList<VideoChannelHistoryGroup>> FetchVideoChannelsHistoryGroupsAsync(VideoChannelsHistoryGroupsFilter filter, CancellationToken cancellationToken);

        /// <summary>
        /// The async fetch-or-add methods take no CancellationToken, unlike the history-group fetch
        /// above.
        /// </summary>
        IVideoChannelRecord FetchOrAddRecord(VideoChannelRecordData recordData);

        Task<IVideoChannelRecord> FetchOrAddRecordAsync(VideoChannelRecordData recordData);

        /// <summary>
        /// The batch form takes and returns read-only lists of records.
        /// </summary>
        IReadOnlyList<IVideoChannelRecord> FetchOrAddRecords(IReadOnlyList<VideoChannelRecordData> recordsData);

        Task<IReadOnlyList<IVideoChannelRecord>> FetchOrAddRecordsAsync(IReadOnlyList<VideoChannelRecordData> recordsData);
    }
}
