using System.Collections.Generic;
using System.Linq;
using Dalledor;

namespace CarControl.DataStorage
{
    /// <summary>
    /// Data for filtering images.
    /// </summary>
    public sealed class VehicleImageFilter : IFilter
    {
        /// <summary>
        /// Constructor implementing data for filtering images.
        /// </summary>
        /// <param name="id">Image Id.</param>
        /// <param name="format">Specific image format.</param>
        /// <param name="dateTimeRange">Period from-to, in which frames are filtered.</param>
        /// <param name="videoChannelId">Log file created on video channel.</param>
        /// <param name="logId">Log file Id.</param>
        /// <param name="logIndices">Log file indices.</param>
        public VehicleImageFilter(
            long? id = null,
            string format = null,
            Range<System.DateTime>? dateTimeRange = null,
            int? videoChannelId = null,
            long? logId = null,
            IEnumerable<long> logIndices = null)
        {
            // Null for any criterion means "do not filter by this".
            Id = id;
            Format = format;
            DateTimeRange = dateTimeRange;
            VideoChannelId = videoChannelId;
            LogId = logId;
            // The indices are copied into an array, so changes the caller makes to the source
            // later do not affect this filter, and a lazy sequence is read only once, here.
            LogIndices = logIndices?.ToArray();
        }

        /// <summary>
        /// Image Id.
        /// </summary>
        public long? Id { get; }

        /// <summary>
        /// Specific image format.
        /// </summary>
        public string Format { get; }

        /// <summary>
        /// Period from-to, in which frames are filtered.
        /// </summary>
        public Range<System.DateTime>? DateTimeRange { get; }

        /// <summary>
        /// Video channel Id.
        /// </summary>
        public int? VideoChannelId { get; }

        /// <summary>
        /// Log file Id.
        /// </summary>
        public long? LogId { get; }

        /// <summary>
        /// Log file indices.
        /// </summary>
        public IReadOnlyList<long> LogIndices { get; }
    }
}
