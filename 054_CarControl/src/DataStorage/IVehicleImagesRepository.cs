/*
 * Declares stored vehicle images and access to their plate data. IVehicleImage holds the raw bytes
 * together with Format, Width, Height, the video channel id, a timestamp and a LogId. Metadata and
 * plate images are fetched separately by image id instead of being loaded with the image.
 */
using Dalledor.Imaging;
using Dalledor.Primitives;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace CarControl.DataStorage
{
	public interface IVehicleImage : IIdentifiable<long>
	{
		long VideoChannelId { get; }
		System.DateTime Timestamp { get; }
		string Format { get; }
		byte[] ImageData { get; }
		int Width { get; }
		int Height { get; }
		long LogId { get; }
	}

	public interface IVehicleImageMetadata : IIdentifiable<long>
	{
		IPlateData PlateData { get; }
	}

	public interface IVehicleImagesRepository : IRepository<IVehicleImage, VehicleImageFilter, Order<VehicleImageEntryField>>
	{
		IReadOnlyList<IVehicleImageMetadata> GetVehicleImageMetadata(long vehicleImageId);
		Task<IReadOnlyList<IVehicleImageMetadata>> GetVehicleImageMetadataAsync(long vehicleImageId, CancellationToken cancellationToken);

		IReadOnlyList<IPlateImage> GetPlateImages(long vehicleImageId);
		Task<IReadOnlyList<IPlateImage>> GetPlateImagesAsync(long vehicleImageId, CancellationToken cancellationToken);

		/// <summary>
		/// Looks an image up by log id rather than image id, and the result is nullable.
		/// </summary>
		IVehicleImage? GetVehicleImage(long logId);

		/// <summary>
		/// Uses the same filter, order and window as the base fetch, limited by its name to the
		/// current server.
		/// </summary>
		IReadOnlyList<IVehicleImage> FetchRecordsForCurrentServer(VehicleImageFilter filter, Order<VehicleImageEntryField> order, RequestWindow window);
		Task<IReadOnlyList<IVehicleImage>> FetchRecordsForCurrentServerAsync(VehicleImageFilter filter, Order<VehicleImageEntryField> order, RequestWindow window,
			CancellationToken cancellationToken);
	}
}
