/*
 * Immutable description of one vehicle image: compressed and decompressed matrices, optional
 * metadata and plate crop, its display order, source channel, format, size and timing. The
 * constructor checks the required references, and every property is read-only after that.
 * PlateRegion derives the plate corners from the metadata on each read. Clone copies an image
 * under a new order.
 */
using System;
using Dalledor;
using Dalledor.Imaging;
using CarControl.Recognition;
using CarControl.DataStorage;
using Dalledor.Primitives;

namespace CarControl.Services
{
    public sealed class VehicleDetailedImage
    {
        [NotNull]
        public IImageMatrix CompressedImage { get; }

        [NotNull]
        public IImageMatrix DecompressedImage { get; }

        [NotNull]
        public string Format { get; }

        public DateTime Timestamp { get; }

        /// <summary>
        /// Width and Height are stored as given; nothing here checks them against the matrices.
        /// </summary>
        public int Width { get; }

        public int Height { get; }

        public bool IsRecognizedImage { get; }

        /// <summary>
        /// Position used to navigate the images of one record; the record classes use it as their
        /// current-image index.
        /// </summary>
        public int Order { get; }

        public long VideoChannelId { get; }
        public int OrderId { get; }
        public int Priority { get; }
        /// <summary>
        /// Set from the constructor's size argument.
        /// </summary>
        public long UsedSpace { get; }

        /// <summary>
        /// Builds the four plate corner points in the metadata's order 0 to 3, or returns null when
        /// the metadata or its plate data is missing. Each read allocates a new array.
        /// </summary>
        public Point[] PlateRegion
        {
            get
            {
                if (ImageMetadata?.PlateData != null)
                {
                    var plateData = ImageMetadata?.PlateData;
                    return new Point[] { new Point(plateData.X0, plateData.Y0),
                                         new Point(plateData.X1, plateData.Y1),
                                         new Point(plateData.X2, plateData.Y2),
                                         new Point(plateData.X3, plateData.Y3) };
                }

                return null;
            }
        }

        [NotNull]
        public string ChannelName { get; }

        /// <summary>
        /// May be null, and then PlateRegion is null too.
        /// </summary>
        [CanBeNull]
        public IVehicleImageMetadata ImageMetadata { get; }

        [CanBeNull]
        public IImageMatrix PlateImageMatrix { get; }

        public VehicleDetailedImage([NotNull] IImageMatrix compressedImage,
                                    [NotNull] IImageMatrix decompressedImage,
                                    IVehicleImageMetadata imageMetadata,
                                    IImageMatrix plateImageMatrix,
                                    bool isRecognizedImage,
                                    int order,
                                    [NotNull] string channelName,
                                    [NotNull] string format,
                                    int width,
                                    int height,
                                    DateTime timestamp,
                                    long size,
                                    long videoChannelId,
                                    int orderId,
                                    int priority)
        {
            // Only the two matrices, the channel name and the format are checked; the metadata and
            // the plate crop may be null.
            Verify.Argument.IsNotNull(compressedImage, nameof(compressedImage));
            Verify.Argument.IsNotNull(decompressedImage, nameof(decompressedImage));
            Verify.Argument.IsNotNull(channelName, nameof(channelName));
            Verify.Argument.IsNotNull(format, nameof(format));
            
            CompressedImage = compressedImage;
            DecompressedImage = decompressedImage;
            ImageMetadata = imageMetadata;
            PlateImageMatrix = plateImageMatrix;
            IsRecognizedImage = isRecognizedImage;
            Order = order;
            ChannelName = channelName;
            Format = format;
            Timestamp = timestamp;
            Width = width;
            Height = height;
            UsedSpace = size;
            VideoChannelId = videoChannelId;
            OrderId = orderId;
            Priority = priority;
        }

        /// <summary>
        /// Copies every value except Order; the matrices and the metadata are passed on as the same
        /// references, so the clone shares them with this image.
        /// </summary>
        public VehicleDetailedImage Clone(int newOrder)
        {
            return new VehicleDetailedImage(CompressedImage, DecompressedImage, 
                ImageMetadata, PlateImageMatrix,
                IsRecognizedImage, newOrder, ChannelName, Format, Width, Height, Timestamp, 
                UsedSpace, VideoChannelId, OrderId, Priority);
        }
    }
}
