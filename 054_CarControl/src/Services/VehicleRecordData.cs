/*
 * Pairs a registration log record with its images and tracks which image is current by its Order
 * value. The setter wraps out-of-range orders to the other end, so stepping past either end cycles
 * through the images.
 */
using Dalledor;
using Dalledor.Primitives;
using System.Linq;
using CarControl.DataStorage;

namespace CarControl.Services
{
    public sealed class VehicleRecordData
    {
        public VehicleRecordData([NotNull] VehicleRegistrationLogRecordData record,
            [NotNull] System.Collections.Generic.IReadOnlyList<VehicleDetailedImage> vehicleImages)
        {
            Verify.Argument.IsNotNull(record, nameof(record));
            Record = record;
            VehicleImages = vehicleImages;

            // Starts on the first recognized image, or on order 0 when no image is recognized; the
            // value goes through the wrapping setter.
            CurrentImageIndex = VehicleImages?.FirstOrDefault(x => x.IsRecognizedImage)?.Order ?? 0;
        }

        [NotNull]
        public System.Collections.Generic.IReadOnlyList<VehicleDetailedImage> VehicleImages { get; }

        [NotNull]
        public VehicleRegistrationLogRecordData Record { get; }

        private int _currentImageIndex;

        public int CurrentImageIndex
        {
            get => _currentImageIndex;
            set
            {
                _currentImageIndex = value;

                // With no images, the value is kept exactly as given.
                if (VehicleImages.Count > 0)
                {
                    var minOrder = VehicleImages?.Min(x => x.Order);
                    var maxOrder = VehicleImages?.Max(x => x.Order);

                    // Example with orders 1 to 3: setting 4 gives 1, and setting 0 gives 3.
                    if (value < minOrder)
                    {
                        _currentImageIndex = maxOrder.Value;
                    }
                    else if (value > maxOrder)
                    {
                        _currentImageIndex = minOrder.Value;
                    }
                }
            }

        }

        /// <summary>
        /// Finds the image whose Order equals the index; gives null when none matches, for example
        /// when the orders have gaps.
        /// </summary>
        public VehicleDetailedImage CurrentVehicleImage => VehicleImages.FirstOrDefault(x => x.Order == CurrentImageIndex);
    }
}
