/*
 * Optional criteria for selecting stored images; any criterion that is not used stays null. Unlike
 * StoredImageData it matches by Id, not ImageKey, and its setters let callers change criteria
 * after construction.
 */
using System;

namespace CarControl.DataStorage
{
    public class StoredImageFilter : IFilter
    {
        public long? Id { get; set; }
        public int? Width { get; set; }
        public int? Height { get; set; }
        public DateTime? TimeStamp { get; set; }
        public string Format { get; set; }
        public string DisplayName { get; set; }

        public StoredImageFilter(long? id = null, int? width = null, int? height = null,
            DateTime? timeStamp = null, string format = null, string displayName = null)
        {
            Id = id;
            Width = width;
            Height = height;
            TimeStamp = timeStamp;
            Format = format;
            DisplayName = displayName;
        }
    }
}
