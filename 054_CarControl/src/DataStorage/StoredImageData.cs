/*
 * Holds one image's bytes along with its size, time stamp, format and caption. Guid.NewGuid gives
 * every instance a fresh ImageKey, so equal arguments still produce different keys. The byte array
 * is kept by reference.
 */
using System;

namespace CarControl.DataStorage
{
    public sealed class StoredImageData
    {
        public int Width { get; }
        public int Height { get; }
        public DateTime TimeStamp { get; }
        public string Format { get; }
        public Guid ImageKey { get; }
        public byte[] ImageData { get; }
        public string DisplayName { get; }

        public StoredImageData(int width, int height, DateTime timeStamp, string format, string displayName, byte[] imageData)
        {
            Width = width;
            Height = height;
            TimeStamp = timeStamp;
            Format = format;
            ImageKey = Guid.NewGuid();
            DisplayName = displayName;
            ImageData = imageData;
        }
    }
}
