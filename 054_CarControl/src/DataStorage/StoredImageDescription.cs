/*
 * Describes an image stored for a video channel as a read-only record: format, raw bytes, size,
 * time stamp and optional plate metadata. The constructor rejects a null channel, null data and a
 * null or whitespace format. Width, height and time stamp are stored without checks.
 */
using System;
using Dalledor;
using Dalledor.Verify;

namespace CarControl.DataStorage
{
	public sealed class StoredImageDescription
	{
		public StoredImageDescription(VideoChannelRecordData videoChannel, string format, byte[] imageData,
			int width, int height, DateTime timeStamp, PlateMetadata plateMetadata = null)
		{
			Argument.IsNotNull(videoChannel, nameof(videoChannel));
			Argument.IsNeitherNullNorWhitespace(format, nameof(format));
			Argument.IsNotNull(imageData, nameof(imageData));

			VideoChannel = videoChannel;
			Format = format;
			// Only the array reference is stored, so later changes to the caller's array show
			// through ImageData.
			ImageData = imageData;
		    TimeStamp = timeStamp;
            Width = width;
            Height = height;
		    PlateMetadata = plateMetadata;
	    }

		[NotNull]
		public VideoChannelRecordData VideoChannel { get; }

		[NotNull]
		public string Format { get; }

		[NotNull]
		public byte[] ImageData { get; }

        public int Width { get; }

        public int Height { get; }

        public DateTime TimeStamp { get; }

        [CanBeNull]
        public PlateMetadata PlateMetadata { get; }
    }
}
