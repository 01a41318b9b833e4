/*
 * Provides the same current-image navigation as the record data class, but over a record interface
 * and with a fallback when no image has the current order. The index holds an Order value that
 * wraps between the lowest and highest order on each assignment.
 */
using Dalledor;
using System;
using System.Linq;
using CarControl.DataStorage;

namespace CarControl.Services
{
    public sealed class VehicleRecordDetails
    {
        public VehicleRecordDetails([NotNull] IVehicleRegistrationLogRecord record,
            [NotNull] System.Collections.Generic.IReadOnlyList<VehicleDetailedImage> vehicleImages)
        {
            Verify.Argument.IsNotNull(record, nameof(record));
            Record = record;
            VehicleImages = vehicleImages;

            // Goes through the setter, so the starting order is wrapped into range as well.
            CurrentImageIndex = VehicleImages?.FirstOrDefault(x => x.IsRecognizedImage)?.Order ?? 0;
        }

        [NotNull]
        public System.Collections.Generic.IReadOnlyList<VehicleDetailedImage> VehicleImages { get; }

        [NotNull]
        public IVehicleRegistrationLogRecord Record { get; }

        private int _currentImageIndex;

        public int CurrentImageIndex
        {
            get => _currentImageIndex;
            set
            {
                _currentImageIndex = value;

                if (VehicleImages.Count > 0)
                {
                    var minOrder = VehicleImages?.Min(x => x.Order);
                    var maxOrder = VehicleImages?.Max(x => x.Order);

                    // The lowest and highest orders are recomputed on each assignment by scanning
                    // all images.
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

        public VehicleDetailedImage CurrentVehicleImage
        {
            get
            {
                // Images are matched by Order first.
                var image = VehicleImages.FirstOrDefault(x => x.Order == CurrentImageIndex);

                if (image == null)
                {
                    // With no matching order, the index is used as a list position, or the last
                    // image is returned when the index is too large. Example with orders 0, 2 and
                    // 5: index 1 gives the image at position 1, which has order 2; index 3 gives
                    // the last image. An empty list gives null.
                    if (CurrentImageIndex < VehicleImages.Count)
                    {
                        return VehicleImages[CurrentImageIndex];
                    }
                    else
                    {
                        return VehicleImages.LastOrDefault();
                    }
                }
                else
                {
                    return image;
                }
            }
        }
    }
}
