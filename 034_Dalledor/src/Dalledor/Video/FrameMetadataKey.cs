using System;
using Dalledor.Framework;

namespace Dalledor.Video
{
    /// <summary>
    /// Стандартные метаданные фреймов.
    /// </summary>
    public static class FrameMetadataKey
    {
        /// <summary>
        /// All standard frame keys share this namespace and differ only by their integer ids, so
        /// new keys need unused ids.
        /// </summary>
        private static MetadataKeyNamespace Namespace { get; } = MetadataKeyNamespace.Get("Frame.Common");

        /// <summary>
        /// Время получения фрейма.
        /// </summary>
        public static MetadataKey<DateTimeOffset> Timestamp { get; } = new MetadataKey<DateTimeOffset>(Namespace, 0);

        /// <summary>
        /// Время получения в источнике исходного изображения фрейма.
        /// </summary>
        public static MetadataKey<DateTimeOffset> SourceTimestamp { get; } = new MetadataKey<DateTimeOffset>(Namespace, -1);

        /// <summary>
        /// Отстояние от первого.
        /// </summary>
        public static MetadataKey<TimeSpan> TimeOffset { get; } = new MetadataKey<TimeSpan>(Namespace, -2);

        public static MetadataKey<int> FrameNumber { get; } = new MetadataKey<int>(Namespace, -3);

        public static MetadataKey<object> Origin { get; } = new MetadataKey<object>(Namespace, -4);
    }
}
